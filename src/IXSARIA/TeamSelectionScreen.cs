/*
 * Drives the pre-mission team screen: it spawns the current team's 3D hero models into slot
 * containers, adds or removes selected boosters in GameManager, and starts the mission. On Start
 * it picks at most one tutorial sequence from the FtueManager step. Each sequence opens
 * FtueScreen, waits for its Instance, points the hand at a control and wires the hitbox to the
 * next handler, and most sequences end in OnPlayFromTuto and StartGame. Start subscribes to the
 * static HeroSelectionScreen.OnTeamChanged and Booster.OnBoosterSelected events, and OnDestroy
 * removes them and clears the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using Framework.Audio;
using Framework.Core;
using Framework.Localization;
using GridBasedRunner;
using TMPro;
using Framework.UI;
using System.Collections;

namespace IXSARIA
{
    public class TeamSelectionScreen : View
    {
        [SerializeField]
        private GameObject heroPanel1 = null;
        [SerializeField]
        private List<GameObject> heroContainers = new List<GameObject>();
        [SerializeField]
        private TextID chapterTextID;
        [SerializeField]
        private TextID missionTextID;
        [SerializeField]
        private TextMeshProUGUI chapterText = null;
        [SerializeField]
        private TextMeshProUGUI missionText = null;
        [SerializeField]
        private UButton selectTeamButton = null;
        [SerializeField]
        private UButton customizeHeroButton = null;
        [SerializeField]
        private UButton startButton = null;
        [SerializeField]
        private Transform shieldAnchor = null;
        [SerializeField]
        private UToggleButton shieldBooster = null;
        [SerializeField]
        private Transform doubleJumpAnchor = null;
        [SerializeField]
        private UToggleButton doubleJumpBooster = null;
        [SerializeField]
        private Transform furyAnchor = null;
        [SerializeField]
        private UToggleButton furyBooster = null;
        /// <summary>
        /// Stays active while a tutorial is being set up, and is switched off once the tutorial
        /// screen exists or when no tutorial applies.
        /// </summary>
        [SerializeField]
        private GameObject ftueBlocker = null;

        private static TeamSelectionScreen instance = null;

        public static TeamSelectionScreen Instance
        {
            get
            {
                return instance;
            }
        }
        
        /// <summary>
        /// Registers this object as the static Instance as soon as it is constructed; OnDestroy
        /// clears it again.
        /// </summary>
        public TeamSelectionScreen()
        {
            instance = this;
        }
        private int selectedIndex;

        /// <summary>
        /// Set true in Start and false in OnDestroy; read through IsShown.
        /// </summary>
        private bool isShown;

        public override void Start()
        {
            base.Start();

            GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;
            isShown = true;

            HeroSelectionScreen.OnTeamChanged += OnTeamChanged;
            // At STEP_1_2 only the first team slot gets a model; every other step spawns one model
            // per team member.
            Load3DModels(Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_1_2);

            Booster.OnBoosterSelected += BoosterSelected;

            // The branches are tested in order and at most one tutorial starts. A step whose
            // seen-flag is already set falls through to the customization check and then to hiding
            // the blocker.
            if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_1_2)
            {
                StartCoroutine(ShowTeamSelectionTuto());
            }
            else if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_1_3 && !Manager<FtueManager>.Instance.IsShieldTutoShowed)
            {
                StartCoroutine(ShowShieldTuto());
            }
            else if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_1_4 && !Manager<FtueManager>.Instance.IsDoubleJumpTutoShowed)
            {
                StartCoroutine(ShowDoubleJumpTuto());
            }
            else if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_2_1 && !Manager<FtueManager>.Instance.IsFuryTutoShowed)
            {
                StartCoroutine(ShowFuryTuto());
            }
            else if (Manager<FtueManager>.Instance.IsCustoTutoReady())
            {
                StartCoroutine(ShowCustoTuto());
            }
            else
            {
                ftueBlocker.SetActive(false);
            }            
        }

        /// <summary>
        /// Unsubscribes from the static events so they stop calling into a destroyed screen, then
        /// clears Instance.
        /// </summary>
        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;

            HeroSelectionScreen.OnTeamChanged -= OnTeamChanged;
            Booster.OnBoosterSelected -= BoosterSelected;
            instance = null;
            isShown = false;
            base.OnDestroy();
        }

        private void OnAndroidBackButtonPressed()
        {
            // Goes back only when the listener count is 1 or less; with more listeners registered,
            // this screen does not react to the press.
            if (GameManager.Instance.AndroidBackButtonListeners <= 1)
            {
                Back();
            }
        }

        private void Back()
        {
            UIManager.ShowView<MissionSelectionScreen>(ViewLayers.Main);
        }

        /// <summary>
        /// Pattern shared by every tutorial coroutine: the loop waits one frame at a time until
        /// FtueScreen.Instance exists before using it. This one points the hand at the team button.
        /// </summary>
        IEnumerator ShowTeamSelectionTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
            while (FtueScreen.Instance == null)
            {
                yield return null;
            }
            ftueBlocker.SetActive(false);
            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnTeamSelectionFromTuto(); });
            FtueScreen.Instance.SetPosition(selectTeamButton.transform.position);
            FtueScreen.Instance.ShowHandAnim();
        }

        private void OnTeamSelectionFromTuto()
        {
            // Subscribes before closing, so ChooseTeam runs only after the tutorial screen has
            // finished closing.
            UIManager.OnClosedView += OnTeamSelectionFromTutoClosed;
            FtueScreen.Instance.Close();
        }

        private void OnTeamSelectionFromTutoClosed(IView screen, IViewInfo viewInfo)
        {
            // OnClosedView fires for every view, so the type check ignores the others, and the
            // handler removes itself so it runs once. The blocker is turned back on while the hero
            // selection screen opens.
            if (screen.GetType() == typeof(FtueScreen))
            {
                UIManager.OnClosedView -= OnTeamSelectionFromTutoClosed;
                ftueBlocker.SetActive(true);
                ChooseTeam();
            }
        }

        /// <summary>
        /// Start, hero panel, customize and team controls are hidden so that only the shield
        /// booster is left under the hand.
        /// </summary>
        IEnumerator ShowShieldTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
            while (FtueScreen.Instance == null)
            {
                yield return null;
            }
            ftueBlocker.SetActive(false);
            string title = LocalizationManager.GetText("FTUE", "Booster_Shield_Title");
            string desc = LocalizationManager.GetText("FTUE", "Boosters_Shield");
            FtueScreen.Instance.ShowInfo(title, desc, false);

            startButton.gameObject.SetActive(false);
            heroPanel1.SetActive(false);
            customizeHeroButton.gameObject.SetActive(false);
            selectTeamButton.gameObject.SetActive(false);

            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnShieldFromTuto(); });
            FtueScreen.Instance.SetClickSound(AudioTag.SFX_SHIELD);
            FtueScreen.Instance.SetPosition(shieldAnchor.position);
            FtueScreen.Instance.ShowHandAnim();
        }

        /// <summary>
        /// Second stage of the shield tutorial. It restores the hidden controls and toggles the
        /// shield booster for the tap. It then swaps the hitbox listener so the next tap reaches
        /// OnPlayFromTuto, with the hand over the start button. Without RemoveAllListeners, the
        /// next tap would also run OnShieldFromTuto again.
        /// </summary>
        private void OnShieldFromTuto()
        {
            FtueScreen.Instance.HideInfo();
            startButton.gameObject.SetActive(true);
            heroPanel1.SetActive(true);
            customizeHeroButton.gameObject.SetActive(true);
            selectTeamButton.gameObject.SetActive(true);
            shieldBooster.ToggleFunction();
            FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();
            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnPlayFromTuto(); });
            FtueScreen.Instance.SetPosition(startButton.transform.position);
            Manager<FtueManager>.Instance.blockBackButton = true;
        }

        /// <summary>
        /// Same flow as ShowShieldTuto for the double jump booster, with no custom click sound.
        /// </summary>
        IEnumerator ShowDoubleJumpTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
            while (FtueScreen.Instance == null)
            {
                yield return null;
            }
            ftueBlocker.SetActive(false);
            string title = LocalizationManager.GetText("FTUE", "Booster_DJump_Title");
            string desc = LocalizationManager.GetText("FTUE", "Boosters_DoubleJump");
            FtueScreen.Instance.ShowInfo(title, desc, false);

            startButton.gameObject.SetActive(false);
            heroPanel1.SetActive(false);
            customizeHeroButton.gameObject.SetActive(false);
            selectTeamButton.gameObject.SetActive(false);

            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnDoubleJumpFromTuto(); });
            FtueScreen.Instance.SetPosition(doubleJumpAnchor.position);
            FtueScreen.Instance.ShowHandAnim();
        }

        /// <summary>
        /// Mirrors OnShieldFromTuto for the double jump booster.
        /// </summary>
        private void OnDoubleJumpFromTuto()
        {
            FtueScreen.Instance.HideInfo();
            startButton.gameObject.SetActive(true);
            heroPanel1.SetActive(true);
            customizeHeroButton.gameObject.SetActive(true);
            selectTeamButton.gameObject.SetActive(true);
            doubleJumpBooster.ToggleFunction();
            FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();
            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnPlayFromTuto(); });
            FtueScreen.Instance.SetPosition(startButton.transform.position);
            Manager<FtueManager>.Instance.blockBackButton = true;
        }

        /// <summary>
        /// Same flow for the fury booster, with its activation sound on the hitbox click.
        /// </summary>
        IEnumerator ShowFuryTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
            while (FtueScreen.Instance == null)
            {
                yield return null;
            }
            ftueBlocker.SetActive(false);
            string title = LocalizationManager.GetText("FTUE", "Booster_Fury_Title");
            string desc = LocalizationManager.GetText("FTUE", "Boosters_JusticeLeague");
            FtueScreen.Instance.ShowInfo(title, desc, false);

            startButton.gameObject.SetActive(false);
            heroPanel1.SetActive(false);
            customizeHeroButton.gameObject.SetActive(false);
            selectTeamButton.gameObject.SetActive(false);

            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnFuryFromTuto(); });
            FtueScreen.Instance.SetClickSound(AudioTag.SFX_FURY_ACTIVATION);
            FtueScreen.Instance.SetPosition(furyAnchor.position);
            FtueScreen.Instance.ShowHandAnim();
        }

        /// <summary>
        /// Mirrors OnShieldFromTuto for the fury booster.
        /// </summary>
        private void OnFuryFromTuto()
        {
            FtueScreen.Instance.HideInfo();
            startButton.gameObject.SetActive(true);
            heroPanel1.SetActive(true);
            customizeHeroButton.gameObject.SetActive(true);
            selectTeamButton.gameObject.SetActive(true);
            furyBooster.ToggleFunction();
            FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();
            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnPlayFromTuto(); });
            FtueScreen.Instance.SetPosition(startButton.transform.position);
            Manager<FtueManager>.Instance.blockBackButton = true;
        }

        /// <summary>
        /// Unlike the booster tutorials, the hand is not shown here. ShowCustoHand is hooked to
        /// OnInfoShowed before ShowInfo is called, so the hand appears only once the info reports
        /// itself shown. Start button and hero panel stay hidden until then.
        /// </summary>
        IEnumerator ShowCustoTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
            while (FtueScreen.Instance == null)
            {
                yield return null;
            }
            ftueBlocker.SetActive(false);
            string title = LocalizationManager.GetText("FTUE", "Customization_Button_title");
            string desc = LocalizationManager.GetText("FTUE", "Customization_Button_text");
            FtueScreen.Instance.OnInfoShowed += ShowCustoHand;
            FtueScreen.Instance.ShowInfo(title, desc, true);
            startButton.gameObject.SetActive(false);
            heroPanel1.SetActive(false);
        }

        /// <summary>
        /// Removes itself from OnInfoShowed first so it runs once, then restores the hidden
        /// controls and aims the hand at the customize button.
        /// </summary>
        private void ShowCustoHand()
        {
            FtueScreen.Instance.OnInfoShowed -= ShowCustoHand;
            FtueScreen.Instance.HideInfo();
            startButton.gameObject.SetActive(true);
            heroPanel1.SetActive(true);            
            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnCustoFromTuto(); });
            FtueScreen.Instance.SetPosition(customizeHeroButton.transform.position);
            FtueScreen.Instance.ShowHandAnim();
        }

        private void OnCustoFromTuto()
        {
            UIManager.OnClosedView += OnCustoFromTutoClosed;
            FtueScreen.Instance.Close();
        }

        /// <summary>
        /// Same close-then-continue pattern as OnTeamSelectionFromTutoClosed, ending in the
        /// customization screen.
        /// </summary>
        private void OnCustoFromTutoClosed(IView screen, IViewInfo viewInfo)
        {
            if (screen.GetType() == typeof(FtueScreen))
            {
                UIManager.OnClosedView -= OnCustoFromTutoClosed;
                CustomizeHeroFromTuto();
            }
        }

        /// <summary>
        /// Opens the customization screen with no HeroCustomizationInfo, unlike CustomizeHero,
        /// which passes the team list.
        /// </summary>
        private void CustomizeHeroFromTuto()
        {
            Hide3DModels();
            UIManager.ShowView<HeroCustomizationScreen>(ViewLayers.Prompt);
        }

        /// <summary>
        /// Started from OnTeamChanged at STEP_1_2, after a team has been chosen in the selection
        /// tutorial; points the hand at the start button.
        /// </summary>
        IEnumerator ShowPlayTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
            while (FtueScreen.Instance == null)
            {
                yield return null;
            }
            ftueBlocker.SetActive(false);
            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnPlayFromTuto(); });
            FtueScreen.Instance.SetPosition(startButton.transform.position);
            FtueScreen.Instance.SetClickSound(AudioTag.SFX_BTN_MISSION_START);
            FtueScreen.Instance.ShowHandAnim();
        }

        private void OnPlayFromTuto()
        {
            FtueScreen.Instance.Close();
            // Records the seen-flag only for STEP_1_3 and STEP_1_4, and saves preferences so Start
            // skips that tutorial next time; other steps start the game without changing a flag.
            if(Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_1_3)
            {
                Manager<FtueManager>.Instance.IsShieldTutoShowed = true;
                Preference.Save();
            }
            else if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_1_4)
            {
                Manager<FtueManager>.Instance.IsDoubleJumpTutoShowed = true;
                Preference.Save();
            }
            StartGame();
        }

        /// <summary>
        /// Handler for Booster.OnBoosterSelected. Selecting sends an event, adds the booster to
        /// GameManager and plays the sound passed in. Deselecting removes the booster and plays the
        /// secondary button sound.
        /// </summary>
        private void BoosterSelected(bool isSelected, BoostersType boosterType, AudioTag audio)
        {
            if (isSelected)
            {
                SendSwrveEventBooster(boosterType.ToString().ToLower());
                GameManager.Instance.AddBooster(boosterType);
                AudioManager.Play(audio);
            }
            else
            {
                GameManager.Instance.RemoveBooster(boosterType);
                AudioManager.Play(AudioTag.SFX_BTN_SECONDARY);
            }
        }

        private void SendSwrveEventBooster(string boosterName)
        {
            // The event name uses the lowercased enum name, so a value named Shield would give
            // mission.booster.shield_enabled.
            Swrve.Instance.SendEvent("mission.booster." + boosterName + "_enabled", null);
        }

        public void ChooseTeam()
        {
            Hide3DModels();
            UIManager.ShowView<HeroSelectionScreen>(ViewLayers.Prompt);
        }

        public void CustomizeHero()
        {
            Hide3DModels();
            // Copies the Team array into a new list, the form HeroCustomizationInfo is built from.
            List<Hero> teamList = new List<Hero>();
            for(int i = 0; i < GameManager.Instance.Team.Length; i++)
            {
                teamList.Add(GameManager.Instance.Team[i]);
            }
            HeroCustomizationInfo info = new HeroCustomizationInfo(teamList);
            UIManager.ShowView<HeroCustomizationScreen>(ViewLayers.Prompt, info);
        }

        public void Hide3DModels()
        {
            heroPanel1.SetActive(false);
        }

        private void InitializeText()
        {

            // Fills the chapter and mission labels from GameManager's current chapter and mission.
            chapterText.text = GameManager.Instance.CurrentChapter.ChapterName;

            missionText.text = GameManager.Instance.CurrentMission.Name;
        }
        public bool IsShown()
        {
            return isShown;
        }

        /// <summary>
        /// With singleHero set, only slot 0 is filled; otherwise slot i gets Team[i], so each slot
        /// needs a hero and a container. Each model is parented to its container and reset to the
        /// local origin and scale. Its idle clip then starts at a random normalized time, so
        /// several heroes are not animated in step.
        /// </summary>
        private void Load3DModels(bool singleHero = false)
        {
            int loopVal = singleHero ? 1 : GameManager.Instance.Team.Length;
            for (int i = 0; i < loopVal; i++)
            {
                GameObject hero = Instantiate(GameManager.Instance.Team[i].CurrentCostume.GetVisualPrefab().Object);
                hero.transform.SetParent(heroContainers[i].transform);
                hero.transform.ResetLocalPosition();
                hero.transform.ResetLocalScale();
                float animOffset = UnityEngine.Random.Range(0f, 1f);
                hero.GetComponentInChildren<Animator>().Play("Idle_Standing", -1, animOffset);
            }
        }

        private void OnTeamChanged()
        {
            // At STEP_1_2 a team change continues the tutorial with the start-button prompt.
            if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_1_2)
            {
                StartCoroutine(ShowPlayTuto());
            }
            Reload3DModels();
        }

        /// <summary>
        /// Destroys only the first child of each container, then spawns the full team rather than
        /// the single STEP_1_2 hero. Unity's Destroy takes effect at the end of the frame, so old
        /// and new models coexist until then.
        /// </summary>
        public void Reload3DModels()
        {
            for (int i = 0; i < heroContainers.Count; i++)
            {
                if (heroContainers[i].transform.childCount > 0)
                {
                    Destroy(heroContainers[i].transform.GetChild(0).gameObject);
                }
            }
            Load3DModels();
        }

        /// <summary>
        /// Reactivates the panel and restarts each container's idle animation at a random offset;
        /// containers with no Animator are skipped.
        /// </summary>
        public void Show3DModels()
        {
            heroPanel1.SetActive(true);

            for (int i = 0; i < heroContainers.Count; i++)
            {
                float animOffset = UnityEngine.Random.Range(0f, 1f);
                Animator anim = heroContainers[i].GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.Play("Idle_Standing", -1, animOffset);
                }
            }
        }

        /// <summary>
        /// Hides the models and sends the start event before handing off to GameManager.LoadGame.
        /// </summary>
        public void StartGame()
        {
            Hide3DModels();

            SendSwrveEventMissionStart();

            GameManager.Instance.LoadGame();
        }

        private void SendSwrveEventMissionStart()
        {
            Mission mission = GameManager.Instance.CurrentMission;

            Dictionary<string, string> attributes = new Dictionary<string, string>();

            // Each slot is tested through the Hero's bool conversion, so an empty slot reports an
            // empty name. Slots 0 to 2 are read, so Team must hold at least three entries.
            string teamMemberName = GameManager.Instance.Team[0] ? GameManager.Instance.Team[0].heroName : string.Empty;
            attributes["team_member_1"] = teamMemberName;

            teamMemberName = GameManager.Instance.Team[1] ? GameManager.Instance.Team[1].heroName : string.Empty;
            attributes["team_member_2"] = teamMemberName;

            teamMemberName = GameManager.Instance.Team[2] ? GameManager.Instance.Team[2].heroName : string.Empty;
            attributes["team_member_3"] = teamMemberName;

            attributes["mission_id"] = mission.Id.ToString();
            attributes["mission_name"] = mission.Name;
            attributes["fail_count"] = mission.Attemps.ToString();

            // The event name takes the form mission.<lowercased villain type>.start.
            string section = mission.Chapter.VillainType.ToString().ToLower();
            Swrve.Instance.SendEvent("mission." + section + ".start", attributes);
        }

        /// <summary>
        /// Linear search that returns the first index whose slot equals hero, or -1 when no slot
        /// matches.
        /// </summary>
        private int TeamHasHero(Hero hero)
        {
            for (int i = 0; i < GameManager.Instance.Team.Length; i++)
            {
                if (GameManager.Instance.Team[i] == hero)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}   // namespace IXSARIA
