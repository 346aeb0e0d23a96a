/*
 * Runs one mission attempt from setup to teardown. StartGame builds the run in a fixed order:
 * ambiance, runner, camera, skybox, team, mission reset, level generator sections, first hero,
 * goal marker, then counters and OnStartGame. While running, the runner's OnModuleFinished calls
 * SpawnSection to keep feeding the level generator until the mission distance or a boss fight is
 * reached. Scene objects created here are tracked in the static AllObjects list so
 * DestroyAllObjects can remove them together. Setting CurrentMission relays the mission's
 * complete, failed and distance-run-out events through this manager's own events, and StopGame
 * undoes the team death hooks and restores the heroes.
 */
using System;
using System.Collections.Generic;

using Framework;
using Framework.Utilities;

using UnityEngine;


namespace GridBasedRunner
{
	public class RunnerGameManager : Manager<RunnerGameManager>
	{
		#region Variables
		public event GenericEventHandler OnCurrentMissionComplete;
		public event GenericEventHandler OnCurrentMissionFailed;

		public event GenericEventHandler OnEndModules;

		public event ObjectEventHandler OnRunnerGpiDestroyed;
		
		public event ObjectEventHandler OnRunnerGpiUsed;
		
		public event GenericEventHandler OnStartGame;
    	
    	public event GenericEventHandler TeamChanged;

		/// <summary>
		/// Static, so it is shared by every instance. The goal marker, skybox, gameplay camera and
		/// the module behind the start are added to it. StartGame clears it without destroying
		/// anything; DestroyAllObjects destroys the entries.
		/// </summary>
		public static List<GameObject> AllObjects = new List<GameObject>();

		/// <summary>
		/// Searches the scene for an object named "GameManager" on every access and reads this
		/// component from it, so that object must exist with this component attached.
		/// </summary>
		public static RunnerGameManager Instance
		{
			get
			{
                return GameObject.Find("GameManager").GetComponent<RunnerGameManager>();
			}
		}

		public static Runner Runner
		{
			get
			{
				return Runner.Instance;
			}
		}
		
		public int AbilityUseCount 
		{
			get
			{
				return abilityUseCount;
			}
		}
		
		public Chapter CurrentChapter
		{
			get
			{
				return currentChapter;
			}
			
			set
			{
				currentChapter=value;
			}
		}
		
		public Mission CurrentMission
		{
			get
			{
				return currentMission;
			}

			// Assigning through this setter is what wires the mission's events via OnSetMission;
			// writing the public currentMission field directly skips that wiring.
			set
			{
				currentMission = value;
				OnSetMission();
			}
		}
		
		/// <summary>
		/// Walks the team in array order and returns the first living hero, e.g. [dead, alive,
		/// alive] gives index 1; returns null once every member is dead.
		/// </summary>
		public Hero FirstAvalaibleHeroInTeam
		{
			get
			{
				for(int i = 0; i < Team.Length; i++)
				{	
					if(Team[i].IsAlive)
					{
						return Team[i];
					}
				}
				
				return null;
			}
		}
		
		public bool IsTeamAlive
		{
			get
			{
				for(int i = 0; i < Team.Length; i++)
				{	
					if(Team[i].IsAlive)
					{
						return true;
					}
				}
				
				return false;
			}
		}

		public int PowerUseCount 
		{
			get
			{
				return powerUseCount;
			}
		}

		public int ReviveUseCount 
		{
			get
			{
				return reviveUseCount;
			}
		}
		
		public Hero[] Team
		{
			get
			{
				return team;
			}
			
			// Only replacing the whole array raises TeamChanged; changing elements of the returned
			// array in place does not.
			set
			{
				team=value;
				
				if(TeamChanged!=null) TeamChanged ();
			}
		}

		#endregion

		#region Accessors
		public int BlindBags;
		public int TotalMissionTried = 0;
		public GameObject BossFightPrefab;
		public Framework.OverridableCamera Cam;
		public CameraFollow CameraFollow;
		public GameObject EndMissionTokenFx;
		public GameObject InGameCameraPrefab;
		public bool IsPaused;
		public GameObject FinishLinePrefab;

		[HideInInspector]
		public GenericEventHandler OnPlayerDie;
		[HideInInspector]
		public GenericEventHandler OnPlayerLose;
		[HideInInspector]
		public GenericEventHandler OnPlayerRecover;
		[HideInInspector]
		public GenericEventHandler OnStartLevel;

