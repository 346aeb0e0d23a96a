/*
 * Runs the in-game heads-up display for a mission. Start subscribes to mission, GameManager, hero,
 * timer and league fury events, and OnDestroy detaches them; in between, the handlers update
 * counters, meters, hero buttons and the power bar. Pause, revive, mission-over and challenge
 * recap screens open through UIManager.ShowView, after a one-shot OnViewLoaded subscription that
 * lets ViewLoaded wire that screen's callbacks back here. Resuming play goes through a countdown
 * panel whose OnCountdownDone calls ResumeGame, which restores time, timer, audio and the runner.
 * The HUD is shown or hidden by moving a canvas group alpha toward a target each frame, and static
 * events tell outside code about completion, game over, revive choices and league fury.
 */
namespace IXSARIA
{
	using Framework;
	using Framework.Audio;
	using Framework.Cheat;
	using Framework.Core;
	using Framework.UI;
	using GridBasedRunner;
	using System.Collections;
	using System.Collections.Generic;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	public class IngameHudScreen : View
	{
		/// <summary>
		/// Raised after the mission-over screen is skipped, either at once when no challenges are
		/// active or later when the challenge recap is skipped.
		/// </summary>
		public static event GenericEventHandler OnCompleteClosed;

		/// <summary>
		/// Also used internally: OnTeamWiped and TimeOut each add a handler, then
		/// WaitForGameOverToBeReady raises the event and removes both internal handlers.
		/// </summary>
		public static event GenericEventHandler OnGameOverReady;

		/// <summary>
		/// Raised when the challenge recap is skipped while isMissionCompleted is false.
		/// </summary>
		public static event GenericEventHandler OnNoRevive;

		/// <summary>
		/// Raised when revive is chosen, before the resume countdown starts.
		/// </summary>
		public static event GenericEventHandler OnRevive;

		public static event GenericEventHandler OnLeagueFuryUsed;

		private Hero ActiveHero
		{
			get
			{
				return this.activeHero;
			}
			set
			{
				this.activeHero = value;
			}
		}

		/// <summary>
		/// Cheat entry bound to E that calls MissionCleared on RunnerGameManager's current mission.
		/// </summary>
		[Cheat("Force Mission Complete", KeyCode.E, KeyCode.None)]
		public static void ForceMissionComplete()
		{
			RunnerGameManager.Instance.CurrentMission.MissionCleared();
		}

		public void ChallengeComplete(Chalenge Challenge)
		{
			this.ChallengeDisplayAnimator.Play("IN");
			this.ChallengeText.text = Challenge.ReplacedDescription;
			this.ChallengeIcon.texture = Challenge.Icon;
		}

		public void ChallengeStarted(Chalenge Challenge)
		{
			this.ChallengeDisplayAnimator.Play("IN");
			this.ChallengeText.text = Challenge.Name + "Started";
			this.ChallengeIcon.texture = Challenge.Icon;
		}

		/// <summary>
		/// Left stays active; only bottom, right and top panels are hidden.
		/// </summary>
		public void HideForBoss()
		{
			this.Bottom.SetActive(false);
			this.Right.SetActive(false);
			this.Top.SetActive(false);
		}

		/// <summary>
		/// Clears hudIsReady and stops coroutines, then detaches the handlers that Start, SetHeroes
		/// and SetGameTimer attached. This keeps events from objects that may outlive this view
		/// from calling into it after it is destroyed. The lists here and in Start must be kept in
		/// step.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
			IngameHudScreen.hudIsReady = false;
			base.StopAllCoroutines();
			this.countdownPanel.OnCountdownDone -= this.ResumeGame;
			foreach (Hero hero in this.heroes)
			{
				hero.OnDie -= this.HeroDied;
			}
			GameManager.Instance.CurrentMission.OnMissionCollected -= this.MissionTokenCollected;
			GameManager.Instance.CurrentMission.OnTokenCollected -= this.TokenCollected;
			GameManager.Instance.OnCurrentMissionComplete -= this.ShowComplete;
			GameManager.Instance.OnEndModules -= this.EndOfModules;
			GameManager.Instance.OnGlobalPowerPercentageChanged -= this.UpdatePowerValue;
			GameManager.Instance.OnTeamWiped -= this.OnTeamWiped;
			GameManager.Instance.AndroidBackButtonPressed -= this.HandleApplicationPause;
			this.leagueFuryButton.OnLeagueFury -= this.LeagueFuryActivated;
			this.leagueFuryButton.OnLeagueFuryOver -= this.LeagueFuryOver;
			this.missionTimer.OnTimeOut -= this.TimeOut;
		}

		/// <summary>
		/// Ends the objective intro: hides the tap prompt, plays Outro, reports the intro done to
		/// GameManager and starts the intro countdown, whose end calls ResumeGame.
		/// </summary>
		public virtual void OnObjectiveViewed()
		{
			this.tapToContinueWrapper.ToggleTapToContinue(false);
			this.missionObjectiveAnimator.SetTrigger("Outro");
			GameManager.Instance.IntroCompleted();
			this.StartCountDown(true);
		}

