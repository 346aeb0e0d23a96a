/*
 * Runs a game session for the runner: it boots the splash, loads and starts a mission with music,
 * boosters, boss and HUD, plays a scripted two-hero camera intro, and routes mission success or
 * failure to result or newspaper screens. Deserialize sets the static instance and starts config
 * setup. LoadGame drives StartGame, waits for gameIsReady and the HUD, then PostLoadGame plays the
 * intro while the tutorial is unfinished. Update turns hardware keys into events and, during the
 * intro, watches for a click that skips it. StartGame subscribes to runner and HUD events and
 * StopGame removes most of them and resets per-mission flags, so the two are meant to be called in
 * pairs.
 */
using GridBasedRunner;
using Framework;
using Framework.Core;
using Framework.Audio;
using Framework.UI;
using Framework.Localization;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Framework.Camera;


namespace IXSARIA
{
	/// <summary>
	/// Singleton game manager. The instance is assigned in Deserialize, not Awake, so Instance is
	/// null until the framework has called Deserialize.
	/// </summary>
	public class GameManager : RunnerGameManager
	{
		public const string HERO_BATMAN = "Batman";
		public const string HERO_CYBORG = "Cyborg";
		public const string HERO_FIRESTORM = "Firestorm";
		public const string HERO_SUPERMAN = "Superman";
		public const string HERO_WONDER_WOMAN = "Wonder Woman";
		
		public static Torrotor.Framework.AssetBundle.IAssetBundleModule AssetBundleModule { get; private set; }

		/// <summary>
		/// Delegate built in InitializeAssetBundle around the StartCoroutine of a
		/// CoroutineComponent added to this object, so coroutines passed to it run on that
		/// component instead of on this behaviour.
		/// </summary>
		static CoroutineRunner CoroutineRunner;
		public static GameManager Instance {
			get {
				return instance;
			}
		}

		[SerializeField]
		int maxPower;
		public int MaxPower {
			get {
				return maxPower;
			}
		}

		int currentPower;
		/// <summary>
		/// Setting this raises OnGlobalPowerPercentageChanged with the share of maxPower, for
		/// example 30 of 120 gives 0.25. With maxPower 0 the float division yields Infinity, or NaN
		/// when the current value is also 0. StartGame writes the backing field directly, so a
		/// reset raises no event.
		/// </summary>
		public int CurrentPower {
			get {
				return currentPower;
			}
			set {
				currentPower = value;
				if(OnGlobalPowerPercentageChanged != null)
				{
					OnGlobalPowerPercentageChanged(this, (float) currentPower / maxPower);
				}
			}
		}

