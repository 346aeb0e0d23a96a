/*
 * Runs the screen shown after a mission ends: Init reads the MissionResultInfo, plays result
 * music, sends analytics events, fills the win or lose panels, works out the XP gained, moves
 * generated-chapter progress forward and saves the profile before any animation plays. The
 * AddBonus coroutine then reveals the results in a fixed order by waiting on animator states. It
 * counts tokens with AddMissionTokensAnim, then fills the level bar in rounds through SetUpLevel,
 * LevelAnimation and WaitForReward. On a won mission with a reward, AddBonus starts only after the
 * reward manager reports the reward given. SkipAnimation stops the coroutines and jumps to the
 * final values, with InstantLevelUp crediting whatever XP the rounds had not yet given. The button
 * callbacks stop the game and load another screen.
 */
using Framework;
using Framework.Audio;
using Framework.Localization;
using Framework.UI;
using GridBasedRunner;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class MissionResultScreen : View
    {
        /// <summary>
        /// MAX_TIME is the token count duration when the running total is above 10. waitTokenAdd is
        /// a single wait of that length, reused after each token step in AddBonus.
        /// </summary>
        private const float MAX_TIME = 0.5f;WaitForSeconds waitTokenAdd = new WaitForSeconds(MAX_TIME);
        /// <summary>
        /// Duration of one XP fill round when that round gives more than 30 XP; smaller rounds take
        /// 0.75 seconds.
        /// </summary>
        private const float MAX_XP_TIME = 1.5f;

        [SerializeField]
        private Animator missionObjectiveWinAnimator = null;
        [SerializeField]
        private Animator missionObjectiveLoseanimator = null;
        [SerializeField]
        private Color winningBarColor = default(Color);
        [SerializeField]
        private GameObject buttonsPanel = null;
        [SerializeField]
        private GameObject oneItemContainer = null;
        [SerializeField]
        private GameObject playButton = null;
        [SerializeField]
        private GameObject retryButtons = null;
        [SerializeField]
        private GameObject twoItemContainer = null;
        [SerializeField]
        private Image levelBarFill = null;
        [SerializeField]
        private ProgressBarFilling progressBarFiller = null;
        [SerializeField]
        private RawImage loseMissionIcon = null;
        [SerializeField]
        private RawImage oneItemIcon = null;
        [SerializeField] 
        private RawImage twoItemFxImage = null;
        [SerializeField]
        private RawImage twoItemIcon = null;
        [SerializeField]
        private RawImage twoItemSilhouette = null;
        [SerializeField]
        private RawImage winOneItemIcon = null;
        [SerializeField]
        private RectTransform currentTextStartingPos = null;
        [SerializeField]
        private RectTransform levelToken = null;
        [SerializeField]
        private RectTransform losePanel = null;
        [SerializeField]
        private RectTransform tokenStartingPos = null;
        [SerializeField]
        private RectTransform winPanel = null;
        [SerializeField]
        private TextMeshProUGUI collectedTokensTxt = null;
        [SerializeField]
        private TextMeshProUGUI currentLevelText = null;
        [SerializeField]
        private TextMeshProUGUI firstTryBonusTxt = null;
        [SerializeField]
        private TextMeshProUGUI missionCompleteText = null;
        [SerializeField]
        private TextMeshProUGUI missionCompletedTxt = null;
        [SerializeField]
        private TextMeshProUGUI numberTokensTxt = null;
        [SerializeField]
        private TextMeshProUGUI failedObjectiveText = null;
        [SerializeField]
        private TextMeshProUGUI progressBarText = null;
        [SerializeField]
        private TextMeshProUGUI textCurrentXP = null;
        [SerializeField]
        private TextMeshProUGUI textNextLevelXP = null;
        [SerializeField]
        private TextMeshProUGUI winObjectiveCount = null;
        [SerializeField]
        private TextMeshProUGUI loseObjectiveCount = null;
        [SerializeField]
        private TextID missionCompletedTextID = null;
        [SerializeField]
        private TextID missionFailedTextID = null;
        [SerializeField]
        private GameObject missionObjectiveProgressBar = null;
        [SerializeField]
        private UButton skipButton = null;

        /// <summary>
        /// Elapsed time of the current token count, clamped to that count's duration.
        /// </summary>
        private float currentAddTime = 0;
        /// <summary>
        /// Token value shown on screen, kept as a float so the count can interpolate between
        /// frames.
        /// </summary>
        private float nbTokensMission = 0;
        /// <summary>
        /// Running target summed over every AddMissionTokensAnim call, so each new count continues
        /// from the value already shown.
        /// </summary>
        private float totalTokenToAdd = 0;

        private int collectedTokens = 0;
        private int currentLevel = 0;
        private int firstTryBonus = 0;
        /// <summary>
        /// The win bonus and first-try bonus stay 0 on a lost mission, because only
        /// InitDetailsPanel sets them and only when the mission is completed.
        /// </summary>
        private int missionBonusToken = 0;
        /// <summary>
        /// newCurrentXP is the XP before the mission plus winningXp; xpGiven sums the XP credited
        /// by finished LevelAnimation rounds, so winningXp minus xpGiven is what is still owed.
        /// </summary>
        private int newCurrentXP = 0;
        private int startingXP = 0;
        private int xpLeftToGive = 0;
        private int xpGiven = 0;
        private int xpToReach = 0;
        private int winningXp = 0;

        private bool canStillLevel = false;
        private bool willLevelUp = false;
        /// <summary>
        /// Set by OnRewardReceived and polled by WaitForReward; cleared at the start of each XP
        /// round.
        /// </summary>
        bool hasReceivedReward = false;

        /// <summary>
        /// Handles kept so that SkipAnimation can stop whichever animation is running.
        /// </summary>
        private Coroutine AddBonusCoroutine = null;
        private Coroutine LevelAnimationCoroutine = null;
        private Coroutine addTokensCoroutine = null;

        private Mission mission = null;

        /// <summary>
        /// Share of the objective reached, set in SetCompletedFailedPanel and used by the bar
        /// animation and by SkipAnimation.
        /// </summary>
        private float barPercentageToReach = 0;

        #region BASE FUNCTIONS

        /// <summary>
        /// The order of the calls below matters: InitDetailsPanel sets the bonuses before
        /// InitLevelSection adds them into winningXp, and SaveProfile needs the newCurrentXP that
        /// InitLevelSection computes.
        /// </summary>
        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            Framework.Universe.Instance.InstanciateDataManager();
            

            buttonsPanel.SetActive(false);
            // The cast gives null for any other info type, and the next line would then throw.
            MissionResultInfo info = viewInfo as MissionResultInfo;

            mission = info.Mission;
            
            //If the completed mission is a boss mission, we don't have progressbar
            if(mission.Mission_Type != Mission.MissionType.Boss)
            {
                //Play Start Music
                if (mission.IsCompleted)
                {
                    AudioManager.Play(AudioTag.MUSIC_RESULT_WIN, true);
                }
                else
                {
                    AudioManager.Play(AudioTag.MUSIC_RESULT_LOSE, true);
                }
            }
            else
            {
                // A boss mission plays no result music here, and its objective bar is hidden by
                // alpha only, so it keeps its place in the layout.
                missionObjectiveProgressBar.GetComponent<CanvasGroup>().alpha = 0f;
            }

            SendSwrveEventMissionEnd(info.Mission);
            SendSwrveUserProperties();

            SetCompletedFailedPanel(info.Mission);

            InitDetailsPanel(info.Mission);

            InitLevelSection(info.Mission);

            if(info.Mission.IsCompleted)
            {
                playButton.SetActive(true);
                retryButtons.SetActive(false);
                //Play Success Sound
                AudioManager.Play(AudioTag.SFX_RESULT_SUCCESS);
            }
            else
            {
                retryButtons.SetActive(true);
                playButton.SetActive(false);
                //Play Fail Sound
                AudioManager.Play(AudioTag.SFX_RESULT_FAIL);
            }

            // CompleteChapter is called for every result, but its return value is used only for
            // generated chapters.
            bool hasCompletedChapter = GameManager.Instance.CurrentChapter.CompleteChapter();
            // A lost mission of a generated chapter moves nothing: it is the one played again.
            if (GameManager.Instance.CurrentChapter.autoGenerated && info.Mission.IsCompleted)
            {
                // Example: winning mission 2 of generated chapter 3 saves (3, 3); if that win
                // completed the chapter, it saves (4, 0).
                if (hasCompletedChapter)
                {
                    UserManager.Instance.SaveGeneratedProgress(UserManager.Instance.GeneratedChapter + 1, 0);
                }
                else
                {
                    UserManager.Instance.SaveGeneratedProgress(UserManager.Instance.GeneratedChapter, UserManager.Instance.GeneratedMission + 1);
                }
            }

            // Progress is saved before the reveal animation starts, so leaving or skipping the
            // screen loses nothing.
            SaveProfile();

            //If the level is won, and a reward available
            if (mission.IsCompleted && mission.Reward != null)
            {
                // The handler is subscribed before GiveMissionReward is called, so an event raised
                // during that call is not missed.
                RewardManager.Instance.OnRewardGiven += new GenericEventHandler(OnRewardGiven);
                RewardManager.Instance.GiveMissionReward(mission.Reward);
            }
            else
            {
                //Start the visual win calculation and animation
                AddBonusCoroutine = StartCoroutine(AddBonus());
            }
        }

        

        /// <summary>
        /// Unsubscribes itself so that a later reward event cannot start AddBonus a second time;
        /// delegates with the same target and method compare equal, so the new instance removes the
        /// old one.
        /// </summary>
        private void OnRewardGiven()
        {
            RewardManager.Instance.OnRewardGiven -= new GenericEventHandler(OnRewardGiven);

            //Start the visual win calculation and animation
            AddBonusCoroutine = StartCoroutine(AddBonus());
        }

        /// <summary>
        /// PreSaveXp stores the full new XP at once. Pending rewards are the mission reward on a
        /// win, plus the XpLevels entry at CurrentLevel (the next level, as in SetFillBar) when
        /// newCurrentXP reaches it.
        /// </summary>
        private void SaveProfile()
        {
            UserManager.Instance.PreSaveXp(newCurrentXP);

            if (mission.IsCompleted)
            {
                UserManager.Instance.AddPendingReward(mission.Reward);//Add the victory reward
            }

            if (!UserManager.Instance.MaxedUp && UserManager.Instance.WillLevelUp(newCurrentXP))
            {
                UserManager.Instance.AddPendingReward(UserManager.Instance.XpLevels[UserManager.Instance.CurrentLevel].Reward);//Add the level reward(s)
            }
            if (mission.IsCompleted)
            {
                FtueManager.Instance.StepCompleted();
            }

            UserManager.Instance.SaveProfile(true);
        }

        /// <summary>
        /// Stops sound effects that the coroutines may still be looping and resets the mission
        /// before the base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            AudioManager.StopAllSFX();
            mission.ResetMission();
            base.OnDestroy();
        }
        #endregion

        #region Swrve

        /// <summary>
        /// Sends three events: a win or fail event, an end event that adds the win flag, and a
        /// stats event about the team and the powers used.
        /// </summary>
        private void SendSwrveEventMissionEnd(Mission mission)
        {
            Dictionary<string, string> eventInfo = new Dictionary<string, string>();

            eventInfo["mission_id"] = mission.Id.ToString();
            eventInfo["mission_name"] = mission.Name;

            // The winning attempt is not counted as a failure. Example: a win on the third attempt
            // reports 2, and a loss after three attempts reports 3.
            int failCount = mission.IsCompleted ? mission.Attemps - 1 : mission.Attemps;
            eventInfo["fail_count"] = failCount.ToString();

            // The event names take the form "mission.<villain type in lowercase>.win", ".fail" or
            // ".end".
            string chapterName = mission.Chapter.VillainType.ToString().ToLower();

            string eventName =  mission.IsCompleted ? ".win" : ".fail";
            
            Swrve.Instance.SendEvent("mission." + chapterName + eventName, eventInfo);

            // The same dictionary is reused, so the end event carries the mission fields plus the
            // win flag; it is cleared before the stats event.
            eventInfo["win"] = mission.IsCompleted.ToString();
            Swrve.Instance.SendEvent("mission." + chapterName + ".end", eventInfo);

            eventInfo.Clear();

            // An empty team slot tests false, and its member is sent as an empty name.
            string heroName = GameManager.Instance.Team[0] ? GameManager.Instance.Team[0].heroName : string.Empty;
            eventInfo["team_member_1"] = heroName;
            heroName = GameManager.Instance.Team[1] ? GameManager.Instance.Team[1].heroName : string.Empty;
            eventInfo["team_member_2"] = heroName;
            heroName = GameManager.Instance.Team[2] ? GameManager.Instance.Team[2].heroName : string.Empty;
            eventInfo["team_member_3"] = heroName;

            eventInfo["revives_used"] = GameManager.Instance.ReviveUseCount.ToString();
            eventInfo["hero_powers_used"] = GameManager.Instance.PowerUseCount.ToString(); 
            eventInfo["hero_abilities_used"] = GameManager.Instance.AbilityUseCount.ToString();

            Swrve.Instance.SendEvent("mission.end_stats", eventInfo);
        }

        /// <summary>
        /// Pushes the totals of completed chapters and missions as user properties.
        /// </summary>
        private void SendSwrveUserProperties()
        {
            Dictionary<string, string> eventInfo = new Dictionary<string, string>();
            
            eventInfo["chapters_completed"] = UserManager.Instance.GetChapterCompleted().ToString();
            eventInfo["missions_completed"] = UserManager.Instance.GetTotalMissionCompleted().ToString();

            Swrve.Instance.UpdateUserProperties(eventInfo);
        }
        #endregion

        #region Details

        /// <summary>
        /// Set the panel depending on the mission result
        /// </summary>
        /// <param name="mission"></param>
        private void SetCompletedFailedPanel(Mission mission)
        {
            missionCompleteText.text = mission.IsCompleted ? missionCompletedTextID : missionFailedTextID;
            winPanel.gameObject.SetActive(mission.IsCompleted);
            losePanel.gameObject.SetActive(!mission.IsCompleted);

            // Objective figures are only filled when a progress bar filler is assigned; otherwise
            // barPercentageToReach stays 0.
            if (progressBarFiller != null)
            {
                float barPercentageToReach = 0;
                //Progression Bar We collect
                winOneItemIcon.texture = mission.MissionIcon;
                if (mission.Mission_Type == Mission.MissionType.Travel)
                {
                    // Distances are truncated to whole numbers for display only; the bar
                    // percentage below uses the raw values.
                    loseObjectiveCount.text = ((int) mission.DistanceToTravel).ToString();
                    winObjectiveCount.text = ((int) mission.DistanceToTravel).ToString();
                    progressBarText.text = ((int) mission.DistanceTraveled).ToString() + " / " +
                                           ((int) mission.DistanceToTravel).ToString();
                    barPercentageToReach = mission.DistanceTraveled / mission.DistanceToTravel;
                }
                else
                {
                    loseObjectiveCount.text = mission.AmounToCollect.ToString();
                    winObjectiveCount.text = mission.AmounToCollect.ToString();
                    progressBarText.text = mission.AmountCollected.ToString() + " / " +
                                           mission.AmounToCollect.ToString();
                    // The small float keeps the division in floating point and avoids dividing by
                    // zero when the target is 0. Example: 3 of 4 collected gives about 0.75.
                    barPercentageToReach = mission.AmountCollected / (mission.AmounToCollect + 0.00001f);
                }

                this.barPercentageToReach = barPercentageToReach;
            }

            //If the level is lost
            if (!mission.IsCompleted)
            {
                // On a loss, Collect missions show a single icon; every other type shows an icon
                // over a silhouette, with the FX image hidden for Reach missions.
                oneItemContainer.SetActive(mission.Mission_Type == Mission.MissionType.Collect);
                twoItemContainer.SetActive(mission.Mission_Type != Mission.MissionType.Collect);

                if (mission.Mission_Type == Mission.MissionType.Collect)
                {
                    oneItemIcon.texture = mission.MissionIcon;
                }
                else
                {
                    twoItemSilhouette.texture = mission.SilhouetteIcon;
                    twoItemIcon.texture = mission.MissionIcon;
                    twoItemFxImage.gameObject.SetActive(mission.Mission_Type != Mission.MissionType.Reach);
                }
            }
        }
        
        /// <summary>
        /// Init the details section
        /// </summary>
        /// <param name="mission"></param>
        private void InitDetailsPanel(Mission mission)
        {
            // Bonuses are given only on a win, and the first-try bonus only when Attemps is
            // exactly 1; a loss shows the mission description instead.
            if (mission.IsCompleted)
            {
                missionBonusToken = mission.MissionBonusTokens;
                if (mission.Attemps == 1)
                {
                    firstTryBonus = mission.FirstTryBonusTokens;
                }
            }
            else
            {
                failedObjectiveText.text = mission.Description;
            }

            // The counters start at zero and the labels are blank, so AddBonus can reveal each
            // line in turn.
            collectedTokens = mission.Tokens;
            nbTokensMission = 0;
            totalTokenToAdd = 0;
            numberTokensTxt.text = "0";

            missionCompletedTxt.text = string.Empty;
            collectedTokensTxt.text = string.Empty;
            firstTryBonusTxt.text = string.Empty;
        }

        /// <summary>
        /// Init the level section
        /// </summary>
        /// <param name="mission"></param>
        private void InitLevelSection(Mission mission)
        {
            // Takes a snapshot of XP and level before anything is awarded.
            startingXP = UserManager.Instance.Xp;
            currentLevel = UserManager.Instance.CurrentLevel;

            currentLevelText.text = currentLevel.ToString();
            textCurrentXP.text = UserManager.Instance.Xp.ToString();
            // When maxed up there is no next entry, so the requirement of the current level is
            // shown.
            textNextLevelXP.text = !UserManager.Instance.MaxedUp ? UserManager.Instance.XpLevels[currentLevel].XpRequired.ToString() : UserManager.Instance.XpLevels[currentLevel - 1].XpRequired.ToString();

            SetFillBar(UserManager.Instance.Xp, currentLevel);

            // Tokens count one for one as XP. Example: 40 collected plus 10 bonus plus 5 first-try
            // gives 55.
            winningXp = mission.Tokens + missionBonusToken + firstTryBonus;
            newCurrentXP = startingXP + winningXp;
        }

        /// <summary>
        /// Fill is (xp minus the requirement at index level-1) over (the requirement at index level
        /// minus that base). Example: base 100, next 200, xp 150 gives 0.5, and the token marker
        /// and XP label move half the bar width from their start anchors. The level must be at
        /// least 1.
        /// </summary>
        private void SetFillBar(float levelXp, int level)
        {
            int baseXp = UserManager.Instance.XpLevels[level - 1].XpRequired;
            int nextLvlXp = !UserManager.Instance.MaxedUp ? UserManager.Instance.XpLevels[level].XpRequired : UserManager.Instance.XpLevels[level - 1].XpRequired;

            levelBarFill.fillAmount = (1.0f * levelXp - baseXp) / (1.0f * nextLvlXp - baseXp);
            float barMaxWidth = levelBarFill.rectTransform.rect.width;
            float barWidth = barMaxWidth * levelBarFill.fillAmount;

            Vector3 tokenLocalPos = levelToken.localPosition;
            tokenLocalPos.x = tokenStartingPos.localPosition.x + barWidth;
            levelToken.localPosition = tokenLocalPos;


            // The label position is computed here but applied only at the end, after the texts are
            // updated.
            Vector3 currentXpLocalPos = textCurrentXP.rectTransform.localPosition;
            currentXpLocalPos.x = currentTextStartingPos.localPosition.x + barWidth;

            currentLevelText.text = level.ToString();
            textCurrentXP.text = levelXp.ToString();
            textNextLevelXP.text = !UserManager.Instance.MaxedUp ? UserManager.Instance.XpLevels[level].XpRequired.ToString() : UserManager.Instance.XpLevels[level - 1].XpRequired.ToString();

            textCurrentXP.rectTransform.localPosition = currentXpLocalPos;
        }
        
        #endregion
        #region Token Calculation

        /// <summary>
        /// A zero amount is ignored. A running count is stopped, and the new one starts from the
        /// value shown because totalTokenToAdd accumulates. Example: 10 shown, then 5 added, counts
        /// from 10 to 15.
        /// </summary>
        private void AddMissionTokens(int tokensToAdd)
        {
            if (tokensToAdd > 0)
            {
                if (addTokensCoroutine != null)
                {
                    StopCoroutine(addTokensCoroutine);
                }
                addTokensCoroutine = StartCoroutine(AddMissionTokensAnim(tokensToAdd));
            }
        }
        
        /// <summary>
        /// Each step fires an IntroNN trigger and waits until the animator reaches the matching
        /// IdleNN state before showing its value. Token counts run alongside, with waitTokenAdd
        /// spacing the steps.
        /// </summary>
        private IEnumerator AddBonus()
        {
            // Waits for the intro animation to settle before anything is revealed.
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle01"))
            {
                yield return null;
            }

            #region Bar
            // The objective bar is filled from 0 to the mission's progress over one second.
            float barTimer = 0;
            float barMaxTimer = 1f;
            float percent = 0;
            // Because the timer is clamped, the last frame sets the bar exactly to
            // barPercentageToReach.
            while (barTimer < barMaxTimer)
            {
                barTimer += Time.deltaTime;
                percent = Mathf.Clamp(barTimer / barMaxTimer, 0, 1) * barPercentageToReach;
                progressBarFiller.percent = percent;
                yield return null;
            }
            #endregion

            #region Mission.cs Information

            #region Objective
            if (mission.IsCompleted)
            {
                // Inside the completed branch the condition always picks winningBarColor.
                progressBarFiller.FillerImage.color = mission.IsCompleted ? winningBarColor : Color.white;
                missionObjectiveWinAnimator.SetTrigger("Show");
                while (!missionObjectiveWinAnimator.GetCurrentAnimatorStateInfo(0).IsName("TopPanel_Complete_Idle"))
                {
                    yield return null;
                }
            }
            else
            {
                missionObjectiveLoseanimator.SetTrigger("Show");
                while (!missionObjectiveLoseanimator.GetCurrentAnimatorStateInfo(0).IsName("TopPanel_Lose_Idle"))
                {
                    yield return null;
                }
            }
            #endregion

            #region Bonus Token
            // Bonus step: shows and counts the win bonus, which is 0 on a loss.
            AudioManager.Play(AudioTag.SFX_RESULT_IXSARIA_TOKEN);
            animator.SetTrigger("Intro02");
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle02"))
            {
                yield return null;
            }

            AudioManager.Play(AudioTag.SFX_RESULT_OBJECTIVE);
            animator.SetTrigger("Intro03");
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle03"))
            {
                yield return null;
            }
            missionCompletedTxt.text = "+ " + missionBonusToken.ToString(); 
            AddMissionTokens(missionBonusToken);

            yield return waitTokenAdd;
            #endregion

            #region CollectedToken
            // Collected step: counts the tokens picked up during the mission.
            AudioManager.Play(AudioTag.SFX_RESULT_OBJECTIVE);
            animator.SetTrigger("Intro04");
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle04"))
            {
                yield return null;
            }
            collectedTokensTxt.text = "+ " + collectedTokens.ToString();
            AddMissionTokens(collectedTokens);
            yield return waitTokenAdd;
            #endregion

            #region FirstTry
            // The first-try sound is chosen by whether a first-try bonus was earned; the line is
            // shown even when it is 0.
            if (firstTryBonus > 0)
            {
                AudioManager.Play(AudioTag.SFX_RESULT_FIRST_TRY_SUCCESS);
            }
            else
            {
                AudioManager.Play(AudioTag.SFX_RESULT_FIRST_TRY_FAIL);
            }
            animator.SetTrigger("Intro05");
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle05"))
            {
                yield return null;
            }
            firstTryBonusTxt.text = "+ " + firstTryBonus.ToString();
            AddMissionTokens(firstTryBonus);
            yield return waitTokenAdd;
            #endregion
            #endregion

            // The XP bar phase starts only once the bar intro animation is idle.
            animator.SetTrigger("Intro_BAR");
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_BAR"))
            {
                yield return null;
            }

            AudioManager.Play(AudioTag.SFX_RESULT_XP);
         
            // Each round fills to the next level threshold when the remaining XP crosses it, then
            // waits for the level reward before the next round reads XP and level again. Example:
            // 150 XP, threshold 200, 80 to give: round one gives 50, round two gives 30. The loop
            // condition uses the xpLeftToGive set before the round, so it ends after a round that
            // began with nothing left.
            do
            {
                hasReceivedReward = false;
                SetUpLevel();
                yield return LevelAnimationCoroutine = StartCoroutine(LevelAnimation());
                if(willLevelUp)
                    yield return StartCoroutine(WaitForReward());
            }
            while (xpLeftToGive > 0);

            AudioManager.Stop(AudioTag.SFX_RESULT_XP);
            AudioManager.Play(AudioTag.SFX_RESULT_TOKEN_STOP);
            animator.SetTrigger("End_BAR");
            
        }

        /// <summary>
        /// Subscribes on each call. Waits until the reward loop reports complete and no prompt is
        /// on screen, then pauses one second before the next round.
        /// </summary>
        private IEnumerator WaitForReward()
        {
            RewardManager.Instance.OnRewardLoopComplete += OnRewardReceived;
            while (!hasReceivedReward || UIManager.PromptOnScreen)
            {
                yield return null;
            }

            hasReceivedReward = false;
            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Unsubscribes itself so that each WaitForReward call receives one notification.
        /// </summary>
        private void OnRewardReceived()
        {
            RewardManager.Instance.OnRewardLoopComplete -= OnRewardReceived;
            hasReceivedReward = true;
        }

        /// <summary>
        /// Interpolates linearly from the shown value to the accumulated target. The duration
        /// depends on the total, not on this batch. Example: total 12 from 0 counts up over 0.5
        /// seconds; a total of 8 takes 0.25 seconds.
        /// </summary>
        IEnumerator AddMissionTokensAnim(float tokensToAdd)
        {


            AudioManager.Play(AudioTag.SFX_RESULT_TOKEN_LOOP);

            totalTokenToAdd += tokensToAdd;
            currentAddTime = 0f;
            float tokenAtStart = nbTokensMission;
            float toAddTokens = totalTokenToAdd - tokenAtStart;

            float maxTime = totalTokenToAdd > 10f ? MAX_TIME : 0.25f;
            while (nbTokensMission < totalTokenToAdd)
            {
                currentAddTime = Mathf.Clamp(currentAddTime + Time.deltaTime, 0, maxTime);
                // The clamp keeps the value within the start and the target, so the loop ends on
                // the frame the full time has passed.
                nbTokensMission = Mathf.Clamp(tokenAtStart + toAddTokens * currentAddTime / maxTime, tokenAtStart, totalTokenToAdd);
                numberTokensTxt.text = ((int)nbTokensMission).ToString();
                yield return null;
            }

            AudioManager.Stop(AudioTag.SFX_RESULT_TOKEN_LOOP);
        }

        /// <summary>
        /// Puts every label and the bar in its final state, hides the skip button, stops the
        /// running coroutines with their loop sounds and credits the remaining XP.
        /// </summary>
        public void SkipAnimation()
        {
            AudioManager.StopAllSFX();
            animator.Play("SkipState");
            missionCompletedTxt.text = "+ " + missionBonusToken.ToString();
            collectedTokensTxt.text = "+ " + collectedTokens.ToString();
            firstTryBonusTxt.text = "+ " + firstTryBonus.ToString();
            progressBarFiller.percent = barPercentageToReach;
            progressBarFiller.FillerImage.color = mission.IsCompleted ? winningBarColor : Color.white;
            numberTokensTxt.text = (missionBonusToken + collectedTokens + firstTryBonus).ToString();
            skipButton.gameObject.SetActive(false);

            if (AddBonusCoroutine != null)
            {
                StopCoroutine(AddBonusCoroutine);
            }
            if (addTokensCoroutine != null)
            {
                AudioManager.Stop(AudioTag.SFX_RESULT_TOKEN_LOOP);
                StopCoroutine(addTokensCoroutine);
            }
            if (LevelAnimationCoroutine != null)
            {
                AudioManager.Stop(AudioTag.SFX_RESULT_XP);
                StopCoroutine(LevelAnimationCoroutine);
            }
            InstantLevelUp();
        }

        /// <summary>
        /// Credits only winningXp minus xpGiven, so XP from finished rounds is not given twice. The
        /// level is read before crediting and advances at most one step when newCurrentXP reaches
        /// the next requirement.
        /// </summary>
        private void InstantLevelUp()
        {
            float nbXp = newCurrentXP;
            int level = UserManager.Instance.CurrentLevel;
            bool levelUp = false;

            UserManager.Instance.GetXp(winningXp - xpGiven);

            if (level < UserManager.Instance.XpLevels.Count)
            {
                // Guards the index: at the last level there is no next requirement to compare.
                if (nbXp >= UserManager.Instance.XpLevels[level].XpRequired)
                {
                    levelUp = true;
                    level++;
                }
            }

            if (levelUp)
            {
                levelUp = false;
                currentLevelText.text = level.ToString();
                textNextLevelXP.text = !UserManager.Instance.MaxedUp ? UserManager.Instance.XpLevels[level].XpRequired.ToString() : UserManager.Instance.XpLevels[level - 1].XpRequired.ToString();
            }

            textCurrentXP.text = nbXp.ToString();
            SetFillBar(nbXp, level);
        }

        /// <summary>
        /// Example: with XP 150, 80 left and a next requirement of 200, a level-up is expected, so
        /// xpToReach is 200; without a level-up it would be 230.
        /// </summary>
        private void SetUpLevel()
        {
            startingXP = UserManager.Instance.Xp;

            xpLeftToGive = winningXp - xpGiven;
            int level = UserManager.Instance.CurrentLevel;

            int nextLvlXp = !UserManager.Instance.MaxedUp ? UserManager.Instance.XpLevels[level].XpRequired : UserManager.Instance.XpLevels[level - 1].XpRequired;

            if (UserManager.Instance.WillLevelUp(UserManager.Instance.Xp + xpLeftToGive))
            {
                xpToReach = nextLvlXp;
                willLevelUp = true;
            }
            else
            {
                xpToReach = UserManager.Instance.Xp + xpLeftToGive;
                willLevelUp = false;
            }
        }

        /// <summary>
        /// The local currentAddTime shadows the field. The XP is credited only after the fill ends,
        /// so a round stopped by SkipAnimation credits nothing, and InstantLevelUp gives that share
        /// instead.
        /// </summary>
        private IEnumerator LevelAnimation()
        {
            int xpToGiveThisRound = xpToReach - startingXP;
            float nbXp = startingXP;

            float currentAddTime = 0;
            float maxTime = xpToGiveThisRound > 30 ? MAX_XP_TIME : 0.75f;
            while (currentAddTime < maxTime)
            {
                currentAddTime = Mathf.Clamp(currentAddTime + Time.deltaTime, 0f, maxTime);
                // The value is truncated to whole XP, and the clamp stops it from passing
                // xpToReach.
                nbXp = (int)Mathf.Clamp(startingXP + xpToGiveThisRound * currentAddTime / maxTime, startingXP, xpToReach);
                SetFillBar((int)nbXp, UserManager.Instance.CurrentLevel);
                yield return null;
            }

            UserManager.Instance.GetXp(xpToGiveThisRound);

            xpGiven += xpToGiveThisRound;
        }
        #endregion
        #region Buttons Callback
        /// <summary>
        /// Goes to chapter selection when the chapter is complete or the tutorial is at STEP_1_3;
        /// otherwise it goes to mission selection for the current chapter.
        /// </summary>
        public void PlayPressed()
        {
            GameManager.Instance.StopGame();
           
            if (GameManager.Instance.CurrentChapter.Complete || FtueManager.Instance.CurrentStep == EFtueStep.STEP_1_3 )
            {
                LoadingScreen.TransitionTo("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main);
	        }
	        else
	        {
                MissionSelectionInfo missionInfo = new MissionSelectionInfo(GameManager.Instance.CurrentChapter);
                LoadingScreen.TransitionTo("EmptyScene", typeof(MissionSelectionScreen), ViewLayers.Main, missionInfo);
	        }
        }
        /// <summary>
        /// Retry and ChangeTeam both stop the game and return to team selection.
        /// </summary>
        public void RetryPressed()
        {
            GameManager.Instance.StopGame();
            LoadingScreen.TransitionTo("EmptyScene", typeof(TeamSelectionScreen), ViewLayers.Main);
        }
        /// <summary>
        /// Stops the game and returns to chapter selection.
        /// </summary>
        public void QuitGame()
        {
            GameManager.Instance.StopGame();
            LoadingScreen.TransitionTo("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main);
        }
        public void ChangeTeam()
        {
            GameManager.Instance.StopGame();
            LoadingScreen.TransitionTo("EmptyScene", typeof(TeamSelectionScreen), ViewLayers.Main);
        }
        #endregion
    }
}