		/// <summary>
		/// Returns while paused, so a second tap can't open a second PauseScreen.
		/// </summary>
		public void PauseGameClick()
		{
			if (GameManager.Instance.IsPaused)
			{
				return;
			}
			this.PauseGame();
		}

		/// <summary>
		/// Acts on the static Instance, not this. The mission timer is stopped only on timed
		/// missions.
		/// </summary>
		public void SetAllOff()
		{
			IngameHudScreen.Instance.Bottom.SetActive(false);
			IngameHudScreen.Instance.Right.SetActive(false);
			IngameHudScreen.Instance.Top.SetActive(false);
			IngameHudScreen.Instance.Left.SetActive(false);
			if (GameManager.Instance.CurrentMission.IsTimingMission() && this.missionTimer != null)
			{
				this.missionTimer.StopTimer();
			}
		}

		/// <summary>
		/// Lobo fight layout: only the top and left panels stay visible.
		/// </summary>
		public void SetForLobo()
		{
			IngameHudScreen.Instance.Bottom.SetActive(false);
			IngameHudScreen.Instance.Right.SetActive(false);
			IngameHudScreen.Instance.Top.SetActive(true);
			IngameHudScreen.Instance.Left.SetActive(true);
		}

		/// <summary>
		/// Top is left as it was.
		/// </summary>
		public void SetForMissionFinished()
		{
			IngameHudScreen.Instance.Bottom.SetActive(false);
			IngameHudScreen.Instance.Left.SetActive(false);
			IngameHudScreen.Instance.Right.SetActive(false);
		}

		/// <summary>
		/// Shows all four panels and makes the league fury button re-read its status.
		/// </summary>
		public void SetForNormalGamePlay()
		{
			IngameHudScreen.Instance.Bottom.SetActive(true);
			IngameHudScreen.Instance.Right.SetActive(true);
			IngameHudScreen.Instance.Top.SetActive(true);
			IngameHudScreen.Instance.Left.SetActive(true);
			IngameHudScreen.Instance.leagueFuryButton.RefreshStatus();
		}

		/// <summary>
		/// Fades the HUD out, then shows the objective panel; the tap prompt appears after 2
		/// seconds.
		/// </summary>
		public void ShowIntro()
		{
			this.HideHUD();
			base.StartCoroutine(this.ShowObjective());
		}

		/// <summary>
		/// Timer, mission display and heroes are set up before the event subscriptions. The pause
		/// button stays non-interactable until the first ResumeGame. The HUD starts at alpha target
		/// 0, and hudIsReady is set last.
		/// </summary>
		public override void Start()
		{
			base.Start();
			this.tapToContinueWrapper.ToggleTapToContinue(false);
			this.SetGameTimer();
			this.InitTopMissionDisplay();
			this.SetHeroes();
			base.StartCoroutine(this.WaitForLeagueButton());
			this.pauseButton.Interactable = false;
			// During a boss mission the coin counter is made fully transparent, not deactivated.
			this.coinsCollected.color = ((Boss.CurrentBoss != null) ? new Color(0f, 0f, 0f, 0f) : Color.white);
			this.coinsCollected.text = "0";
			this.collectValueText.text = GameManager.Instance.CurrentMission.AmounToCollect.ToString();
			// The multiplier coin and background appear only when TokenMultiplierValue is above 1;
			// at 1 or less the normal background shows instead.
			this.multiplierCoin.gameObject.SetActive(GameManager.Instance.TokenMultiplierValue > 1);
			this.multiplierBackground.gameObject.SetActive(GameManager.Instance.TokenMultiplierValue > 1);
			this.tokenNormalBackground.gameObject.SetActive(GameManager.Instance.TokenMultiplierValue <= 1);
			GameManager.Instance.CurrentMission.OnMissionCollected += this.MissionTokenCollected;
			GameManager.Instance.CurrentMission.OnTokenCollected += this.TokenCollected;
			GameManager.Instance.OnCurrentMissionComplete += this.ShowComplete;
			GameManager.Instance.OnEndModules += this.EndOfModules;
			GameManager.Instance.OnGlobalPowerPercentageChanged += this.UpdatePowerValue;
			GameManager.Instance.OnTeamWiped += this.OnTeamWiped;
			GameManager.Instance.AndroidBackButtonPressed += this.HandleApplicationPause;
			this.leagueFuryButton.OnLeagueFury += this.LeagueFuryActivated;
			this.leagueFuryButton.OnLeagueFuryOver += this.LeagueFuryOver;
			this.HideHUD();
			IngameHudScreen.hudIsReady = true;
		}