		public Material PostFXMat;
		public bool UseGodMode;

		protected int nbMissionWithoutEmblem = 0;

		public Chapter currentChapter;
		public Mission currentMission;
		[SerializeField]
		private Hero[] team = new Hero[3];
		
		protected GameObject FinishLineGo;

		private int abilityUseCount = 0;
		private int powerUseCount = 0;
		private int reviveUseCount = 0;

		#endregion

		#region Functions
		/// <summary>
		/// Entries that Unity already destroyed compare equal to null and are skipped; the list is
		/// emptied afterwards either way.
		/// </summary>
		public static void DestroyAllObjects ()
		{
			for (int i = 0; i < AllObjects.Count; i++)
			{
				GameObject go = AllObjects [i];
				
				if (go!=null)
				{
					Destroy (go.gameObject);
				}
			}
			
			AllObjects.Clear();
		}

		public void AbilityUsed()
		{
			abilityUseCount++;
		}
		
		public void GpiDestroyed(RunnerGPI gpi)
		{
			// Gpi destruction is not reported once the whole team is dead or the runner has
			// stopped.
			if (!IsTeamAlive || !Runner.Instance.IsRunning)
				return;
			
			if(OnRunnerGpiDestroyed!=null)OnRunnerGpiDestroyed(this, gpi);
		}
		
		public void GpiUsed(RunnerGPI gpi)
		{
			if(OnRunnerGpiUsed!=null)OnRunnerGpiUsed(this, gpi);
		}
		
		public virtual void MissionComplete()
		{
			if(OnCurrentMissionComplete!=null)OnCurrentMissionComplete();
		}
		
		public virtual void MissionFailed()
		{
			if(OnCurrentMissionFailed!=null)OnCurrentMissionFailed();
		}
		
		// The run reached the end of the mission's track without its goal.
		void EndModules()
		{
			if(OnEndModules!=null)OnEndModules();
		}
		
		public void PowerUsed()
		{
			powerUseCount++;
		}
		
		public void ResetSkillsTeam()
		{
			for(int i = 0; i < Team.Length; i++)
			{
				Team[i].ResetSkills();
			}
		}
		
		//if all team is dead, revive the current hero
		public void ReviveLastCharacter()
		{
			// Only acts when no team member is alive; the runner's current hero is revived, not
			// the rest of the team.
			if (IsTeamAlive)
			{
				return;
			}
			
			Runner.CurrentHero.Revive();
		}
		
		public virtual void ReviveTeam()
		{
			for(int i = 0; i < Team.Length; i++)
			{
				Team[i].IsAlive=true;
			}
		}
		
		public void ReviveUsed()
		{
			reviveUseCount++;
		}
		
		// Called when starting the current mission
		public virtual void StartGame()
		{
			// Order matters: Runner.Instanciate must come before the handler hook, camera and
			// skybox, which all read Runner.Instance.transform, and the level generator must be
			// set up before Runner.CurrentModule reads LevGen.Modules[0].
			TotalMissionTried++;
			
			//clear the all object in the game manager
			AllObjects.Clear();

            // initialize/spawn the ambiance
            Framework.AmbienceManager.SetAmbience(CurrentChapter.Ambiance);

			//instanciate the runner
			Runner.Instanciate();
			
			// SpawnSection then runs each time the runner finishes a module, so track keeps being
			// generated ahead of it.
			Runner.Instance.OnModuleFinished += SpawnSection;
			Runner.Instance.HaveShield = false;
			
			//create camera
			SetGamePlayCamera();
			
			//generate the skybox for the game
			AddSkyBox();
			
			//init the team for the game startup
			InitTeamForGamePlay();
			
			//initalize the current mission for gameplay
			CurrentMission.ResetMission();
			CurrentMission.Attemps++;
			
			//create level gen and add some section at beginning
			SetupLevGenAndAddSomeSections();
			
			//first character is activated
			Team[0].Activate();
			
			Runner.CurrentModule=LevGen.Modules[0];
			Runner.Instance.Coord.Z=0;
			
			AddGoalPrefab();
			
			// The per-run usage counters are zeroed only after setup, so the next run starts its
			// counts from zero.
			reviveUseCount = 0;
			abilityUseCount = 0;
			powerUseCount = 0;
			
			//call OnStartGame
			if(OnStartGame!=null)OnStartGame ();
		}
		
