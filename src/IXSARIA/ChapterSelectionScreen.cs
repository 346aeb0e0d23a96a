/*
 * Drives the chapter selection menu: it shows one button per playable chapter in a
 * villain-specific container, an XP bar for the player's level, and the first-run tutorial and
 * reward prompts. Setup is split across Unity's callbacks: Awake makes sure the main screen and
 * background views exist and subscribes to their events, Start fills the UI, and the background's
 * onLoaded callback marks the screen ready. Pending rewards and tutorial prompts run only after
 * the age gate has closed (when it is shown) and that ready flag is set. Choosing a chapter stores
 * it in both managers and transitions to mission selection.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.Audio;
    using Framework.Cheat;
    using Framework.Localization;
    using Framework.UI;
    using GridBasedRunner;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ChapterSelectionScreen : View
    {
        /// <summary>
        /// Placeholder in the localized collect-more text that SetLevelXp replaces with the XP
        /// still needed for the next level.
        /// </summary>
        private const string AMOUNT_REPLACE_TEXT = "[amount]";

        /// <summary>
        /// Set by the constructor and cleared in OnDestroy, so Instance is null once the screen is
        /// destroyed.
        /// </summary>
        private static ChapterSelectionScreen instance;

        public bool showNewChapter = false;

        public Chapter[] Chapters;

        [SerializeField]
        private GameObject challengesButton = null;

        [SerializeField]
        private GameObject jokerChapter = null;

        [SerializeField]
        private GameObject lexChapter = null;

        [SerializeField]
        private GameObject darkseidChapter = null;

        [SerializeField]
        private GameObject chapterButtonPrefab = null;

        [SerializeField]
        private TextMeshProUGUI levelTxt = null;

        [SerializeField]
        private TextMeshProUGUI textCurrentXP = null;

        [SerializeField]
        private RectTransform textCurrentStartingPos = null;

        [SerializeField]
        private TextMeshProUGUI textNextLevelXP = null;

        [SerializeField]
        private Image levelBarFill = null;

        [SerializeField]
        private RectTransform levelToken = null;

        [SerializeField]
        private RectTransform tokenStartingPos = null;

        [SerializeField]
        private TextMeshProUGUI textCollectMore = null;

        [SerializeField]
        private TextID collectMoreTextID = null;

        [SerializeField]
        private GameObject radar = null;

        [SerializeField]
        private GameObject abilityIcon = null;

        [SerializeField]
        private GameObject blindBagIcon = null;

        [SerializeField]
        private GameObject ftueBlocker = null;

        /// <summary>
        /// One flag per chapter container, set when the radar sweep restarts that container's idle
        /// animation and cleared together once all three have played; see Update.
        /// </summary>
        private bool play1, play2, play3;

        [SerializeField]
        private GameObject loadWrapper = null;

        /// <summary>
        /// Set by OnLoaded when the background finishes loading; it gates the radar animations and
        /// the end of GivePendingRewards.
        /// </summary>
        private bool isReady;

        /// <summary>
        /// Chapter and world position the first-run tutorial points at, recorded by
        /// CreateChapterButton while the tutorial is before STEP_1.
        /// </summary>
        private Chapter ftueChapter;
        private Vector3 ftueChapterPos;

        public ChapterSelectionScreen()
        {
            instance = this;
        }

        /// <summary>
        /// The getter always reads 0; setting an index opens that chapter the way OpenChapter does,
        /// but without sending the analytics event.
        /// </summary>
        [Cheat("Force Select Chapter", KeyCode.None, KeyCode.None)]
        public static int ForceSelectChapter
        {
            get {
                return 0;
            }

            set {
                Chapter chapter = UserManager.Instance.GetChapterAtIndex(value);
                GameManager.Instance.CurrentChapter = chapter;
                UserManager.Instance.CurrentChapter = chapter;

                MissionSelectionInfo missionInfo = new MissionSelectionInfo(chapter);

                UIManager.CloseAllViewOfType<MainScreen>();
                UIManager.CloseAllViewOfType<MainBackground>();
                LoadingScreen.TransitionTo(typeof(MissionSelectionScreen), ViewLayers.Main, missionInfo, false);
            }
        }

        /// <summary>
        /// Toggles the tryout prompt: closes it when it is open, otherwise refreshes the tryout
        /// through UserManager and shows it with the refreshed unlockable.
        /// </summary>
        [Cheat("Update Tryout", KeyCode.T, KeyCode.None)]
        public static void ShowFreeTryoutScreen() {

            if (UIManager.GetInstance<DailyTryoutScreen>() != null)
            {
                UIManager.CloseAllViewOfType<DailyTryoutScreen>();
            }
            else
            {
                UserManager.Instance.UpdateTryout();

                TryoutViewInfo tryoutViewInfo = new TryoutViewInfo
                {
                    tryout = UserManager.Instance.FreeTryoutUnlockable
                };

                UIManager.ShowView<DailyTryoutScreen>(ViewLayers.Prompt, tryoutViewInfo);
            }
        }

        /// <summary>
        /// Shows the tryout prompt with the current unlockable, without refreshing it and without
        /// checking whether one is already open.
        /// </summary>
        [Cheat("Show Tryout Screen", KeyCode.F10, KeyCode.None)]
        public static void ShowFreeTryout() {
            TryoutViewInfo tryoutViewInfo = new TryoutViewInfo
            {
                tryout = UserManager.Instance.FreeTryoutUnlockable
            };

            UIManager.ShowView<DailyTryoutScreen>(ViewLayers.Prompt, tryoutViewInfo);
        }

        public static ChapterSelectionScreen Instance
        {
            get
            {
                return instance;
            }
        }

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);

            // OnShowedView clears this flag once this screen has been shown.
            MainBackground.IsLoading = true;

            if (viewInfo == null)
            {
                return;
            }
        }

        public void Awake()
        {
            // Clearing first removes any earlier handlers, including one left by a previous
            // instance of this screen, so only this instance's OnLoaded sets the ready flag.
            MainBackground.onLoaded.Clear();
            MainBackground.onLoaded += OnLoaded;

            // The chapter menu needs the main screen overlay and the background; each is shown
            // only when no instance of it exists yet.
            if (UIManager.GetInstance<MainScreen>() == null)
            {
                UIManager.ShowView<MainScreen>(ViewLayers.Prompt);
            }

            if (UIManager.GetInstance<MainBackground>() == null)
            {
                UIManager.ShowView<MainBackground>(ViewLayers.Back);
            }

            // Removed again by OnShowedView when this screen is the one shown, or by OnDestroy.
            UIManager.OnShowedView += OnShowedView;
        }

        public override void Start()
        {
            base.Start();

            AudioManager.Play(AudioTag.MUSIC_MENU, true);

            // Challenges button disabled if none
            if (ChallengeManager.Instance.CurrentActiveChallenges.Count <= 0)
            {
                this.challengesButton.SetActive(false);
            }
            else
            {
                this.challengesButton.SetActive(true);
            }

            // Add back-button listener
            GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;

            PopulateUI();

            this.SetLevelXp();
            GameManager.Instance.OnSessionStart();
            
            // MaxedUp is checked first, so XpLevels[CurrentLevel] is read only while the player is
            // below the cap; the icon previews whether the reward for the next level includes
            // abilities, and falls back to the blind bag otherwise.
            if (!UserManager.Instance.MaxedUp && (UserManager.Instance.XpLevels[UserManager.Instance.CurrentLevel]).Reward.Abilities.Count > 0)
            {
                abilityIcon.SetActive(true);
                blindBagIcon.SetActive(false);
            }
            else
            {
                abilityIcon.SetActive(false);
                blindBagIcon.SetActive(true);
            }

            // Do we show the age gate?
            if (!UserManager.Instance.AgeGateSawOnBoot)
            {
                // Set before the gate is shown so that later visits to this screen skip it;
                // rewards then wait for OnAgeGateClosed.
                UserManager.Instance.AgeGateSawOnBoot = true;
                ShowAgeGate();
            }
            else
            {
                // Without the gate, rewards start right away, but GivePendingRewards still waits
                // for the ready flag.
                StartCoroutine(this.GivePendingRewards());
            }
        }

        private void OnAndroidBackButtonPressed()
        {
            // No others screens on top
            if (GameManager.Instance.AndroidBackButtonListeners <= 1)
            {
                // Confirming the alert quits the application; declining leaves the screen as it
                // is.
                GenericAlertScreen.onSelection += (sender, hasConfirmed) =>
                {
                    if (hasConfirmed)
                    {
                        // Exit app
                        Application.Quit();
                    }
                };
                GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.EXTERNAL_LINK);
            }
        }

        // Used when returning back to this screen
        public void OnShowedView(IView view, IViewInfo viewInfo) 
        {
            // OnShowedView fires for every view, so other views are ignored and this handler stays
            // subscribed until this screen itself is shown.
            if (view.GetType() != typeof(ChapterSelectionScreen)) {
                return;
            }

            UIManager.OnShowedView -= OnShowedView;

            MainBackground.IsLoading = false;
        }

        public void OnLoaded()
        {
            // Reveals the content wrapper and lets Update animate and GivePendingRewards finish.
            this.loadWrapper.SetActive(true);
            this.isReady = true;
        }

        private void ShowAgeGate()
        {
            // We wait for the agegate to close to show the rewards
            UIManager.OnClosedView += OnAgeGateClosed;

            UIManager.ShowView<AgeGateScreen>(ViewLayers.Prompt);
        }

        private void OnAgeGateClosed(IView screen, IViewInfo viewInfo)
        {
            // Other views closing in the meantime are ignored; the handler unsubscribes itself
            // only for the age gate, so rewards start once.
            if (screen.GetType() == typeof(AgeGateScreen))
            {
                UIManager.OnClosedView -= OnAgeGateClosed;

                StartCoroutine(this.GivePendingRewards());
            }
        }

        private IEnumerator GivePendingRewards()
        {
            // Waits for UserManager to hand out its rewards and then for the background to finish
            // loading, so the follow-up prompts run only after both.
            yield return StartCoroutine(UserManager.Instance.GivePendingRewards());

            while (!this.isReady)
            {
                yield return null;
            }

            this.PendingRewardsProcessed();
        }

        private void PendingRewardsProcessed()
        {
            // Shows at most one prompt: the chapter tutorial before STEP_1, the navigation
            // tutorial at STEP_1_3 if not yet shown, or, once the tutorial is done and the
            // customization tutorial has been shown, the free tryout when UserManager flags it.
            if (FtueManager.Instance.CurrentStep < EFtueStep.STEP_1) {

                StartCoroutine(this.ShowSelectChapterTuto(this.ftueChapterPos, this.ftueChapter));
            } else if (FtueManager.Instance.CurrentStep == EFtueStep.STEP_1_3 && !FtueManager.Instance.IsNavTutoShowed) {
                UIManager.ShowView<FtueNavScreen>(ViewLayers.Prompt);
            } else if (FtueManager.Instance.CurrentStep == EFtueStep.DONE && FtueManager.Instance.IsCustoTutoShowed && UserManager.ShowFreeTryout) {

                // Don't show it twice when returning back to the menu before one battle
                UserManager.ShowFreeTryout = false;

                TryoutViewInfo tryoutViewInfo = new TryoutViewInfo
                {
                    tryout = UserManager.Instance.FreeTryoutUnlockable
                };

                UIManager.ShowView<DailyTryoutScreen>(ViewLayers.Prompt, tryoutViewInfo);
            }
        }

        /// <summary>
        /// Yields for 1000 frames, logging the remaining count on each, before completing.
        /// </summary>
        public override IEnumerator Load()
        {
            int x = 1000;

            while (x > 0)
            {
                x--;
                Debug.Log(x);
                yield return null;
            }
        }

        public override void OnDestroy() {
            // Clears the static instance and unsubscribes from UIManager and the back button; the
            // MainBackground.onLoaded handler is left for the next Awake to clear.
            instance = null;

            UIManager.OnShowedView -= OnShowedView;

            // Remove back-button listener
            GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;

            base.OnDestroy();
        }
        
        private void PopulateUI() {
            var allComplete = true;
            
            if (UserManager.Instance.generatedContentLoaded == false) {
                for (int i=0; i<UserManager.Instance.NumNonProceduralChapters; i++) {
                    Chapter chapter = UserManager.Instance.GetChapterAtIndex(i);

                    if (chapter.Locked == false && chapter.Complete == false) {
                        if (chapter.JustUnlocked) {
                            // The flag is cleared before the newspaper is shown so the escape
                            // announcement appears only once per unlock.
                            chapter.JustUnlocked = false;
                            var villainData = VillainManager.Instance.GetVillainDataFromType(chapter.VillainType);
                            var data = villainData.NewspaperData[NewspaperData.NewspaperItems.Escaped];
                            var nvi = new NewspaperViewInfo(data, AudioTag.MUSIC_NEW_CHAPTER);
                            UIManager.ShowView<NewspaperScreen>(ViewLayers.Prompt, nvi);
                        }
                        allComplete = false;
                        this.CreateChapterButton(chapter);
                    }
                }
            }

            if (allComplete == true) {
                var chapter = UserManager.Instance.GetChapterAtIndex(UserManager.Instance.GeneratedChapter);
                chapter.autoGenerated = true;
                allComplete = false;
                this.CreateChapterButton(chapter);
            }

            // Before STEP_1 the blocker stays up until ShowSelectChapterTuto hides it, once the
            // tutorial screen exists.
            if (FtueManager.Instance.CurrentStep >= EFtueStep.STEP_1) {
                this.ftueBlocker.SetActive(false);
            }
        }

        /// <summary>
        /// Picks the container for the chapter's villain, with any other villain falling back to
        /// the joker container, activates it, and wires its first child as the chapter button.
        /// </summary>
        private void CreateChapterButton(Chapter chapter) {
            GameObject chapterContainer;
            GameObject chapterButtonHolder;

            switch (chapter.VillainType) 
            {
                case EVillain.JOKER:
                    chapterContainer = jokerChapter;
                    break;
                case EVillain.LEX_LUTHOR:
                    chapterContainer = lexChapter;
                    break;
                case EVillain.DARKSEID:
                    chapterContainer = darkseidChapter;
                    break;
                default:
                    chapterContainer = jokerChapter;
                    break;
            }
            
            // The button must be the container's first child; it is parented to that same
            // container and its local scale and position are reset.
            chapterButtonHolder = chapterContainer.transform.GetChild(0).gameObject;
            chapterContainer.SetActive(true);
            
            var button = chapterButtonHolder.GetComponent<UButton>();
            var text = chapterButtonHolder.GetComponentInChildren<TextMeshProUGUI>();

            button.transform.SetParent(chapterContainer.transform);
            button.transform.ResetLocalScale();
            button.transform.ResetLocalPosition();

            // ChapterIcon.Object is cast to Texture, so the icon asset must be a texture for the
            // RawImage.
            chapterButtonHolder.GetComponentInChildren<RawImage>().texture = (Texture)chapter.ChapterIcon.Object;
            // The lambda captures this chapter, so the button opens the chapter it was created
            // for.
            button.onClick.AddListener(() => OpenChapter(chapter));  

            // Show FTUE on the first chapter
            if (FtueManager.Instance.CurrentStep < EFtueStep.STEP_1) {
                // Each call before STEP_1 overwrites these, so the tutorial points at the chapter
                // from the latest call.
                this.ftueChapter = chapter;
                this.ftueChapterPos = chapterContainer.transform.position;
            }
        }

        /// <summary>
        /// Shows the tutorial overlay and waits frame by frame until its Instance exists. It then
        /// drops the blocker and places the overlay's hitbox and hand animation over the chapter
        /// container; clicking the hitbox closes the overlay and opens the chapter.
        /// </summary>
        private IEnumerator ShowSelectChapterTuto(Vector3 pos, Chapter chapter) {

            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);

            while (FtueScreen.Instance == null) {
                yield return null;
            }

            this.ftueBlocker.SetActive(false);

            FtueScreen.Instance.Hitbox.onClick.AddListener(() => OnChapterSelectedFromTuto(chapter));
            
            FtueScreen.Instance.SetPosition(pos);
            FtueScreen.Instance.SetClickSound(AudioTag.SFX_CHAPTER_SELECT);
            FtueScreen.Instance.ShowHandAnim();
        }
        
        private void OnChapterSelectedFromTuto(Chapter chapter) {
            FtueScreen.Instance.Close();
            this.OpenChapter(chapter);
        }
        
        /// <summary>
        /// Restarts each active container's idle animation once per radar sweep, when the radar's z
        /// angle enters that container's window (above 15 and below 350, 250 or 115 degrees). Unity
        /// reports the angle in the range 0 to 360, so once all three have played and the angle
        /// drops below 10, the flags reset for the next sweep.
        /// </summary>
        private void Update()
        {
            if (this.isReady == true) {
                if ((radar.transform.localEulerAngles).z < 350 && (radar.transform.localEulerAngles).z > 15 && this.play1 == false && jokerChapter.activeSelf == true) {
                    this.play1 = true;
                    Animator animator = this.jokerChapter.GetComponent<Animator>();
                    animator.Play("ChapterContainer_Idle", -1, 0);
                }

                if ((radar.transform.localEulerAngles).z < 250 && (radar.transform.localEulerAngles).z > 15 && this.play2 == false && darkseidChapter.activeSelf == true) {
                    this.play2 = true;
                    Animator animator = this.darkseidChapter.GetComponent<Animator>();
                    animator.Play("ChapterContainer_Idle", -1, 0);
                }

                if ((radar.transform.localEulerAngles).z < 115 && (radar.transform.localEulerAngles).z > 15 && this.play3 == false && lexChapter.activeSelf == true) {
                    this.play3 = true;
                    Animator animator = this.lexChapter.GetComponent<Animator>();
                    animator.Play("ChapterContainer_Idle", -1, 0);
                }

                if ((radar.transform.localEulerAngles).z < 10 && this.play1 == true && this.play2 == true && this.play3 == true) {
                    this.play1 = this.play2 = this.play3 = false;
                }
            }
        }
        
        /// <summary>
        /// Sends the analytics event, stores the chapter in both GameManager and UserManager,
        /// closes the menu overlay and background, and transitions to mission selection with the
        /// chapter wrapped in a MissionSelectionInfo.
        /// </summary>
        public void OpenChapter(Chapter chapter)
        {
            SendSwrveEventChapter(chapter);

            GameManager.Instance.CurrentChapter = chapter;
            UserManager.Instance.CurrentChapter = chapter;
            
            MissionSelectionInfo missionInfo = new MissionSelectionInfo(chapter);

            UIManager.CloseAllViewOfType<MainScreen>();
            UIManager.CloseAllViewOfType<MainBackground>();
            LoadingScreen.TransitionTo(typeof(MissionSelectionScreen), ViewLayers.Main, missionInfo, false);
        }
        
        private void SendSwrveEventChapter(Chapter chapter)
        {
            // A null chapter sends no event; otherwise the payload is the villain enum name in
            // lower case.
            if (chapter == null) {
                return;
            }

            Dictionary<string, string> payload = new Dictionary<string, string>();
            
            payload["villain_name"] = chapter.VillainType.ToString().ToLower();
            
            Swrve.Instance.SendEvent("mission.villain", payload);
        }

        /// <summary>
        /// Fills the XP bar. Below the cap, the bar shows progress between the XP required for the
        /// current level and for the next, and the token and current-XP label slide along the bar
        /// by the filled width. Example: thresholds 100 and 300 with 250 XP give a fill of 150/200
        /// = 0.75; on a 400-wide bar both move 300 right of their start, and the collect-more text
        /// shows 50.
        /// </summary>
        private void SetLevelXp()
        {
            if (UserManager.Instance.MaxedUp == false)
            {
                int currentLevel = UserManager.Instance.CurrentLevel;
                int currentXP = UserManager.Instance.Xp;

                this.levelTxt.text = currentLevel.ToString();
                this.textCurrentXP.text = currentXP.ToString();
                this.textNextLevelXP.text = UserManager.Instance.XpLevels[currentLevel].XpRequired.ToString();

                // The previous entry is taken as the current level's threshold, so CurrentLevel
                // must be at least 1.
                int currentLevelXP = UserManager.Instance.XpLevels[currentLevel - 1].XpRequired;
                int nextLevelXP = UserManager.Instance.XpLevels[currentLevel].XpRequired;
                this.levelBarFill.fillAmount = (float)(currentXP - currentLevelXP) / (float)(nextLevelXP - currentLevelXP);

                float origin = this.levelBarFill.rectTransform.rect.width * this.levelBarFill.fillAmount;
                Vector3 newTokenPos = this.levelToken.localPosition;
                newTokenPos.x = this.tokenStartingPos.localPosition.x + origin;
                this.levelToken.localPosition = newTokenPos;

                Vector3 newTextPos = this.textCurrentXP.rectTransform.localPosition;
                newTextPos.x = this.textCurrentStartingPos.localPosition.x + origin;
                this.textCurrentXP.rectTransform.localPosition = newTextPos;

                string descriptionText = (string)this.collectMoreTextID;
                descriptionText = descriptionText.Replace(AMOUNT_REPLACE_TEXT, (UserManager.Instance.XpLevels[currentLevel].XpRequired - currentXP).ToString());
                this.textCollectMore.text = descriptionText;
            }
            else
            {
                // At the cap the bar is full, there is no next-level target and the collect-more
                // text is blank.
                int currentLevel = UserManager.Instance.CurrentLevel;
                int currentXP = UserManager.Instance.Xp;

                this.levelTxt.text = currentLevel.ToString();
                this.textCurrentXP.text = currentXP.ToString();
                this.textNextLevelXP.text = string.Empty;

                this.levelBarFill.fillAmount = 1f;

                float origin = this.levelBarFill.rectTransform.rect.width * this.levelBarFill.fillAmount;
                Vector3 newTokenPos = this.levelToken.localPosition;
                newTokenPos.x = this.tokenStartingPos.localPosition.x + origin;
                this.levelToken.localPosition = newTokenPos;

                Vector3 newTextPos = this.textCurrentXP.rectTransform.localPosition;
                newTextPos.x = this.textCurrentStartingPos.localPosition.x + origin;
                this.textCurrentXP.rectTransform.localPosition = newTextPos;

                this.textCollectMore.text = string.Empty;
            }
        }

        /// <summary>
        /// Opens hero customization on the prompt layer without closing this screen or passing view
        /// info.
        /// </summary>
        public void OpenHeroesSection()
        {
            LoadingScreen.TransitionTo(typeof(HeroCustomizationScreen), ViewLayers.Prompt, null, false);
        }
    }
}