		/// <summary>
		/// Attaches ResumeGame to the chosen panel and counts down from RESUME_GAME_DELAY.
		/// ResumeGame removes itself from both panels, so repeated countdowns don't stack handlers.
		/// </summary>
		[Inspect]
		public void StartCountDown(bool introCountdown)
		{
			if (introCountdown)
			{
				this.introCountdownPanel.OnCountdownDone += this.ResumeGame;
				this.introCountdownPanel.StartCountdown(IngameHudScreen.RESUME_GAME_DELAY);
				return;
			}
			this.countdownPanel.OnCountdownDone += this.ResumeGame;
			this.countdownPanel.StartCountdown(IngameHudScreen.RESUME_GAME_DELAY);
		}

		/// <summary>
		/// Does nothing unless the hero's power is idle and CurrentPower has reached MaxPower; for
		/// example 80 of 100 returns early. PowerDone is subscribed before the power fires so its
		/// end is caught, and global power is reset to 0.
		/// </summary>
		[Inspect]
		public virtual void UsePower()
		{
			if (this.ActiveHero.CurrentPower.IsInUse || GameManager.Instance.CurrentPower < GameManager.Instance.MaxPower)
			{
				return;
			}
			this.ActiveHero.OnSkillDone += this.PowerDone;
			this.ActiveHero.UsePower(true);
			GameManager.Instance.CurrentPower = 0;
			// Stops every coroutine on this view, including a pending ChangeCharacterWait, whose
			// handle is cleared so a later swap starts a new wait. PowerDone brings the buttons
			// back instead.
			base.StopAllCoroutines();
			this.changeCharacter = null;
			this.HideHeroButtons();
		}

		/// <summary>
		/// Swaps the active hero with the hero on the pressed side button, reading the old hero
		/// from the field before the setter replaces it. For example, with A active, B on the left
		/// and C on the right, LEFT makes B active and the left button shows A. A new wait starts
		/// only if none is pending, so rapid swaps don't extend the button hide.
		/// </summary>
		protected virtual void HeroChanged(ESide side)
		{
			Hero activeHero = null;
			switch (side)
			{
			case ESide.LEFT:
				activeHero = this.leftHeroButton.DisplayedHero;
				this.leftHeroButton.DisplayedHero = this.activeHero;
				break;
			case ESide.RIGHT:
				activeHero = this.rightHeroButton.DisplayedHero;
				this.rightHeroButton.DisplayedHero = this.activeHero;
				break;
			default:
				Debug.LogError("Null side");
				break;
			}
			this.ActiveHero = activeHero;
			this.ActiveHero.Activate();
			AudioManager.Play(AudioTag.SFX_SWAP_HERO, false);
			if (this.changeCharacter == null)
			{
				this.changeCharacter = base.StartCoroutine(this.ChangeCharacterWait());
			}
		}

		protected IEnumerator ShowObjective()
		{
			this.missionObjective.SetActive(true);
			yield return new WaitForSeconds(2f);
			this.tapToContinueWrapper.ToggleTapToContinue(true);
			yield break;
		}

		/// <summary>
		/// Returns if there is no runner or current hero. Calls from GameManager (non-null sender)
		/// move the bar only while the power is idle; PowerInUseLoop passes null to drive the bar
		/// while a power drains.
		/// </summary>
		protected virtual void UpdatePowerValue(object sender, float value)
		{
			if (Runner.Instance == null || Runner.Instance.CurrentHero == null)
			{
				return;
			}
			if (sender == null || !Runner.Instance.CurrentHero.CurrentPower.IsInUse)
			{
				this.powerProgressBar.Percentage = value;
				this.powerProgressBar.GetComponent<Animator>().SetTrigger("Collecting");
			}
		}

		/// <summary>
		/// Sets the static Instance used by the layout methods and ResumeGame.
		/// </summary>
		private void Awake()
		{
			IngameHudScreen.Instance = this;
		}

		/// <summary>
		/// Hides the side buttons for waitHideButtonTime (3 s), then shows them again unless a
		/// power is in use, in which case PowerDone shows them. Clears the handle so the next swap
		/// can start a new wait.
		/// </summary>
		private IEnumerator ChangeCharacterWait()
		{
			this.HideHeroButtons();
			yield return this.waitHideButtonTime;
			if (Runner.Instance != null && !Runner.Instance.CurrentHero.CurrentPower.IsInUse)
			{
				this.ShowHeroButtons();
			}
			this.changeCharacter = null;
			yield break;
		}

		/// <summary>
		/// Running out of modules ends the run with the mission-over screen in its not-complete
		/// form.
		/// </summary>
		private void EndOfModules()
		{
			this.ShowOverScreen(false);
		}