		//called when leaving game manager
		public virtual void StopGame()
		{
		    // Challenges are saved and a collection is forced before the runner check, so this
		    // happens even when no run exists.
		    Framework.Manager<IXSARIA.ChallengeManager>.Instance.SaveChallenges();

		    System.GC.Collect();

			if (Runner.Instance==null)
			{
				return;
			}
			
			for(int i = 0; i < Team.Length; i++)
			{		
				// Both death handlers are detached here so the next InitTeamForGamePlay, which
				// adds them again, does not leave each hero with duplicate subscriptions.
				Team[i].OnDie-=CharacterDied;
				Team[i].OnDie-=TeamMemberDied;	
			}
			
			ReviveTeam();			//revive all characters
			ResetSkillsTeam();	//reset skils cooldown and usage
			IsPaused = false;
		}

		protected void AddGoalPrefab()
		{
			// Uses the mission's own goal prefab when it has one, otherwise the shared finish
			// line, and places it DistanceToTravel along forward, e.g. 500 puts it at z = 500.
			bool useMissionGoal 		 = currentMission.MissionbGoalPrefab != null;
			FinishLineGo = Instantiate(useMissionGoal ? currentMission.MissionbGoalPrefab : FinishLinePrefab);
			FinishLineGo.transform.position = (CurrentMission.DistanceToTravel)*Vector3.forward;
			AllObjects.Add(FinishLineGo);
		}
		
		protected virtual void CharacterDied(object o)
		{
			Hero hero = o as Hero;
			
			// When a hero dies, the next living hero in team order is activated; if none is left,
			// nothing happens here.
			if(FirstAvalaibleHeroInTeam != null)
			{
				FirstAvalaibleHeroInTeam.Activate();
			}
		}

		protected virtual void EndMissionComplete()
		{
		}

		protected virtual void OnSetMission()
		{
			// Each handler is removed before being added so assigning the same mission again
			// leaves one subscription per event, not two.
			currentMission.OnMissionComplete -= MissionComplete;
			currentMission.OnMissionComplete += MissionComplete;
			
			currentMission.OnMissionFailed	 -= MissionFailed;
			currentMission.OnMissionFailed 	 += MissionFailed;

			currentMission.OnDistanceRunOut -= EndModules;
			currentMission.OnDistanceRunOut += EndModules;

			currentMission.EmblemSpawned = false;
		}

		protected void SpawnSection()
		{
			// Switches to filler sections once spawned distance passes DistanceToTravel minus 10
			// (for 500, beyond 490) or a boss fight has started. Filler is a copy of pool module 0
			// when the mission has no goal prefab, otherwise an empty object, each given a Module
			// with length 150 and an empty Pattern.
			if (LevGen.TotalSpawnedDistance>CurrentMission.DistanceToTravel - 10 || (IXSARIA.Boss.CurrentBoss!=null && IXSARIA.Boss.CurrentBoss.BossFightStarted))
			{
				GameObject go = null;
				
				if(CurrentMission.MissionbGoalPrefab == null)
				{
					go		  = Instantiate (currentChapter.LevelData.ModulePool.Modules [0].gameObject);
				}
				else
				{
					go		  = new GameObject("EmptyModule");
				}
				
				GameObject patternObject = new GameObject("EmptyPattern");
				
				LevGen.Section sect = new LevGen.Section ();
				Module module 		= go.AddComponent< Module> ();
				Pattern pattern 	= patternObject.AddComponent<Pattern> ();
				sect.Module         = module;
				sect.Module.LengthIfNoSpline = 150;
				sect.Pattern 	    = pattern;
				
				LevGen.Spawn (sect);
			}
			else
			{	
                // With no override list, the mission's lobo pattern is spawned once if it has one,
                // and every later section is spawned with a null pattern.
                if (currentMission.PatternOverride==null || currentMission.PatternOverride.Count==0)
                {
                    
                    if(!currentMission.SpawnedAtLeastOneLobo)
                    {
                        if (currentMission.LoboPattern)
                        {
                            LevGen.Spawn(currentMission.LoboPattern);
                            currentMission.SpawnedAtLeastOneLobo = true;
                        }
                        else
                            LevGen.Spawn(null);
                    }	
                    else
                        LevGen.Spawn (null);

				}
				else
				{
                    // The override index follows the spawn count, clamped to the list, e.g. with 3
                    // overrides spawns 0, 1 and 2 use their own entry and every later spawn reuses
                    // the last.
                    LevGen.Spawn(currentMission.PatternOverride[Mathf.Clamp(LevGen.SpawnedNum, 0, currentMission.PatternOverride.Count - 1)]);
				}
			}
		}