		/// <summary>
		/// Index in Team of the runner's current hero, matched by reference, or null when that hero
		/// is not in Team.
		/// </summary>
		public int? currentHeroIndex {
			get {
				for (int i = 0; i < Team.Length; i++)
				{
					if (Team[i] == Runner.Instance.CurrentHero)
					{
						return i;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// First living member in team order, or null when every member is dead.
		/// </summary>
		public GridBasedRunner.Hero FirstAvalaibleHeroInTeam {
			get {
				for (int i = 0; i < Team.Length; i++)
				{
					if (Team[i].IsAlive)
					{
						return Team[i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns null only when the current hero is not in Team. If no other hero is alive, it
		/// returns the current hero rather than null.
		/// </summary>
		public GridBasedRunner.Hero NextHeroInTeam {
			get {
				if (!currentHeroIndex.HasValue)
				{
					return null;
				}
				// Walks the team cyclically from the slot after the current hero. For example,
				// with 3 members and current index 2 it checks index 0 and then 1, skipping the
				// current hero itself.
				for (int i = 1; i < Team.Length; i++)
				{
					int index = (currentHeroIndex.Value + i) % Team.Length;
					if (Team[index].IsAlive && Team[index] != Runner.Instance.CurrentHero)
					{
						Debug.Log("found: " + index.ToString());
						return Team[index];
					}
				}
				Debug.Log("found: none");
				return Runner.Instance.CurrentHero;
			}
		}

		public int TokenMultiplierValue {
			get {
				return 1;
			}
		}

		/// <summary>
		/// Raised from Update on the frame the Home, Escape or Menu key is released. The back event
		/// is held back while the tutorial manager blocks the back button.
		/// </summary>
		public event GenericEventHandler AndroidBackButtonPressed;
		public int AndroidBackButtonListeners {
			get {
				return AndroidBackButtonPressed.GetInvocationList().Length;
			}
		}
		public event GenericEventHandler AndroidHomeButtonPressed;
		public event GenericEventHandler AndroidMenuButtonPressed;
		
		/// <summary>
		/// Set true at the end of HeroesIntro or SkipHeroIntroCoroutine and reset in StopGame.
		/// PostLoadGameCoroutine polls it to know when the intro is over.
		/// </summary>
		public bool introIsDone;

		/// <summary>
		/// Handle of the running HeroesIntro, kept so SkipHeroIntro can stop it part-way.
		/// </summary>
		Coroutine heroIntroCoroutine;
		
		/// <summary>
		/// IntroPlan1 and IntroPlan2 frame the first and second intro hero shots. WinCamera frames
		/// the end-of-mission lineup.
		/// </summary>
		public CameraOverrider IntroPlan1;
		public CameraOverrider IntroPlan2;
		public CameraOverrider IntroPlan3;

		public CameraOverrider WinCamera;
		
		public static GameVersion Version { get; private set; }

		private static GameManager instance;
		IConfig config;

		public List<GridBasedRunner.Runner> runners = new List<GridBasedRunner.Runner>();

		/// <summary>
		/// Boosters chosen for the next mission. A present key means the booster is selected, and
		/// AddBooster always stores 1. StartGame consumes them through ActivateBoosters and
		/// StopGame clears the map.
		/// </summary>
		BoostersDictionary activeBoosters = new BoostersDictionary();
		
		public event GenericEventHandler OnTeamWiped;
		/// <summary>
		/// A public delegate field rather than an event, so any caller can replace or invoke it.
		/// The CurrentPower setter checks it for null before raising it.
		/// </summary>
		public FloatEventHandler OnGlobalPowerPercentageChanged;
		
		/// <summary>
		/// Filled from the chapter ambiance by LoadBossFight(true) and cleared by
		/// LoadBossFight(false), only in boss missions.
		/// </summary>
		public GameObject PreloadedBossActor;
		public GameObject PreloadedBossEnv;
		
		public void Awake ()  
		{
			// With multi-touch disabled, Unity reports only the first touch, so extra fingers
			// produce no input.
			Input.multiTouchEnabled = false;
		}

		public override void Deserialize ()
		{
			instance = this;

			// The persisted counter is read only when the key exists. Otherwise the counter keeps
			// whatever value it already holds.
			if(Framework.Core.Preference.ActiveProfile.HasKey(NB_MISSION_WITHOUT_EMBLEM))
			{
				nbMissionWithoutEmblem = Framework.Core.Preference.ActiveProfile.GetValue<int>(NB_MISSION_WITHOUT_EMBLEM);
			}
			// Starts the config fetch, which ends by showing the splash through
			// InitializeInternal.
			StartCoroutine(InitializeAssetBundle());
		}

		public EVillain[] ChaptersVillainType;
		
		// Update is called once per frame
		protected override void Update ()
		{
			base.Update();

			if (Input.GetKeyUp(KeyCode.Home))
			{
				if(AndroidHomeButtonPressed!= null)
				{
					AndroidHomeButtonPressed();
				}
			}
			
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				// The tutorial can block the back button, so the event is skipped while it does.
				if(!Framework.Manager<FtueManager>.Instance.blockBackButton)
				{
					if(AndroidBackButtonPressed!= null)
					{
						AndroidBackButtonPressed();
					}
				}
			}
			
			if (Input.GetKeyUp(KeyCode.Menu))
			{
				if(AndroidMenuButtonPressed!= null)
				{
					AndroidMenuButtonPressed();
				}
			}
			
			// CHEAT CODES
			if(Input.GetKeyDown(KeyCode.G))
			{
				// Debug keys: G toggles god mode and P makes every team power ready through
				// HeroPowerCheat.
				UseGodMode = !UseGodMode;
			}
			
			if(Input.GetKeyDown(KeyCode.P))
			{
				HeroPowerCheat();
			}

			// Skip detection has two phases. The ready flag turns true on the first frame with no
			// mouse-down, so a press that lands on the frame the intro starts cannot skip it. Only
			// a later press calls SkipHeroIntro.
			if (catchIntroSkipClick)
			{
				if (!catchIntroSkipClickReady)
					catchIntroSkipClickReady = !Input.GetMouseButtonDown(0);
				else if (Input.GetMouseButtonDown(0))
					SkipHeroIntro();					
			}
		}

		/// <summary>
		/// Marks the current power of every team member ready, whether or not that member is alive.
		/// </summary>
		public static void HeroPowerCheat()
		{
			for (int i = 0; i < RunnerGameManager.Instance.Team.Length; i++)
			{
				GridBasedRunner.Hero hero = RunnerGameManager.Instance.Team[i];
				hero.CurrentPower.SetCooldownReady();
			}
		}

		void OnApplicationQuit()
		{
			// Sends the player's level as a user property when the app quits. OnSessionStart sends
			// the same property.
			SendSwrveUserProperties();
		}

		public void OnDestroy()
		{
		}

		public void OnSessionStart()
		{
			SendSwrveUserProperties();
		}

		/// <summary>
		/// Dispose assets bundle
		/// </summary>
		public void Dispose ()
		{
			// The static coroutine delegate is dropped before the asset bundle module is disposed.
			CoroutineRunner = null;
			AssetBundleModule.Dispose ();
		}

		/// <summary>Initializes the asset bundle module.</summary>
		/// <returns>The asset bundle module.</returns>
		IEnumerator InitializeAssetBundle ()
		{
			// Adds a new CoroutineComponent on every call. It reads GameManager.Instance, so
			// Deserialize must already have set the instance.
			CoroutineRunner = new CoroutineRunner(GameManager.Instance.gameObject.AddComponent<CoroutineComponent>().StartCoroutine);

			// The config is fetched only once. Passing true makes GetEffectiveConfig wait for the
			// asset-bundle version fetch before the lambda stores the result.
			if(config == null)
			{
				yield return StartCoroutine(GetEffectiveConfig((IConfig cfg) => config = cfg, true));
			}

			// InitializeInternal only calls BootGame, and it runs on the added component.
			CoroutineRunner(InitializeInternal(config));
		}

		/// <summary>
		/// Builds the config, optionally waits for its asset-bundle version fetch, and only then
		/// hands the config to the callback. Callers must yield on this coroutine before using the
		/// value.
		/// </summary>
		IEnumerator GetEffectiveConfig (Action<IConfig> callback, bool fetchAssetBundleVersion)
		{
			IConfig config = this.GetEffectiveConfig();
			if (fetchAssetBundleVersion) {
				yield return StartCoroutine(config.FetchAssetbundleVersion());
			}
			callback(config);
		}


		IConfig GetEffectiveConfig ()
		{
			// Always returns a new DefaultAppConfig.
			return new DefaultAppConfig();
		}

		void PlayJumpFx ()
		{
			// Hooked to the runner's OnJump in StartGame, so it spawns the jump effect on the
			// runner each time it jumps.
			Framework.Manager<FXManager>.Instance.playerJumpFx.Spawn(Runner.Instance.gameObject, 3);
		}

		public bool HaveDoubleJump()
		{
			int result;
			// TryGetValue leaves result at 0 when the key is absent, so an unselected booster
			// reads as false.
			activeBoosters.TryGetValue(BoostersType.DOUBLE_JUMP, out result);
			return result > 0;
		}

		public bool HaveLeagueFury()
		{
			
			int result;
			// Same lookup as HaveDoubleJump: a missing key leaves result at 0 and returns false.
			activeBoosters.TryGetValue(BoostersType.LEAGUE_FURY, out result);
			return result > 0;
		}

		/// <summary>
		/// Needs hero1 and hero2, which InstantiateIntroHeroes creates in StartGame. It switches
		/// them from their intro animation to the run cycle, attaches IntroHerosScript to both,
		/// then lets a waiting boss start moving.
		/// </summary>
		public void IntroCompleted()
		{
			Runner.Instance.StartRunning();
			hero1.transform.GetChild(0).GetComponent<Animator>().Play("RunCycle");
			hero2.transform.GetChild(0).GetComponent<Animator>().Play("RunCycle");
			hero1.AddComponent<IntroHerosScript>();
			hero2.AddComponent<IntroHerosScript>();

			WakeBoss();
		}

		IEnumerator InitializeInternal (IConfig config)
		{
			BootGame();

			yield return null;
		}


		void PostLoadGame ()
		{
			StartCoroutine(PostLoadGameCoroutine());
		}

		/// <summary>
		/// While the tutorial is unfinished, plays the hero intro and waits each frame until
		/// introIsDone. Then it shows the HUD intro. In boss missions it also hides the top HUD and
		/// shows the boss bar in its hidden state.
		/// </summary>
		IEnumerator PostLoadGameCoroutine ()
		{
			if( Manager<FtueManager>.Instance.CurrentStep !=  EFtueStep.DONE )
			{
				GameManager.Instance.StartHeroIntro();

				while(!GameManager.Instance.introIsDone)
				{
					yield return null;
				}
			}

			IngameHudScreen.Instance.ShowIntro();

			if(currentMission.Mission_Type == Mission.MissionType.Boss)
			{
				IngameHudScreen.Instance.Top.SetActive(false);
				IngameHudScreen.Instance.BossProgressBar.gameObject.SetActive(true);
				IngameHudScreen.Instance.BossProgressBar.Hidebar();
			}
		}

		void SendSwrveUserProperties()
		{
			Dictionary<string, string> userAtr = new Dictionary<string, string>();
			
			userAtr["level"] = Manager<UserManager>.Instance.CurrentLevel.ToString();
			
			Swrve.Instance.UpdateUserProperties(userAtr);
		}

		/// <summary>
		/// Each handler removes itself from Preloader.OnLoaded before acting, so one subscription
		/// runs once. The tutorial HUD is shown until the tutorial reaches DONE, and the in-game
		/// HUD after that.
		/// </summary>
		static void LevelLoaded ()
		{
			Preloader.OnLoaded -= LevelLoaded;
			
			if( Manager<FtueManager>.Instance.CurrentStep !=  EFtueStep.DONE )
				UIManager.ShowView<FtueHudScreen>(ViewLayers.Main, null);
			else
				UIManager.ShowView<IngameHudScreen>(ViewLayers.Main, null);
			Framework.ObjectID.Refresh();
		}

		protected void EmptyLoaded()
		{
			// Unsubscribes itself first, so the game starts only once per subscription.
			Preloader.OnLoaded -= EmptyLoaded;
			
			StartGame();
		}

		protected override void OnSetMission ()
		{
			base.OnSetMission ();
			// Removing before adding leaves exactly one subscription, however many times a mission
			// is set.
			CharacterEmblem.OnEmblemCollected -= EmblemCollected;
			CharacterEmblem.OnEmblemCollected += EmblemCollected;
			// Clears the per-mission emblem record, so only an emblem collected in this mission
			// resets the counter.
			emblemCollectedType = null;
		}


		void ShowLogoTorrotor()
		{
			UIManager.ShowView<LogoTorrotorScreen>(ViewLayers.Main);
		}

		private GridBasedRunner.Hero emblemCollectedType = null;

		/// <summary>
		/// True only when this mission has not spawned an emblem yet and at least nbWithoutEmblem
		/// missions in a row ended without one. For example, a counter of 3 with a threshold of 3
		/// allows a spawn.
		/// </summary>
		public bool CanSpawnEmblem(int nbWithoutEmblem)
		{
			return !CurrentMission.EmblemSpawned && nbMissionWithoutEmblem >= nbWithoutEmblem;
		}

		/// <summary>
		/// Grants the emblem as soon as it is collected. The stored hero later tells
		/// UpdateWithoutEmblemMission to reset the counter.
		/// </summary>
		public void EmblemCollected(GridBasedRunner.Hero hero)
		{
			Manager<UserManager>.Instance.AddEmblem(hero, 1 );
			emblemCollectedType = hero;
		}

		[Framework.Inspect]
		public void StartHeroIntro()
		{
			// Each call starts a new intro and overwrites the stored handle.
			heroIntroCoroutine = StartCoroutine(HeroesIntro());
		}

		[Framework.Inspect]
		public void SkipHeroIntro()
		{
			// Acts only while an intro is running and unfinished. It stops click capture and runs
			// SkipHeroIntroCoroutine, which restores the main camera and the runner's visual that
			// the stopped intro would otherwise have restored.
			if(heroIntroCoroutine != null && !introIsDone)
			{
				StopCoroutine(heroIntroCoroutine);
				heroIntroCoroutine = null;
				catchIntroSkipClick = false;
				StartCoroutine(SkipHeroIntroCoroutine());
			}
		}

		bool catchIntroSkipClick;
		bool catchIntroSkipClickReady;

		#region Variables pour scene des 3 risitas

		GameObject hero1;
		GameObject hero2;
		#endregion

		private IEnumerator SkipHeroIntroCoroutine()
		{
			Runner.Instance.MainCameraOverrider.SetCameraOverride();
			
			Runner.Instance.VisualTransform.gameObject.SetActive(true);
			
			if(Boss.CurrentBoss != null)
			{
				if(IngameHudScreen.Instance.BossProgressBar != null)
				{
					IngameHudScreen.Instance.BossProgressBar.PointsCollected.Target = 0;
					// Next-attack mark at one third of boss life: a life of 300 gives about 100
					// (99.999). The intro sets the same three targets.
					IngameHudScreen.Instance.BossProgressBar.NextAttackLife.Target = Boss.CurrentBoss.Life * 0.33333f;
					IngameHudScreen.Instance.BossProgressBar.BossLife.Target = Boss.CurrentBoss.Life;
				}
			}
			introIsDone = true;
			yield return null;
		}

		void InstantiateIntroHeroes()
		{
			// Places the two intro heroes one lane width left and right of the origin, using the
			// grid width of the first module's pattern. It reads Team[1] and Team[2], so the team
			// needs at least three members.
			float lanesWidth = LevGen.Modules[0].Pattern.GridSizeWidth;
			//position de la hitbox
			Vector3 runnerPos = Runner.Instance.transform.position;

			hero1 = Instantiate(Instance.Team[1].CurrentCostume.GetVisualPrefab().Object, new Vector3(-lanesWidth, 0, -0), Quaternion.identity) as GameObject;
			hero2 = Instantiate(Instance.Team[2].CurrentCostume.GetVisualPrefab().Object, new Vector3(lanesWidth, 0, -0), Quaternion.identity) as GameObject;
			AllObjects.Add(hero1);
			AllObjects.Add(hero2);
		}

		/// <summary>
		/// Timeline: 2 s on the first hero, 2 s on the second, the runner's landing, then 0.3 s,
		/// idle, 1 s, the main camera with damping 0.5, and 2 s more. That is about 7.3 s before
		/// introIsDone. The runner's visual stays hidden during both hero shots.
		/// </summary>
		IEnumerator HeroesIntro() 
		{

			catchIntroSkipClick = true;
			catchIntroSkipClickReady = false;
			Runner.Instance.VisualTransform.gameObject.SetActive(false);
			
			IntroPlan1.SetCameraOverride();
			Animator animator1 = hero1.transform.GetChild(0).GetComponent<Animator>();
			animator1.Play("Intro");

			OverridableCamera.Instance.TargetPositionTracker = hero1.transform;
			OverridableCamera.Instance.TargetAimTracker = hero1.transform;


			yield return new UnityEngine.WaitForSeconds(2);

			Runner.Instance.HeightOffset = 20;
			
			IntroPlan2.SetCameraOverride();
			Animator animator2 = hero2.transform.GetChild(0).GetComponent<Animator>();
			animator2.Play("Intro");

			OverridableCamera.Instance.TargetPositionTracker = hero2.transform;
			OverridableCamera.Instance.TargetAimTracker = hero2.transform;

			yield return new UnityEngine.WaitForSeconds(2);

			Runner.Instance.VisualTransform.gameObject.SetActive(true);

			// Click capture ends once the runner is visible again, so the intro can be skipped
			// only during the two hero shots.
			catchIntroSkipClick = false;

			OverridableCamera.Instance.TargetAimTracker = Runner.Instance.transform;

			Runner.Instance.CurrentHero.CurrentCostume.PlaySuperheroLanding();

			yield return new WaitForSeconds(0.3f);

			if(Runner.Instance.HaveShield)
			{
				AudioManager.Play(AudioTag.SFX_SHIELD, false);
			}
			
			Runner.Instance.CurrentHero.CurrentCostume.PlayIdle();

			yield return new UnityEngine.WaitForSeconds(1);

			Runner.Instance.MainCameraOverrider.SetCameraOverride();
			OverridableCamera.Instance.AimPositionVector.Damping = 0.5f;
			OverridableCamera.Instance.TargetPositionVector.Damping = 0.5f;

			yield return new UnityEngine.WaitForSeconds(2);

			// The boss bar targets are set only when the mission has a spawned boss instance.
			if(GameManager.Instance.CurrentMission.BossIstance != null)
			{
				IngameHudScreen.Instance.BossProgressBar.PointsCollected.Target = 0;
				IngameHudScreen.Instance.BossProgressBar.NextAttackLife.Target = Boss.CurrentBoss.Life * 0.33333f;
				IngameHudScreen.Instance.BossProgressBar.BossLife.Target = Boss.CurrentBoss.Life;
			}

			Runner.Instance.MainCameraOverrider.SetCameraOverride();
			
			introIsDone = true;
		}

		public void LoadGame()
		{
			// Runs the whole load inside a manual loading-screen transition.
			LoadingScreen.ManualTransition(LoadGameCoroutine());
		}

		/// <summary>
		/// Order matters: preload boss references, start the game, wait for gameIsReady (set at the
		/// end of StartGame), show the HUD, wait for hudIsReady, then PostLoadGame.
		/// </summary>
		IEnumerator LoadGameCoroutine()
		{
			LoadBossFight(true);
			
			Instance.StartGame();

			while(!gameIsReady)
			{
				yield return null;
			}
			
			if( Manager<FtueManager>.Instance.CurrentStep !=  EFtueStep.DONE )
				UIManager.ShowView<FtueHudScreen>(ViewLayers.Main, null);
			else
				UIManager.ShowView<IngameHudScreen>(ViewLayers.Main, null);

			while (!IngameHudScreen.hudIsReady) {
				yield return null;
			}
			PostLoadGame();
		}

		/// <summary>
		/// Static flag that LoadGameCoroutine polls. StartGame sets it and StopGame clears it.
		/// </summary>
		public static bool gameIsReady = false;
		
		public override void StartGame() // charger, initialiser, démaré une instance de jeu (level)
		{

			base.StartGame();

			// Boss missions play the boss-approach music. Other missions loop the level music of
			// the chapter's villain.
			if(currentMission.Mission_Type == Mission.MissionType.Boss)
			{
				AudioManager.Play(AudioTag.MUSIC_BOSS_APPROACH, true);
			}
			else
			{
				VillainData data = Manager<VillainManager>.Instance.GetVillainDataFromType(CurrentChapter.VillainType);
				AudioManager.Play(data.LevelMusic, true);
			}

			ResetTeamPower();
			
			// The runner is invincible while the tutorial step's integer value is below INTRO_3.
			Runner.Instance.IsInvincible = (int) Manager<FtueManager>.Instance.CurrentStep < (int) EFtueStep.INTRO_3;
			
			BossFight.isFighting = false;
			
			UIManager.CloseAllViewOfType<ChallengesRecapScreen>();
			
			GridBasedRunner.RunnerGameManager.Instance.CameraFollow = this.CameraFollow;
			// Added on every StartGame. StopGame removes the OnRun handler and both HUD handlers.
			GridBasedRunner.Runner.Instance.OnRun += GetTravelValue;

			// Writes the field directly, so no power-percentage event fires on this reset.
			currentPower = 0;
			
			if( Manager<FtueManager>.Instance.CurrentStep !=  EFtueStep.DONE )
				UIManager.ShowView<FtueHudScreen>(ViewLayers.Main, null);
			else
				UIManager.ShowView<IngameHudScreen>(ViewLayers.Main, null);

			
			IngameHudScreen.OnNoRevive += MissionFailed;
			IngameHudScreen.OnCompleteClosed += EndMissionComplete;
			
			RunnerGameManager.Runner.OnJump += PlayJumpFx;
			// Double jump is allowed only when that booster was selected.
			RunnerGameManager.Runner.CanDblJump = HaveDoubleJump();
			
			// Consumes one unit from the inventory for each selected booster and applies its
			// effect.
			ActivateBoosters();
			
			if(this.currentMission.Mission_Type == Mission.MissionType.Boss)
			{
				// The boss is spawned far ahead at z 999999 with a target speed of 0. Its grid
				// coordinates are set 5 rows ahead of the runner, and WakeBoss later gives it the
				// runner's speed.
				GameObject boss = Instantiate( currentMission.BossPrefab.gameObject, Vector3.forward * 999999f, Quaternion.identity) as GameObject;
				AllObjects.Add(boss);
				boss.name = "Boss";
				
				this.currentMission.BossIstance = boss.GetComponent<Boss>();
				this.currentMission.BossIstance.CurrentModule = Runner.Instance.CurrentModule;
				this.currentMission.BossIstance.Coord = Runner.Instance.Coord + new IntVector3(0,0,5);
				this.currentMission.BossIstance.speed.Target = 0;
			}
			
			// Intro heroes are created here, so HeroesIntro and IntroCompleted can use them.
			InstantiateIntroHeroes();
			gameIsReady = true;
			bool haveShield = Runner.Instance.HaveShield;
			StartCoroutine(ClearSomeGpiOnTheFirstPattern());
		}

		private IEnumerator ClearSomeGpiOnTheFirstPattern()
		{
			// After 0.1 s, destroys the GPI components in lanes 0 to 2 and rows 0 to 14 at height
			// 0 of the current module's pattern. Empty cells are skipped.
			yield return new WaitForSeconds(0.1f);

			int gridZ = 0;
			while(gridZ < 15)
			{
				for(int gridX = 0; gridX< 3; gridX++)
				{
					RunnerGPI gpi = Runner.Instance.CurrentModule.Pattern.GetGpiAtCoord(gridX,0, gridZ);
					if(gpi == null)
						continue;
					
					Destroy(gpi);
				}
				gridZ++;
			}
		}

		public void ActivateBoosters ()
		{
			// League fury makes every living hero's power ready, and shield gives the runner a
			// shield. Any other booster is only removed from the inventory here.
			foreach (KeyValuePair<BoostersType, int> kpv in activeBoosters)
			{
				Framework.Manager<BoosterInventoryManager>.Instance.RemoveBooster(kpv.Key, 1);
				if (kpv.Key == BoostersType.LEAGUE_FURY)
				{
					SetLeagueFury();
				}
				else if (kpv.Key == BoostersType.SHIELD)
				{
					int heroNum = UnityEngine.Random.Range (0, Team.Length);
					Runner.Instance.HaveShield = true;
				}
			}
		}

		public void AddBooster(BoostersType boosterType)
		{
			// Duplicates are ignored, so each booster type appears at most once, with value 1.
			if(activeBoosters.ContainsKey(boosterType))
				return;
			
			activeBoosters.Add(boosterType, 1);
		}
		
		public void RemoveBooster(BoostersType boosterType)
		{
			// Removing a booster that is not selected does nothing.
			if(!activeBoosters.ContainsKey(boosterType))
				return;
			
			activeBoosters.Remove(boosterType);
		}
		
		/// <summary>
		/// Makes the current power ready for living members only. It then reports the charge count
		/// needed by Team[0]'s league fury power to UserManager.
		/// </summary>
		public void SetLeagueFury()
		{
			for (int j = 0; j < Team.Length; j++)
			{
				if (Team[j].IsAlive)
				{
					Team[j].CurrentPower.SetCooldownReady();
				}
			}

			LeagueFuryPower lfp = Team[0].leagueFuryPower as LeagueFuryPower;
			Manager<UserManager>.Instance.UpdateLeagueFuryCharge(lfp.NbPowerNeeded);
		}


		/// <summary>
		/// OnRun handler that adds each reported distance to the current mission. The distance is
		/// ignored when there is no mission.
		/// </summary>
		private void GetTravelValue(object sender, float value)
		{
			if (CurrentMission != null)
			{
				CurrentMission.DistanceTraveled += value;
			}
		}
		
		/// <summary>
		/// After the base class handles the death, the team-dead sequence starts only when no
		/// member is left alive.
		/// </summary>
		protected override void TeamMemberDied (object heroObject)
		{
			base.TeamMemberDied (heroObject);
			
			if(IsTeamAlive )
				return;
			
			StartCoroutine(TeamDeadCoroutine());
		}

		/// <summary>
		/// Removes the runner's shield and resets each member's current-power cooldown, skipping
		/// members without a current power.
		/// </summary>
		public override void ReviveTeam()
		{
			for (int j = 0; j < Team.Length; j++)
			{
				Runner.Instance.HaveShield = false;
				if (Team[j].CurrentPower != null)
				{
					Team[j].CurrentPower.ResetCooldown();
				}
			}
		}


		/// <summary>
		/// Members without a current power are skipped entirely. For the others, every power, the
		/// activate power and the league fury power have their cooldown reset and are marked
		/// unused, and active skills are cleared.
		/// </summary>
		protected void ResetTeamPower( )
		{
			for (int j = 0; j < Team.Length; j++)
			{
				if (Team[j].CurrentPower != null)
				{
					Team[j].CurrentPower.ResetCooldown();
					Team[j].CurrentPower.IsInUse = false;
					
					Team[j].ActivatePower.ResetCooldown();
					Team[j].ActivatePower.IsInUse = false;
					
					Team[j].ActiveSkillList.Clear();

					Team[j].leagueFuryPower.ResetCooldown();
					Team[j].leagueFuryPower.IsInUse = false;
					
					for (int i = 0; i < Team[j].Powers.Count; i++)
					{
						Team[j].Powers[i].ResetCooldown();
						Team[j].Powers[i].IsInUse = false;
					}
				}
				
			}
		}

		/// <summary>
		/// Stops the runner, fades the screen to black with damping 0.5 and hides the HUD. After 2
		/// s it raises OnTeamWiped.
		/// </summary>
		IEnumerator TeamDeadCoroutine()
		{
			Runner.Instance.Speed.Target = 0;
			Runner.Instance.CurrentHero.ActivatePower.Use(); //HACk
			
			OverridableCamera.Instance.ViewBlockerColor = Color.black;
			OverridableCamera.Instance.ViewBlockerOpacity.Target = 1f;
			OverridableCamera.Instance.ViewBlockerOpacity.Damping = 0.5f;
			
			if(IngameHudScreen.Instance != null)
				IngameHudScreen.Instance.SetAllOff();
			
			yield return new WaitForSeconds(2f);
			
			if(OnTeamWiped != null)	
				Instance.OnTeamWiped();
		}

		/// <summary>
		/// End-of-mission lineup. It centres the runner on lane 1 (dashing right from lane 0 or
		/// left from lane 2), strips powers and GPIs, stops and disables the runner, turns it to
		/// face backwards and switches to the win camera. Then up to two other heroes appear one
		/// second apart.
		/// </summary>
		IEnumerator ShowRemainingHerosCooutine()
		{
			//if players are still here, print them in the world somewhere in the back, playing celebration reel

			if(Runner.Instance == null)
				yield break;
			
			//check if player is on a side, dash in the middle as fast as possible
			
			if(Runner.Instance.Coord.X == 0)
			{
				Runner.Instance.DashRight();
			}
			
			if(Runner.Instance.Coord.X == 2)
			{
				Runner.Instance.DashLeft();
			}

			// A finish line counts only when a goal prefab exists and is not named NoFinishLine.
			bool endCapPresent = Instance.currentMission.MissionbGoalPrefab != null;

			if(endCapPresent && Instance.currentMission.MissionbGoalPrefab.name == "NoFinishLine")
				endCapPresent = false;

			Runner.Instance.CurrentHero.leagueFuryPower.Deactivate();
			Runner.Instance.CurrentHero.DeactivatePowers();
			RunnerGPI.DestroyAllGpis();

			Runner.Instance.HeightOffset = 0f;
			Runner.Instance.Coord.X = 1;
			if (Runner.Instance != null)
			{
				Runner.Instance.StopRunning();
			}

			Runner.Instance.enabled = false;

			//move the runner forward at the end position of the mission
			Vector3 runnerPos = Runner.Instance.transform.position;

			if(endCapPresent)
			{
				// With a finish line, the runner is moved 55 units past it. Otherwise it keeps its
				// z and is centred at x 0.
				Runner.Instance.transform.position  = FinishLineGo.transform.position + Vector3.forward * 55;
			}
			else
			{
				Runner.Instance.transform.position  = new Vector3(0, 0, runnerPos.z);
			}

			if(EndMissionTokenFx != null)
			{
				Instantiate(EndMissionTokenFx, Runner.Instance.transform.position, Quaternion.identity);
			}

			Runner.Instance.transform.rotation = Quaternion.Euler(0, 180,0);
			Runner.Instance.CurrentHero.CurrentCostume.animator.Play("Idle_Standing");

			Runner.Instance.CanControl = false;            

			Instance.WinCamera.SetCameraOverride();

			float LanesWidth = GridBasedRunner.LevGen.Modules[0].Pattern.GridSizeWidth;
			Vector3 RunnerPos = Runner.Instance.transform.position;

			Vector3 RunnerDist = Vector3.forward * Runner.Instance.transform.position.z;

			List<int> ToDisplayHeros = new List<int>();

			// Heroes are added only while the tutorial is unfinished, each living and not the
			// current hero. With no entries the coroutine ends before spawning anyone.
			if( Manager<FtueManager>.Instance.CurrentStep !=  EFtueStep.DONE  )
			{
				if(Instance.Team[0].IsAlive && Instance.Team[0] != Runner.Instance.CurrentHero)
					ToDisplayHeros.Add(0);

				if(Instance.Team[1].IsAlive && Instance.Team[1] != Runner.Instance.CurrentHero)
					ToDisplayHeros.Add(1);

				if(Instance.Team[2].IsAlive && Instance.Team[2] != Runner.Instance.CurrentHero)
					ToDisplayHeros.Add(2);
			}
			
			if(ToDisplayHeros.Count > 2)
			{ 
				yield break;
			} 

			if(ToDisplayHeros.Count == 0)
			{
				yield break;
			}
			
			yield return new WaitForSeconds(1);
			
			// Heroes are placed a quarter lane width either side of centre and 1 unit ahead of the
			// runner. For example, a width of 4 puts them at x -1 and x 1, at the runner's z plus
			// 1.
			GameObject hero1 = Instantiate(Instance.Team[ToDisplayHeros[0]].CurrentCostume.GetVisualPrefab().Object, new Vector3(-LanesWidth*0.25f, 0, 1) + RunnerDist, Quaternion.Euler(0, 180,0)) as GameObject;
			Animator animator1 = hero1.transform.GetChild(0).GetComponent<Animator>();
			
			animator1.Play("Intro");

			if(EndMissionTokenFx != null)
				Instantiate(EndMissionTokenFx, hero1.transform.position, Quaternion.identity);
			if(ToDisplayHeros.Count == 1)
				yield break;

			yield return new WaitForSeconds(1);

			GameObject hero2 = Instantiate(Instance.Team[ToDisplayHeros[1]].CurrentCostume.GetVisualPrefab().Object, new Vector3(LanesWidth*0.25f, 0, 1) + RunnerDist, Quaternion.Euler(0, 180,0)) as GameObject;
			
			Animator animator2 = hero2.transform.GetChild(0).GetComponent<Animator>();
			animator2.Play("Intro");

			if(EndMissionTokenFx != null)
				Instantiate(EndMissionTokenFx, hero2.transform.position, Quaternion.identity);

			yield return new WaitForSeconds(1);
		}

		public void ShowRemainingHeros()
		{
			StartCoroutine(ShowRemainingHerosCooutine());
		}

		public void ShowMissionResultScreen()
		{
			// Shows the result screen and updates the persisted mission-without-emblem counter.
			MissionResultInfo info = new MissionResultInfo(this.currentMission);
			UIManager.ShowView<MissionResultScreen>(ViewLayers.Main, info);
			UpdateWithoutEmblemMission();
		}

		private void UpdateWithoutEmblemMission()
		{
			// Called only on non-boss endings, both success and failure. Boss endings go to the
			// newspaper screen and leave the counter alone.
			if(emblemCollectedType != null)
			{
				// The emblem was given when it was collected. Collecting an emblem resets the
				// counter; every other finished mission adds one, and the value is saved to the
				// profile each time.
				nbMissionWithoutEmblem = 0;
				emblemCollectedType = null;
			}
			else
			{
				nbMissionWithoutEmblem++;
			}

			Framework.Core.Preference.ActiveProfile.SetValue(NB_MISSION_WITHOUT_EMBLEM, nbMissionWithoutEmblem);
		}

		/// <summary>
		/// On success, boss missions show the newspaper and other missions show the result screen.
		/// </summary>
		protected override void EndMissionComplete ()
		{
			base.EndMissionComplete ();
			
			if(currentMission.Mission_Type == Mission.MissionType.Boss)
				ShowNewspaperScreen(currentMission);
			else
				ShowMissionResultScreen();
		}

		void ShowNewspaperScreen(Mission mission)
		{
			VillainData villainData =  Manager<VillainManager>.Instance.GetVillainDataFromType(mission.Chapter.VillainType);

			NewspaperData newspaperData;
			NewspaperViewInfo newspaperViewInfo ;

			// A completed boss mission shows the villain's Captured page with the success sound.
			// Otherwise it shows the Fled page with the fail sound.
			if( mission.IsCompleted	)
			{
				newspaperData = villainData.NewspaperData[NewspaperData.NewspaperItems.Captured];
				newspaperViewInfo = new NewspaperViewInfo(newspaperData, AudioTag.SFX_NEWSPAPER_SUCCESS);
			}
			else
			{
				newspaperData = villainData.NewspaperData[NewspaperData.NewspaperItems.Fled];
				newspaperViewInfo = new NewspaperViewInfo(newspaperData, AudioTag.SFX_NEWSPAPER_FAIL);
			}

			UIManager.ShowView<NewspaperScreen>(ViewLayers.Prompt, newspaperViewInfo);
		}

		/// <summary>
		/// Profile key under which the mission-without-emblem counter is saved and restored.
		/// </summary>
		private const string NB_MISSION_WITHOUT_EMBLEM = "nbMissionWithoutEmblem";

		#region Boss things

		/// <summary>
		/// Touches the preload references only in boss missions. Passing true copies the chapter
		/// ambiance environment and actor, and false clears them.
		/// </summary>
		public void LoadBossFight(bool load)
		{
			if(Instance.CurrentMission.Mission_Type == Mission.MissionType.Boss )
			{
				if(load )
				{
					PreloadedBossEnv = Instance.CurrentChapter.Ambiance.BossEnvironement;
					PreloadedBossActor = Instance.CurrentChapter.Ambiance.BossActorPrefab;
				}
				else
				{
					PreloadedBossEnv = null;
					PreloadedBossActor = null;
				}
			}
		}
		
		/// <summary>
		/// Returns without effect when there is no boss or the HUD has no boss bar.
		/// </summary>
		void WakeBoss()
		{
			if(Boss.CurrentBoss == null)
				return;
			
			if(IngameHudScreen.Instance.BossProgressBar == null)
				return;
			
			// find the boss and have him run
			if(Instance.CurrentMission.BossIstance.speed.Target < 0.01f)
			{
				// Only a boss that is nearly stopped (target speed below 0.01) gets the runner's
				// target speed, so a boss already moving is left unchanged.
				Instance.CurrentMission.BossIstance.speed.Target = Runner.Instance.Speed.Target;
			}
		}
		#endregion

		/// <summary>
		/// On failure, boss missions show the newspaper. Other missions move to the result screen
		/// through a loading transition and update the emblem counter.
		/// </summary>
		public override void MissionFailed ()
		{
			base.MissionFailed ();
			
			if (currentMission.Mission_Type == Mission.MissionType.Boss)
				ShowNewspaperScreen(currentMission);
			else
			{
				MissionResultInfo info = new MissionResultInfo(this.currentMission);
				LoadingScreen.TransitionTo(typeof(MissionResultScreen), ViewLayers.Main, info, false);
				UpdateWithoutEmblemMission();
			}
		}

		public void BootGame()
		{
			// Only shows the splash screen on the modal layer.
			UIManager.ShowView<SplashScreen>(ViewLayers.Modal);
			
		}
		
		public override void StopGame()
		{
			// Undoes the per-mission setup of StartGame: flags, the distance handler, boosters,
			// HUD handlers, spawned objects and boss preload.
			base.StopGame ();
			
			// Stopping music and free his instance
			AudioManager.Stop(AudioTag.SFX_LOBO_LOOP, false);

			// Reset mission status
			introIsDone = false;
			gameIsReady = false;

			// The distance handler is removed only when a runner still exists.
			if(Runner.Instance != null)
				Runner.Instance.OnRun -= GetTravelValue;

			activeBoosters.Clear();

			IngameHudScreen.OnNoRevive -= MissionFailed;
			IngameHudScreen.OnCompleteClosed -= EndMissionComplete;
			Spawner.DestroyAllSpawned();

			// Gestion du preload du boss
			LoadBossFight(false);
		}

		/// <summary>
		/// Concrete type for the booster-to-count map held in activeBoosters.
		/// </summary>
		private class BoostersDictionary : Framework.Core.UDictionary<BoostersType, int>
		{
		}
	}
}