		/// <summary>
		/// Runs for the back button and for every focus or pause change, including regaining focus.
		/// It does nothing while a newspaper, mission-over, pause or revive screen is open, and
		/// pauses only while running or in a Lobo or boss fight outside a QTE. Both countdowns are
		/// stopped and unhooked first, so a countdown in progress can't resume play under the pause
		/// screen.
		/// </summary>
		private void HandleApplicationPause()
		{
			if (UIManager.GetInstance<NewspaperScreen>() != null || UIManager.GetInstance<MissionOverScreen>() != null || UIManager.GetInstance<PauseScreen>() != null || UIManager.GetInstance<ReviveScreen>() != null)
			{
				return;
			}
			if ((Runner.Instance != null && Runner.Instance.IsRunning) || ((Lobo.IsFighting || BossFight.isFighting) && !BossQuickTimeEvent.InQTE))
			{
				this.countdownPanel.HidePanel();
				this.countdownPanel.OnCountdownDone -= this.ResumeGame;
				this.countdownPanel.StopCountdown();
				this.introCountdownPanel.HidePanel();
				this.introCountdownPanel.OnCountdownDone -= this.ResumeGame;
				this.introCountdownPanel.StopCountdown();
				this.PauseGame();
			}
		}

		/// <summary>
		/// Switches to the left button's hero if alive, otherwise the right's; if neither is alive
		/// nothing changes here.
		/// </summary>
		private void HeroDied(object heroDead)
		{
			if (this.leftHeroButton.DisplayedHero.IsAlive)
			{
				this.HeroChanged(ESide.LEFT);
				return;
			}
			if (this.rightHeroButton.DisplayedHero.IsAlive)
			{
				this.HeroChanged(ESide.RIGHT);
			}
		}

		private void HideHeroButtons()
		{
			this.sideHeroButtonsAnimator.SetTrigger("Hide");
		}

		/// <summary>
		/// Fades out by lowering the alpha target; the panels stay active.
		/// </summary>
		private void HideHUD()
		{
			if (this.missionObjective != null)
			{
				this.missionObjective.SetActive(false);
			}
			this.hudAlphaToReach = 0f;
		}

