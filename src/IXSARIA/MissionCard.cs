/*
 * Fills one mission card from a Mission: title, description, icons, and an objective counter built
 * from localized templates, and wires its play button. Playing stores the mission in both
 * GameManager and UserManager, then either starts the game directly during the first-run step or
 * moves on to team selection, sending analytics events along the way. MissionSelectionInfo carries
 * the chosen chapter to the mission selection screen.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.Localization;
    using Framework.UI;
    using GridBasedRunner;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class MissionCard : MonoBehaviour
    {
        public GameObject doubleContainer;

        public GameObject lockedButton;

        public GameObject missionCompleteButton;

        public GameObject objectiveFX;

        public GameObject singleContainer;

        public Mission mission;

        [SerializeField]
        private TextID collectCountID = null;

        [SerializeField]
        private TextID reachDistanceID = null;

        public TextMeshProUGUI description;

        [SerializeField]
        public TextMeshProUGUI objectiveCounterText;

        public TextMeshProUGUI title;

        public RawImage doubleContainerIconOne;

        public RawImage doubleContainerIconTwo;

        public UButton playButton;

        /// <summary>
        /// Inserted into the collect-count template's [Color] placeholder, alongside
        /// collectCountXSize for [Size].
        /// </summary>
        [SerializeField]
        private string collectCountHexColor = "#6BEBFEFF";

        [SerializeField]
        private string collectCountXSize = "60%";

        /// <summary>
        /// missionId is optional: when given, the title is the localized mission number; otherwise
        /// it is the mission's own name.
        /// </summary>
        public void Init(Mission mission, int? missionId = null)
        {
            this.mission = mission;

            // Mission Id
            if (missionId != null)
            {
                // Adding one to the nullable id gives a 1-based number, so id 0 shows as mission
                // 1.
                this.title.text = LocalizationManager.GetText("_Common", "MissionNumber").Replace("[mission]", (missionId + 1).ToString());
            }
            else
            {
                this.title.text = mission.Name;
            }

            this.description.text = mission.Description;

            // Collect and Travel use the single icon. Other types show the mission icon next to
            // its silhouette, and Reach missions hide the objective effect.
            if (mission.Mission_Type == Mission.MissionType.Collect || mission.Mission_Type == Mission.MissionType.Travel)
            {
                this.singleContainer.SetActive(true);
                this.doubleContainer.SetActive(false);

                this.singleContainer.GetComponentInChildren<RawImage>().texture = mission.MissionIcon;
            }
            else
            {
                this.singleContainer.SetActive(false);
                this.doubleContainer.SetActive(true);

                this.doubleContainerIconOne.texture = mission.MissionIcon;
                this.doubleContainerIconTwo.texture = mission.SilhouetteIcon;

                if (this.objectiveFX != null)
                {
                    this.objectiveFX.SetActive(mission.Mission_Type != Mission.MissionType.Reach);
                }
            }

            if (this.objectiveCounterText != null)
            {
                // Travel shows a distance derived from the module count. Every other type shows
                // the collect count, with size and colour substituted into the localized template.
                if (mission.Mission_Type == Mission.MissionType.Travel)
                {
                    // The TextID converts to its localized string, and [Distance] is filled from
                    // the mission's module count.
                    string text = this.reachDistanceID;
                    text = text.Replace("[Distance]", mission.GetDistanceToTravelFromModuleCount().ToString());
                    this.objectiveCounterText.text = text;
                }
                else
                {
                    // Collected count
                    string text = this.collectCountID;
                    // For example, a count of 5 puts 5 in [Count], next to the serialized size and
                    // colour.
                    text = text.Replace("[Size]", this.collectCountXSize)
                        .Replace("[Color]", this.collectCountHexColor)
                        .Replace("[Count]", mission.AmounToCollect.ToString());
                        
                    this.objectiveCounterText.text = text;
                }
            }

            // Play button if already played
            if (mission.IsCompleted == true && !MissionSelectionScreen.forceUnlockMissions)
            {
                // Completed missions hide the play button unless
                // MissionSelectionScreen.forceUnlockMissions is set.
                this.playButton.gameObject.SetActive(false);
            }

            if (this.playButton != null) {
                this.playButton.onClick.AddListener(() => OnPlayClicked());
            }
        }

        /// <summary>
        /// Sends the selection event, makes this mission current in both managers, then branches on
        /// the tutorial step: at BEGIN the game loads straight away with no team selection;
        /// otherwise the team selection screen comes first.
        /// </summary>
        public void OnPlayClicked() {
            SendSwrveEventMission();

            GameManager.Instance.CurrentMission = this.mission;
            UserManager.Instance.CurrentMission = this.mission;

            if (FtueManager.Instance.CurrentStep == EFtueStep.BEGIN) {
                this.StartGame();
            } else {
                LoadingScreen.TransitionTo(typeof(TeamSelectionScreen), ViewLayers.Main, null, false);
            }
        }
        
        /// <summary>
        /// Sends two events: one carrying the mission id, and one with no payload whose name ends
        /// in the lower-cased villain type.
        /// </summary>
        private void SendSwrveEventMission() {
            Dictionary<string, string> payload = new Dictionary<string, string>();
            
            payload["mission_number"] = this.mission.Id.ToString();
            
            Swrve.Instance.SendEvent("mission.mission", payload);
            
            string villainType = this.mission.Chapter.VillainType.ToString().ToLower();
            
            Swrve.Instance.SendEvent("mission." + villainType, null);
        }

        public void StartGame() {
            SendSwrveEventMissionStart();
            GameManager.Instance.LoadGame();
        }
        
        /// <summary>
        /// Reads the current mission from GameManager rather than from this card's field. Each of
        /// the first three team slots is tested through its boolean conversion and reported as an
        /// empty name when that test fails, so Team must have at least three slots.
        /// </summary>
        private void SendSwrveEventMissionStart()
        {
            Mission mission = GameManager.Instance.CurrentMission;
            
            Dictionary<string, string> payload = new Dictionary<string, string>();

            string heroName = GameManager.Instance.Team[0] ? GameManager.Instance.Team[0].heroName : string.Empty;

            payload["team_member_1"] = heroName;

            heroName = GameManager.Instance.Team[1] ? GameManager.Instance.Team[1].heroName : string.Empty;

            payload["team_member_2"] = heroName;

            heroName = GameManager.Instance.Team[2] ? GameManager.Instance.Team[2].heroName : string.Empty;

            payload["team_member_3"] = heroName;
            payload["mission_id"] = mission.Id.ToString();
            payload["mission_name"] = mission.Name;
            payload["fail_count"] = mission.Attemps.ToString();

            string villainType = mission.Chapter.VillainType.ToString().ToLower();
            
            Swrve.Instance.SendEvent("mission." + villainType + ".start", payload);
        }
    }

    /// <summary>
    /// View info passed to MissionSelectionScreen through LoadingScreen.TransitionTo, carrying the
    /// chosen chapter.
    /// </summary>
    public class MissionSelectionInfo : IViewInfo
    {
        public Chapter chapter;

        public MissionSelectionInfo(Chapter chapter)
        {
            this.chapter = chapter;
        }
    }
}
