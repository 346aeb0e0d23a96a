/*
 * Shows the missions of one chapter as a carousel of cards with a row of progress dots under it,
 * and keeps the two in step. Init picks the chapter. PopulateUI then builds one card and one dot
 * per mission, chooses which mission to center, and wires the carousel and DotProgressManager to
 * each other. ClearUI tears all of this down so that PopulateUI can run again, as the unlock cheat
 * does. During the early tutorial steps the carousel is frozen on a mission chosen by the step,
 * and a coroutine points the tutorial hand at that card's play button.
 */
using Framework;
using Framework.Audio;
using Framework.Cheat;
using Framework.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class MissionSelectionScreen : Framework.UI.View
    {
        [SerializeField]
        private TextMeshProUGUI villainName = null;
        [SerializeField]
        private RawImage villainImage = null;

        [SerializeField]
        private RawImage cityImage = null;

        [SerializeField]
        private SingleMoveCarousel missionsCarousel;

        [SerializeField]
        private GameObject missionsContainer;

        [SerializeField]
        private GameObject missionUnlockedButtonPrefab;

        [SerializeField]
        private GameObject missionLockedButtonPrefab;

        [SerializeField]
        private GameObject mysteryRewardButtonPrefab;

        [SerializeField]
        private GameObject bossMissionButtonPrefab;

        [SerializeField]
        private GameObject dotsContainer;

        [SerializeField]
        private GameObject dotPrefab;

        [SerializeField]
        private TextMeshProUGUI chapterName;

        [SerializeField]
        private GameObject ftueBlocker;

        private GridBasedRunner.Chapter selectedChapter;

        private List<RectTransform> missionsList = new List<RectTransform>();

        /// <summary>
        /// Set by the constructor and reset by OnDestroy, so Instance is null whenever no screen
        /// exists. The static cheat reaches the live screen through it.
        /// </summary>
        private static MissionSelectionScreen instance;

        public MissionSelectionScreen()
            : base()
        {
            instance = this;
        }

        /// <summary>
        /// Read by PopulateUI: while true, locked non-boss missions get the unlocked card prefab.
        /// Because it is static, it outlives the screen and stays toggled for later visits.
        /// </summary>
        public static bool forceUnlockMissions = false;
        [Cheat("Unlock All Missions", KeyCode.M, KeyCode.LeftControl)]
        public static void UnlockAllMissions()
        {
            // The flag flips even when no screen is open, so it takes effect the next time the
            // screen is built.
            forceUnlockMissions = !forceUnlockMissions;
            if (Framework.UI.UIManager.GetInstance<MissionSelectionScreen>() == null)
            {
                return;
            }
            // Clearing first keeps the rebuild from adding a second set of cards and dots beside
            // the old ones.
            Instance.ClearUI();
            Instance.PopulateUI();
        }

        /// <summary>
        /// Destroys every dot and card and empties the carousel, so PopulateUI can run again.
        /// Unity's Destroy only takes effect at the end of the frame, so the child count stays
        /// fixed while these loops run.
        /// </summary>
        public void ClearUI()
        {
            for (int i = 0; i < dotsContainer.transform.childCount; i++)
            {
                Transform child = dotsContainer.transform.GetChild(i);
                GameObject.Destroy(child.gameObject);
            }
            DotProgressManager.Instance.ClearList();
            for (int i = 0; i < missionsContainer.transform.childCount; i++)
            {
                Transform child = missionsContainer.transform.GetChild(i);
                GameObject.Destroy(child.gameObject);
            }

            missionsList.Clear();
            // Removed here because PopulateUI adds it again; otherwise each rebuild would add
            // another handler.
            missionsCarousel.onValueChange -= OnSectionSlided;
            // An empty array resets the carousel so that it holds no references to the destroyed
            // cards.
            missionsCarousel.initCarousel(new RectTransform[] { }, false);
        }

        public static MissionSelectionScreen Instance
        {
            get { return instance; }
        }

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);

            // With view info, the chapter comes from it and is stored on GameManager, so a later
            // Init with null info reopens the same chapter.
            if (viewInfo != null)
            {
                MissionSelectionInfo info = viewInfo as MissionSelectionInfo;
                selectedChapter = info.chapter;
                GameManager.Instance.CurrentChapter = selectedChapter;
            }
            else
            {
                selectedChapter = GameManager.Instance.CurrentChapter;
            }
            AudioManager.Play(AudioTag.MUSIC_MENU, true);
            PopulateUI();
            ShowCinematic();
        }

        void ShowCinematic()
        {
            // A chapter's cinematic plays only if its Id is not yet in the static
            // CinematicSeenIndex. The Id is recorded right after the cinematic is created, so
            // later visits skip it. The prefab must carry an AudioTagRef, whose tag is played
            // looping.
            if (selectedChapter.CinematicPrefab.Object != null && !GridBasedRunner.Chapter.CinematicSeenIndex.Contains(selectedChapter.Id))
            {
                GameObject cinematic = GameObject.Instantiate<GameObject>(selectedChapter.CinematicPrefab.Object);
                AudioManager.Play(cinematic.GetComponent<AudioTagRef>().audioTag, true);
                GridBasedRunner.Chapter.CinematicSeenIndex.Add(selectedChapter.Id);
            }
            // The ambience is set whether or not a cinematic played, and falls back to the default
            // when the chapter has none.
            if (selectedChapter.CinematicAmbience != null)
            {
                AmbienceManager.SetAmbience(selectedChapter.CinematicAmbience);
            }
            else
            {
                AmbienceManager.SetDefaultAmbience();
            }
        }


        /// <summary>
        /// Undoes the subscriptions made in Start and PopulateUI, and clears the static instance so
        /// the cheat can tell that no screen exists.
        /// </summary>
        public override void OnDestroy()
        {
            DotProgressManager.Instance.SectionChanged -= OnSectionChanged;
            GameManager.Instance.AndroidBackButtonPressed -= LoadScreen;
            instance = null;
            base.OnDestroy();
        }

        public override void Start()
        {
            base.Start();
            GameManager.Instance.AndroidBackButtonPressed += LoadScreen;
        }

        public void PopulateUI()
        {
            // Before the INTRO_MISSION_FAILED_2 tutorial step, the current step's numeric value is
            // used directly as the mission index to center. The carousel's ScrollRect is disabled
            // so the player cannot swipe away from it.
            if (Manager<FtueManager>.Instance.CurrentStep < EFtueStep.INTRO_MISSION_FAILED_2)
            {
                PopulateUI((int)Manager<FtueManager>.Instance.CurrentStep);
                missionsCarousel.gameObject.GetComponent<ScrollRect>().enabled = false;
            }
            else
            {
                // -1 means no forced index, so the overload centers on the last unlocked mission.
                PopulateUI(-1);
            }
        }

        /// <summary>
        /// Fills the chapter header, then walks the missions in order. For each one it unlocks it
        /// if its predecessor is completed, creates its card and dot, and tracks firstUnlockIndex,
        /// the index just before the first locked mission. Example: missions 0 and 1 are completed,
        /// 2 is not, 3 is locked. Mission 2 unlocks because 1 is completed, 3 stays locked, so
        /// firstUnlockIndex is 2 and the carousel opens on mission 2.
        /// </summary>
        void PopulateUI(int forcedIndex)
        {
            chapterName.text = selectedChapter.ChapterName;
            villainImage.texture = selectedChapter.ChapterIcon.Object;
            villainName.text = Manager<VillainManager>.Instance.GetVillainDataFromType(selectedChapter.VillainType).name;

            int firstUnlockIndex = -1;

            for (int i = 0; i < selectedChapter.Missions.Count; i++)
            {
                GridBasedRunner.Mission mission = selectedChapter.Missions[i];

                if (mission.IsLocked)
                {
                    // The first mission is always unlocked; any other mission unlocks once the one
                    // before it is completed. This reads the previous mission's state after that
                    // mission's own iteration may have changed it.
                    if (i == 0 || (i > 0 && selectedChapter.Missions[i - 1].IsCompleted))
                    {
                        mission.IsLocked = false;
                    }
                }

                GameObject missionItem;
                if (mission.Mission_Type != GridBasedRunner.Mission.MissionType.Boss)
                {

                    // The cheat only changes which prefab is used. The mission stays locked and,
                    // unlike the boss branch, does not set firstUnlockIndex.
                    if (mission.IsLocked && !forceUnlockMissions)
                    {
                        missionItem = GameObject.Instantiate<GameObject>(missionLockedButtonPrefab);
                        if (firstUnlockIndex == -1)
                        {
                            // Only the first locked mission sets this value. Mission 0 is always
                            // unlocked above, so the value is at least 0.
                            firstUnlockIndex = i - 1;
                        }
                    }
                    else
                    {
                        missionItem = GameObject.Instantiate<GameObject>(missionUnlockedButtonPrefab);
                    }
                    missionItem.transform.SetParent(missionsContainer.transform);
                    missionItem.transform.ResetLocalPosition();
                    missionItem.transform.ResetLocalScale();

                    if (!selectedChapter.autoGenerated)
                    {
                        missionItem.GetComponent<MissionCard>().Init(mission);
                    }
                    else
                    {
                        if (i < Manager<UserManager>.Instance.GeneratedMission)
                        {
                            mission.IsLocked = false;
                            mission.IsCompleted = true;
                        }
                        else if (i == Manager<UserManager>.Instance.GeneratedMission)
                        {
                            mission.IsLocked = false;
                            mission.IsCompleted = false;
                        }
                        else
                        {
                            mission.IsLocked = true;
                            mission.IsCompleted = false;
                        }
                        missionItem.GetComponent<MissionCard>().Init(mission, i);
                    }
                }
                else
                {
                    // Boss missions use one prefab whether locked or not, and the cheat does not
                    // stop a locked boss from setting firstUnlockIndex.
                    if (mission.IsLocked && firstUnlockIndex == -1)
                    {
                        firstUnlockIndex = i - 1;
                    }
                    missionItem = GameObject.Instantiate<GameObject>(bossMissionButtonPrefab);
                    missionItem.transform.SetParent(missionsContainer.transform);
                    missionItem.transform.ResetLocalPosition();
                    missionItem.transform.ResetLocalScale();
                    if (!selectedChapter.autoGenerated)
                    {
                        missionItem.GetComponent<BossMissionCard>().Init(mission);
                    }
                    else
                    {
                        missionItem.GetComponent<BossMissionCard>().Init(mission, i);
                    }
                }

                missionsList.Add(missionItem.GetComponent<RectTransform>());

                GameObject newDot = GameObject.Instantiate(dotPrefab);
                newDot.transform.SetParent(dotsContainer.transform);
                newDot.transform.ResetLocalPosition();
                newDot.transform.ResetLocalScale();
                var dot = newDot.GetComponent<DotProgress>();
                dot.SetDotState(mission.IsLocked, mission.IsCompleted, mission.IsQuest,false);


                var dotButton = newDot.GetComponent<UButton>();
                // A copy made for each iteration. Without it the lambda would capture the shared
                // loop variable i, and every dot would report Missions.Count when clicked.
                int itemID = i;

                dotButton.onClick.AddListener(() =>
                {
                    DotClicked(itemID);
                });
                DotProgressManager.Instance.AddToList(dot);
            }

            // A tutorial-forced index overrides the computed one.
            if (forcedIndex != -1)
            {
                firstUnlockIndex = forcedIndex;
            }

            if (firstUnlockIndex == -1) //No Locked Missions
            {
                firstUnlockIndex = selectedChapter.Missions.Count - 1;
            }
            // OnSectionChanged is not subscribed yet, so this only sets the dots;
            // ForceImmediateIndex below moves the carousel.
            DotProgressManager.Instance.ChangeStateFromClick(firstUnlockIndex);

            missionsCarousel.initCarousel(missionsList.ToArray(), false);
            // From here the two stay in step: a slide reports the new index to DotProgressManager,
            // and its SectionChanged event moves the carousel through OnSectionChanged.
            missionsCarousel.onValueChange += OnSectionSlided;
            DotProgressManager.Instance.SectionChanged += OnSectionChanged;

            missionsCarousel.ForceImmediateIndex(firstUnlockIndex);

            // In the tutorial the blocker stays up until the coroutine has placed the hand;
            // otherwise it is hidden at once.
            if (Manager<FtueManager>.Instance.CurrentStep < EFtueStep.INTRO_MISSION_FAILED_2)
            {
                StartCoroutine(ShowSelectMissionTuto());
            }
            else
            {
                ftueBlocker.SetActive(false);
            }
        }

        /// <summary>
        /// Opens the tutorial overlay, then waits one frame, waits for this view's animator to
        /// reach Idle on layer 0, and waits for FtueScreen.Instance to exist, so the hand is placed
        /// only after both are ready. The overlay's hitbox then plays the centered card, which is
        /// expected to carry a MissionCard.
        /// </summary>
        IEnumerator ShowSelectMissionTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
            yield return null;

            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                yield return null;
            }

            while (FtueScreen.Instance == null)
            {
                yield return null;
            }

            ftueBlocker.SetActive(false);
            var item = missionsCarousel.GetComponent<RectTransform>(missionsCarousel.CurrentIndex).gameObject;
            var mission = item.GetComponent<MissionCard>();
            FtueScreen.Instance.Hitbox.onClick.AddListener(() => OnMissionSelectedFromTuto(mission));
            FtueScreen.Instance.SetPosition(mission.playButton.transform.position);
            FtueScreen.Instance.ShowHandAnim();
            // Only at INTRO_MISSION_SELECTED_1 does the tutorial tap use the mission start sound.
            if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.INTRO_MISSION_SELECTED_1)
            {
                FtueScreen.Instance.SetClickSound(AudioTag.SFX_BTN_MISSION_START);
            }
        }

        private void OnMissionSelectedFromTuto(MissionCard mission)
        {
            // The overlay closes before the card's play action runs.
            FtueScreen.Instance.Close();
            mission.OnPlayClicked();
        }

        private void OnSectionChanged(object sender, int state)
        {
            missionsCarousel.ChangeCurrentIndex(state, false);
        }

        private void OnSectionSlided(int index)
        {
            DotProgressManager.Instance.ChangeSection(index);
        }

        /// <summary>
        /// Dot taps go through DotProgressManager, just as slides do, rather than straight to the
        /// carousel.
        /// </summary>
        private void DotClicked(int index)
        {
            DotProgressManager.Instance.ChangeStateFromClick(index);
        }

        public void LoadScreen()
        {
            // Bound to the Android back button in Start. No view info is passed to the chapter
            // selection screen.
            LoadingScreen.TransitionTo(typeof(ChapterSelectionScreen), ViewLayers.Main, null);
        }
    }
}