		protected virtual void Start()
		{
		}

		protected virtual void TeamMemberDied(object heroObject)
		{
			if (IsTeamAlive)
			{
				return;
			}
		}

		protected virtual void Update()
		{
		}
		
		void AddSkyBox()
		{
			// The skybox is parented to the runner and reset to its local origin so it travels
			// with the runner.
			GameObject go =  GameObject.Instantiate(CurrentChapter.Environement.SkyBoxRef.Object);
			
			go.AddComponent<ForceHeight>();
			go.transform.parent=Runner.Instance.transform;
			go.transform.ResetLocalPosition();
			
			AllObjects.Add(go);
		}
		
		void InitTeamForGamePlay()
		{
			for(int i = 0; i < Team.Length; i++)
			{				
				//attach event on death
				Team[i].OnDie+=CharacterDied;	
				Team[i].OnDie+=TeamMemberDied;
				
				//reset to default
				Team[i].IsAlive=true;
			}
			
			//reset to default
			ResetSkillsTeam();
		}
		
		void SetGamePlayCamera()
		{
			// The gameplay camera starts 10 units behind the runner looking at it; the prefab
			// supplies culling mask and clip planes, its transform is handed over as
			// TotalOverrideCamera, and its own Camera is disabled further down so only Cam
			// renders.
			Cam									= OverridableCamera.CreateInstance(Runner.Instance.transform.position-Vector3.forward*10,Runner.Instance.transform.position,Vector3.up*999999);
			GameObject go						= Instantiate(InGameCameraPrefab);
			CameraFollow						= go.GetComponent<CameraFollow>();
			CameraFollow.Target					= Runner.Instance.transform;
			Cam.TotalOverrideCamera				= go.transform;
			Cam.Camera.cullingMask				= go.GetComponent<Camera>().cullingMask;
            
            // Since we have a custom camera swing
            Cam.SetAllDampers(0.01f);
			
			// The view blocker starts fully opaque and moves toward 0, so the scene fades in at
			// the start of the run.
			Cam.ViewBlockerOpacity.Value		= 1f;
			Cam.ViewBlockerOpacity.Damping		= 1f;
			Cam.ViewBlockerOpacity.Target		= 0f;
			
			Cam.Camera.fov						= 87;
			Cam.Camera.depth					= 1;
			
			Cam.Camera.farClipPlane				= go.GetComponent<Camera>().farClipPlane;
			Cam.Camera.nearClipPlane			= go.GetComponent<Camera>().nearClipPlane;
			
			// CameraClearFlags is Depth instead of Skybox: the skybox has to match the game world, not be hard-coded into the camera
			Cam.Camera.clearFlags				= CameraClearFlags.Depth;
			
			CameraFollow.GetComponent<Camera>().enabled	= false;
			
			AllObjects.Add(go);
		}
		
		void SetupLevGenAndAddSomeSections()
		{
			LevGen.SetOptions(CurrentChapter,CurrentMission);
			LevGen.ResetAll();
			LevGen.DifficultyRange=CurrentChapter.DifficultyRange;
			
			// At most two sections are spawned up front: ModuleCount 1 gives 1, 5 gives 2, 0 gives
			// none.
			int NumPatternsToSpawn = CurrentMission.ModuleCount<2 ? CurrentMission.ModuleCount : 2;
			
			// A copy of pool module 0 is placed 150 units behind the start so there is track
			// behind the runner before the first spawned section.
			GameObject go = Instantiate(currentChapter.LevelData.ModulePool.Modules[0].gameObject,Vector3.forward*-150,Quaternion.identity);
			AllObjects.Add(go);
			
			for(int i = 0; i < NumPatternsToSpawn; i++)
			{
				if (currentMission.PatternOverride==null || currentMission.PatternOverride.Count==0)
				{
					LevGen.Spawn (null);
				}
				else
				{
					LevGen.Spawn(currentMission.PatternOverride[Mathf.Clamp(LevGen.SpawnedNum, 0, currentMission.PatternOverride.Count - 1)]);
				}
			}
		}
		#endregion
	}
}