		/// <summary>
		/// Reach missions show only the reach meter, Boss missions show neither meter, and other
		/// types show the collect meter. Collect missions put MissionIcon on collectIcon; other
		/// non-Reach types use collectOtherIcon.
		/// </summary>
		private void InitTopMissionDisplay()
		{
			this.reachMeter.SetActive(GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Reach);
			this.collectMeter.SetActive(GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.Reach && GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.Boss);
			if (GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.Reach)
			{
				this.collectIcon.gameObject.SetActive(GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Collect);
				this.collectOtherIcon.gameObject.SetActive(GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.Collect);
				if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Collect)
				{
					this.collectIcon.texture = GameManager.Instance.CurrentMission.MissionIcon;
					return;
				}
				this.collectOtherIcon.texture = GameManager.Instance.CurrentMission.MissionIcon;
			}
		}

		private void LeagueFuryActivated()
		{
			if (IngameHudScreen.OnLeagueFuryUsed != null)
			{
				IngameHudScreen.OnLeagueFuryUsed();
			}
			this.HideHeroButtons();
		}

		private void LeagueFuryOver()
		{
			this.ShowHeroButtons();
		}

		/// <summary>
		/// Sets isMissionCompleted, which SkipChallenge reads. With active challenges the recap
		/// opens first; otherwise time returns to 1 and OnCompleteClosed is raised.
		/// </summary>
		private void MissionOverSkip()
		{
			this.isMissionCompleted = true;
			if (Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Count > 0)
			{
				this.ShowChallenge();
				return;
			}
			TimeManager.SetTarget(1f, 0f);
			if (IngameHudScreen.OnCompleteClosed != null)
			{
				IngameHudScreen.OnCompleteClosed();
			}
		}

		/// <summary>
		/// Shows what remains to collect: value 3 of max 10 displays 7.
		/// </summary>
		private void MissionTokenCollected(int value, int maxValue)
		{
			this.collectValueText.text = (maxValue - value).ToString();
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			this.HandleApplicationPause();
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			this.HandleApplicationPause();
		}

		/// <summary>
		/// Queues ShowReviveScreen on OnGameOverReady, then WaitForGameOverToBeReady raises it at
		/// once.
		/// </summary>
		private void OnTeamWiped()
		{
			IngameHudScreen.OnGameOverReady += this.ShowReviveScreen;
			this.HideHUD();
			this.WaitForGameOverToBeReady();
		}

		/// <summary>
		/// Pauses audio, flags the pause, stops the timer on timed missions and sets time to 0.
		/// ViewLoaded is subscribed before ShowView so it can wire the PauseScreen's resume, retry
		/// and quit callbacks.
		/// </summary>
		private void PauseGame()
		{
			AudioManager.PauseAll(false);
			GameManager.Instance.IsPaused = true;
			if (GameManager.Instance.CurrentMission.IsTimingMission())
			{
				this.missionTimer.StopTimer();
			}
			TimeManager.SetTarget(0f, 0f);
			UIManager.OnViewLoaded += this.ViewLoaded;
			MissionResultInfo viewInfo = new MissionResultInfo(GameManager.Instance.CurrentMission);
			UIManager.ShowView<PauseScreen>(ViewLayers.Prompt, viewInfo);
		}

		/// <summary>
		/// Unsubscribes from the runner's current hero and brings the side buttons back.
		/// </summary>
		private void PowerDone()
		{
			if (Runner.Instance == null)
			{
				return;
			}
			Runner.Instance.CurrentHero.OnSkillDone -= this.PowerDone;
			this.ShowHeroButtons();
		}

		/// <summary>
		/// Runs a frame behind: while a power is in use it sets checkNextLoop, and on the next
		/// frame the bar shows 1 minus PercentReady (0.25 ready gives 0.75). This makes one final
		/// update on the frame after the power ends.
		/// </summary>
		private void PowerInUseLoop()
		{
			if (Runner.Instance == null)
			{
				return;
			}
			if (this.checkNextLoop)
			{
				this.powerProgressBar.Percentage = 1f - Runner.Instance.CurrentHero.CurrentPower.Duration.PercentReady;
				this.UpdatePowerValue(null, this.powerProgressBar.Percentage);
				this.checkNextLoop = false;
			}
			if (Runner.Instance.CurrentHero.CurrentPower.IsInUse)
			{
				this.checkNextLoop = true;
			}
		}

		/// <summary>
		/// Reach missions only. The fill is recomputed only when the distance changes, as traveled
		/// over total: 250 of 1000 gives 0.25.
		/// </summary>
		private void ProgressBarMission()
		{
			if (this.reachMeter == null || GameManager.Instance.CurrentMission == null || GameManager.Instance.CurrentMission.Mission_Type != Mission.MissionType.Reach)
			{
				return;
			}
			if (this.currentDistance != GameManager.Instance.CurrentMission.DistanceTraveled)
			{
				this.currentDistance = GameManager.Instance.CurrentMission.DistanceTraveled;
				this.reachProgressFiller.fillAmount = GameManager.Instance.CurrentMission.DistanceTraveled / GameManager.Instance.CurrentMission.DistanceToTravel;
			}
		}

		/// <summary>
		/// endGame stops Update's meter and power work. The game then stops and goes through
		/// EmptyScene to ChapterSelectionScreen.
		/// </summary>
		private void QuitGame(object sender)
		{
			this.endGame = true;
			(sender as PauseScreen).OnQuit -= this.QuitGame;
			GameManager.Instance.StopGame();
			LoadingScreen.TransitionTo("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main, null, false);
		}

		/// <summary>
		/// Re-enables the runner's swipe and keyboard input, restarts the timer on timed missions
		/// and sets time back to 1. The HUD fades in unless a boss fight has started. A boss whose
		/// speed target is under 0.01 takes the runner's speed target before the runner starts. The
		/// normal layout is restored outside Lobo and boss fights.
		/// </summary>
		private void ResumeGame()
		{
			AudioManager.UnpauseAll(false);
			if (Runner.Instance != null)
			{
				Runner.Instance.gameObject.GetComponent<RunnerSwipesController>().enabled = true;
				Runner.Instance.gameObject.GetComponent<RunnerKeyBoardController>().enabled = true;
			}
			if (GameManager.Instance.CurrentMission.IsTimingMission())
			{
				this.missionTimer.StartTimer();
			}
			TimeManager.SetTarget(1f, 0f);
			GameManager.Instance.IsPaused = false;
			// The revive taken is used by this resume only.
			if (this.reviveHero)
			{
				GameManager.Instance.ReviveLastCharacter();
				this.reviveHero = false;
			}
			if (Runner.Instance != null)
			{
				// The runner's current hero becomes the active hero.
				this.activeHero = RunnerGameManager.Runner.CurrentHero;
			}
			this.pauseButton.Interactable = true;
			this.countdownPanel.OnCountdownDone -= this.ResumeGame;
			this.introCountdownPanel.OnCountdownDone -= this.ResumeGame;
			if (Boss.CurrentBoss == null || (Boss.CurrentBoss != null && !Boss.CurrentBoss.BossFightStarted))
			{
				this.ShowHud();
			}
			if (GameManager.Instance.CurrentMission.BossIstance != null && GameManager.Instance.CurrentMission.BossIstance.speed.Target < 0.01f && Runner.Instance != null)
			{
				GameManager.Instance.CurrentMission.BossIstance.speed.Target = Runner.Instance.Speed.Target;
			}
			if (Runner.Instance != null)
			{
				Runner.Instance.StartRunning();
			}
			if (IngameHudScreen.Instance != null && !Lobo.IsFighting && !BossFight.isFighting)
			{
				IngameHudScreen.Instance.SetForNormalGamePlay();
			}
		}

		/// <summary>
		/// Handles the PauseScreen resume: replays the chapter villain's level music and starts the
		/// normal countdown; unpausing waits for the countdown.
		/// </summary>
		private void ResumeGame(object sender)
		{
			(sender as PauseScreen).OnResume -= this.ResumeGame;
			VillainData villainDataFromType = Manager<VillainManager>.Instance.GetVillainDataFromType(GameManager.Instance.CurrentChapter.VillainType);
			AudioManager.Play(villainDataFromType.LevelMusic, true);
			this.StartCountDown(false);
		}

		/// <summary>
		/// Same teardown as QuitGame, but returns to TeamSelectionScreen.
		/// </summary>
		private void RetryGame(object sender)
		{
			this.endGame = true;
			(sender as PauseScreen).OnRetry -= this.RetryGame;
			GameManager.Instance.StopGame();
			LoadingScreen.TransitionTo("EmptyScene", typeof(TeamSelectionScreen), ViewLayers.Main, null, false);
		}

		/// <summary>
		/// reviveHero makes the ResumeGame after this countdown call ReviveLastCharacter.
		/// </summary>
		private void Revive()
		{
			this.reviveHero = true;
			AudioManager.Play(AudioTag.SFX_BOOSTER_REVIVE, false);
			if (IngameHudScreen.OnRevive != null)
			{
				IngameHudScreen.OnRevive();
			}
			this.ShowHeroButtons();
			this.StartCountDown(false);
		}

		/// <summary>
		/// Only timed missions get the timer started and TimeOut attached.
		/// </summary>
		private void SetGameTimer()
		{
			if (GameManager.Instance.CurrentMission.IsTimingMission())
			{
				this.missionTimer.OnTimeOut += this.TimeOut;
				this.missionTimer.InitTimer(GameManager.Instance.CurrentMission.Time);
			}
		}

		/// <summary>
		/// Adds each team member and hooks its death. The layout expects three: index 0 runs, and 1
		/// and 2 go on the left and right buttons.
		/// </summary>
		private void SetHeroes()
		{
			for (int i = 0; i < GameManager.Instance.Team.Length; i++)
			{
				this.heroes.Add(GameManager.Instance.Team[i]);
				GameManager.Instance.Team[i].OnDie += this.HeroDied;
			}
			if (this.heroes.Count != 3)
			{
				Debug.LogError("Unsupported number of heroes in team: " + this.heroes.Count);
			}
			this.activeHero = this.heroes[0];
			this.leftHeroButton.DisplayedHero = this.heroes[1];
			this.rightHeroButton.DisplayedHero = this.heroes[2];
			this.leftHeroButton.OnHeroSwitch += this.HeroChanged;
			this.rightHeroButton.OnHeroSwitch += this.HeroChanged;
		}

		/// <summary>
		/// Refreshes whichever side button shows the given hero; the active hero has no button.
		/// </summary>
		private void ShieldUpdated(object hero)
		{
			if (this.leftHeroButton.DisplayedHero == hero as Hero)
			{
				this.leftHeroButton.RefreshStatus();
				return;
			}
			if (this.rightHeroButton.DisplayedHero == hero as Hero)
			{
				this.rightHeroButton.RefreshStatus();
			}
		}

		/// <summary>
		/// Freezes time, fades the HUD and opens the recap, whose skip leads to SkipChallenge.
		/// </summary>
		private void ShowChallenge()
		{
			TimeManager.SetTarget(0f, 0f);
			this.HideHUD();
			UIManager.OnViewLoaded += this.ViewLoaded;
			UIManager.ShowView<ChallengesRecapScreen>(ViewLayers.Prompt, null);
		}

		/// <summary>
		/// Detaches itself so the complete screen opens once. Remaining heroes are shown only
		/// outside boss missions.
		/// </summary>
		private void ShowComplete()
		{
			if (Boss.CurrentBoss == null)
			{
				GameManager.Instance.ShowRemainingHeros();
			}
			GameManager.Instance.OnCurrentMissionComplete -= this.ShowComplete;
			this.ShowOverScreen(true);
		}

		private void ShowHeroButtons()
		{
			this.sideHeroButtonsAnimator.SetTrigger("Show");
		}

		/// <summary>
		/// Fades in and shows the timer only on timed missions, restarting it there.
		/// </summary>
		private void ShowHud()
		{
			this.hudAlphaToReach = 1f;
			this.missionTimer.gameObject.SetActive(GameManager.Instance.CurrentMission.IsTimingMission());
			if (GameManager.Instance.CurrentMission.IsTimingMission())
			{
				this.missionTimer.StartTimer();
			}
		}

		/// <summary>
		/// Stops the runner, fades the HUD and opens the mission-over screen; its skip leads to
		/// MissionOverSkip.
		/// </summary>
		private void ShowOverScreen(bool isComplete)
		{
			if (Runner.Instance != null)
			{
				Runner.Instance.StopRunning();
			}
			this.HideHUD();
			UIManager.OnViewLoaded += this.ViewLoaded;
			MissionOverInfo viewInfo = new MissionOverInfo(isComplete);
			UIManager.ShowView<MissionOverScreen>(ViewLayers.Prompt, viewInfo);
		}

		/// <summary>
		/// isRevivedUsed limits this view to one revive offer; later wipes go to the failure
		/// screen.
		/// </summary>
		private void ShowRevive()
		{
			TimeManager.SetTarget(0f, 0f);
			this.isRevivedUsed = true;
			this.HideHUD();
			UIManager.OnViewLoaded += this.ViewLoaded;
			UIManager.ShowView<ReviveScreen>(ViewLayers.Prompt, null);
		}

		/// <summary>
		/// No revive is offered once a boss fight has started.
		/// </summary>
		private void ShowReviveScreen()
		{
			if (Boss.CurrentBoss != null && Boss.CurrentBoss.BossFightStarted)
			{
				this.ShowOverScreen(false);
				return;
			}
			if (!this.isRevivedUsed)
			{
				this.ShowRevive();
				return;
			}
			this.ShowOverScreen(false);
		}

		private void ShowTimeoutScreen()
		{
			this.ShowOverScreen(false);
		}

		/// <summary>
		/// Restores time, then raises OnCompleteClosed after a completed mission, or OnNoRevive
		/// otherwise.
		/// </summary>
		private void SkipChallenge()
		{
			TimeManager.SetTarget(1f, 0f);
			if (this.isMissionCompleted)
			{
				if (IngameHudScreen.OnCompleteClosed != null)
				{
					IngameHudScreen.OnCompleteClosed();
					return;
				}
			}
			else if (IngameHudScreen.OnNoRevive != null)
			{
				IngameHudScreen.OnNoRevive();
			}
		}

		/// <summary>
		/// Declining revive ends the run as a failure.
		/// </summary>
		private void SkipRevive()
		{
			this.ShowOverScreen(false);
		}

		/// <summary>
		/// Ignored if the attempt has already finished; otherwise queues the timeout screen on
		/// OnGameOverReady.
		/// </summary>
		private void TimeOut()
		{
			if (GameManager.Instance.CurrentMission.CurrentAttemptFinished)
			{
				return;
			}
			IngameHudScreen.OnGameOverReady += this.ShowTimeoutScreen;
			this.WaitForGameOverToBeReady();
		}

		private void TokenCollected(object sender, int value)
		{
			this.coinsCollected.text = value.ToString();
		}

		/// <summary>
		/// After quit or retry only the alpha fade keeps running.
		/// </summary>
		private void Update()
		{
			if (!this.endGame)
			{
				this.ProgressBarMission();
				this.PowerInUseLoop();
			}
			this.UpdateHudAlpha();
		}

		/// <summary>
		/// Moves hudAlpha toward its target at hudAlphaSpeed per second without overshooting. At
		/// speed 5 and deltaTime 0.1 a fade-in goes 0, 0.5, 1.
		/// </summary>
		private void UpdateHudAlpha()
		{
			if (this.hudCanvasGroup != null)
			{
				float alpha = this.hudAlpha;
				if (this.hudAlpha < this.hudAlphaToReach)
				{
					alpha = Mathf.Clamp(this.hudAlpha + this.hudAlphaSpeed * Time.deltaTime, 0f, 1f);
					alpha = Mathf.Min(alpha, this.hudAlphaToReach);
				}
				else if (this.hudAlpha > this.hudAlphaToReach)
				{
					alpha = Mathf.Clamp(this.hudAlpha - this.hudAlphaSpeed * Time.deltaTime, 0f, 1f);
					alpha = Mathf.Max(alpha, this.hudAlphaToReach);
				}
				this.hudAlpha = alpha;
				this.hudCanvasGroup.alpha = alpha;
			}
		}

		/// <summary>
		/// Unsubscribes first so each show call wires only one loaded screen, then hooks callbacks
		/// by screen type.
		/// </summary>
		private void ViewLoaded(IView screen)
		{
			UIManager.OnViewLoaded -= this.ViewLoaded;
			if (screen is PauseScreen)
			{
				PauseScreen pauseScreen = screen as PauseScreen;
				pauseScreen.OnResume += this.ResumeGame;
				pauseScreen.OnRetry += this.RetryGame;
				pauseScreen.OnQuit += this.QuitGame;
				return;
			}
			if (screen is ReviveScreen)
			{
				(screen as ReviveScreen).OnSkip += this.SkipRevive;
				(screen as ReviveScreen).OnRevive += this.Revive;
				return;
			}
			if (screen is MissionOverScreen)
			{
				(screen as MissionOverScreen).OnSkip += this.MissionOverSkip;
				return;
			}
			if (screen is ChallengesRecapScreen)
			{
				(screen as ChallengesRecapScreen).OnSkip += this.SkipChallenge;
			}
		}

		/// <summary>
		/// Raises OnGameOverReady at once and, only when it had handlers, starts a black view
		/// blocker toward opacity 0 with damping 0.5. It then removes both internal handlers, so
		/// the next wipe or timeout registers again.
		/// </summary>
		private void WaitForGameOverToBeReady()
		{
			TimeManager.SetTarget(0f, 1f);
			if (IngameHudScreen.OnGameOverReady != null)
			{
				IngameHudScreen.OnGameOverReady();
				OverridableCamera.Instance.ViewBlockerColor = Color.black;
				OverridableCamera.Instance.ViewBlockerOpacity.Target = 0f;
				OverridableCamera.Instance.ViewBlockerOpacity.Damping = 0.5f;
				IngameHudScreen.OnGameOverReady -= this.ShowReviveScreen;
				IngameHudScreen.OnGameOverReady -= this.ShowTimeoutScreen;
			}
		}

		/// <summary>
		/// Checks each frame until the league fury button is active and enabled, then refreshes it.
		/// </summary>
		private IEnumerator WaitForLeagueButton()
		{
			while (!this.leagueFuryButton.isActiveAndEnabled)
			{
				yield return null;
			}
			this.leagueFuryButton.RefreshStatus();
			yield break;
		}

		/// <summary>
		/// True from the end of Start until OnDestroy.
		/// </summary>
		public static bool hudIsReady = false;

		public static IngameHudScreen Instance;

		public BossProgressBar BossProgressBar;

		public Animator missionObjectiveAnimator;

		public TapToContinue tapToContinueWrapper;

		[SerializeField]
		public GameObject Bottom;

		[SerializeField]
		public GameObject Left;

		[SerializeField]
		public GameObject Right;

		[SerializeField]
		public GameObject Top;

		[SerializeField]
		protected HeroButton leftHeroButton;

		[SerializeField]
		protected GameObject missionObjective;

		[SerializeField]
		protected MissionTimer missionTimer;

		[SerializeField]
		protected PowerProgressBar powerProgressBar;

		/// <summary>
		/// Countdown length passed to both countdown panels.
		/// </summary>
		private static int RESUME_GAME_DELAY = 3;

		[SerializeField]
		[Range(0f, 1f)]
		private float barReachMaxLimit = 0.54f;

		private Hero activeHero;

		[SerializeField]
		private Animator ChallengeDisplayAnimator;

		[SerializeField]
		private RawImage ChallengeIcon;

		[SerializeField]
		private TextMeshProUGUI ChallengeText;

		[SerializeField]
		private TextMeshProUGUI coinsCollected;

		[SerializeField]
		private RawImage collectIcon;

		[SerializeField]
		private GameObject collectMeter;

		[SerializeField]
		private RawImage collectOtherIcon;

		[SerializeField]
		private TextMeshProUGUI collectValueText;

		[SerializeField]
		private CountdownPanel countdownPanel;

		[SerializeField]
		private CanvasGroup hudCanvasGroup;

		[SerializeField]
		private CountdownPanel introCountdownPanel;

		[SerializeField]
		private LeagueFuryButton leagueFuryButton;

		[SerializeField]
		private Image multiplierBackground;

		[SerializeField]
		private Image multiplierCoin;

		[SerializeField]
		private GameObject objectiveCounter;

		[SerializeField]
		private UButton pauseButton;

		[SerializeField]
		private GameObject reachMeter;

		[SerializeField]
		private Image reachProgressFiller;

		[SerializeField]
		private HeroButton rightHeroButton;

		[SerializeField]
		private Animator sideHeroButtonsAnimator;

		[SerializeField]
		private Image tokenNormalBackground;

		/// <summary>
		/// Filled by SetHeroes in team order; OnDestroy uses it to unhook OnDie.
		/// </summary>
		protected List<Hero> heroes = new List<Hero>();

		/// <summary>
		/// Alpha change per second; 5 makes a full fade take 0.2 s.
		/// </summary>
		[SerializeField]
		[Range(0f, 25f)]
		private float hudAlphaSpeed = 5f;

		/// <summary>
		/// Handle of a pending ChangeCharacterWait, or null when none is pending.
		/// </summary>
		private Coroutine changeCharacter;

		private int currentButtonSelectedId = -1;

		/// <summary>
		/// Set on each frame the power is in use; read on the following frame.
		/// </summary>
		private bool checkNextLoop;

		/// <summary>
		/// Last distance drawn, so the fill is updated only when it changes.
		/// </summary>
		private float currentDistance;

		/// <summary>
		/// Set by QuitGame and RetryGame.
		/// </summary>
		private bool endGame;

		private float hudAlpha;

		private float hudAlphaToReach;

		private Dictionary<string, int> heroAndButtonMatching = new Dictionary<string, int>();

		/// <summary>
		/// Read by SkipChallenge to pick OnCompleteClosed over OnNoRevive.
		/// </summary>
		private bool isMissionCompleted;

		private bool isRevivedUsed;

		/// <summary>
		/// Revive waiting for the next ResumeGame.
		/// </summary>
		private bool reviveHero;

		/// <summary>
		/// Cached 3-second wait reused by each ChangeCharacterWait.
		/// </summary>
		private WaitForSeconds waitHideButtonTime = new WaitForSeconds(3f);

		private WaitForSeconds waitTime = new WaitForSeconds(0.5f);
	}
}
