using System;
using System.Collections.Generic;
using Framework;
using Framework.Core;
using Framework.Localization;
using IXSARIA;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// One mission of a chapter: its goal, the level it runs on and its progress. The run state
	/// (distance, tokens, collected items) is cleared by ResetMission at each start; the goal is
	/// checked as the values change and ends the attempt once, through OnMissionComplete,
	/// OnDistanceRunOut (the distance covered without the goal) or OnMissionFailed.
	/// </summary>
	[CreateAssetMenu(fileName = "Mission", menuName = "GamePlay/Mission", order = 1)]
	public class Mission : ScriptableObject
	{
		/// <summary>
		/// Travel is 0: the mission card shows its distance from the module count.
		/// </summary>
		public enum MissionType
		{
			Travel,
			Reach,
			Collect,
			Defuse,
			Hoop,
			Target,
			Boss
		}

		public delegate void MissionCollectedHandler(int value, int maxValue);

		public event GenericEventHandler OnMissionComplete;
		public event GenericEventHandler OnMissionFailed;
		public event GenericEventHandler OnDistanceRunOut;
		public event MissionCollectedHandler OnMissionCollected;
		public event IntEventHandler OnTokenCollected;

		[SerializeField]
		SerializableGuid id;
		[SerializeField]
		MissionType missionType;
		[SerializeField]
		Chapter chapter;
		[SerializeField]
		TextID missionName;
		[SerializeField]
		TextID description;
		[SerializeField]
		TextureReference missionIcon = new TextureReference();
		[SerializeField]
		TextureReference silhouetteIcon = new TextureReference();
		[SerializeField]
		bool isQuest;

		/// <summary>
		/// Length of the run in world units; the finish line stands at this distance.
		/// </summary>
		public float DistanceToTravel;
		/// <summary>
		/// Level sections spawned ahead at the start of the run.
		/// </summary>
		public int ModuleCount = 2;
		[SerializeField]
		int amountToCollect;
		/// <summary>
		/// Seconds allowed; 0 means the mission is not timed.
		/// </summary>
		[SerializeField]
		float time;

		public List<Pattern> PatternOverride = new List<Pattern>();
		public Pattern LoboPattern;
		public GameObject MissionbGoalPrefab;
		public Boss BossPrefab;

		public MissionReward Reward;
		public int MissionBonusTokens;
		public int FirstTryBonusTokens;

		[NonSerialized]
		public bool IsCompleted;
		[NonSerialized]
		public bool IsLocked = true;
		[NonSerialized]
		public int Attemps;
		[NonSerialized]
		public bool EmblemSpawned;
		[NonSerialized]
		public bool SpawnedAtLeastOneLobo;
		[NonSerialized]
		public Boss BossIstance;

		[NonSerialized]
		bool currentAttemptFinished;
		[NonSerialized]
		float distanceTraveled;
		[NonSerialized]
		int tokens;
		[NonSerialized]
		int amountCollected;

		public SerializableGuid Id
		{
			get
			{
				if (id == Guid.Empty)
				{
					id = Guid.NewGuid();
				}
				return id;
			}
		}

		public MissionType Mission_Type
		{
			get { return missionType; }
			set { missionType = value; }
		}

		public Chapter Chapter
		{
			get { return chapter; }
			set { chapter = value; }
		}

		public string Name
		{
			get { return missionName != null ? (string)missionName : name; }
		}

		public string Description
		{
			get { return description != null ? (string)description : string.Empty; }
		}

		public TextureReference MissionIcon
		{
			get { return missionIcon; }
		}

		public TextureReference SilhouetteIcon
		{
			get { return silhouetteIcon; }
		}

		public bool IsQuest
		{
			get { return isQuest; }
		}

		public int AmounToCollect
		{
			get { return amountToCollect; }
			set { amountToCollect = value; }
		}

		public float Time
		{
			get { return time; }
		}

		public bool CurrentAttemptFinished
		{
			get { return currentAttemptFinished; }
		}

		/// <summary>
		/// Travel and Reach missions are won at the end of the distance; the other missions run
		/// out there unless their goal was reached first. Boss missions end with the boss.
		/// </summary>
		public float DistanceTraveled
		{
			get { return distanceTraveled; }
			set
			{
				distanceTraveled = value;

				if (currentAttemptFinished || distanceTraveled < DistanceToTravel)
					return;

				if (missionType == MissionType.Travel || missionType == MissionType.Reach)
				{
					MissionCleared();
				}
				else if (missionType != MissionType.Boss)
				{
					currentAttemptFinished = true;
					if (OnDistanceRunOut != null)
						OnDistanceRunOut();
				}
			}
		}

		public int Tokens
		{
			get { return tokens; }
			set
			{
				tokens = value;
				if (OnTokenCollected != null)
					OnTokenCollected(this, tokens);
			}
		}

		/// <summary>
		/// Mission items picked up in this attempt; reaching AmounToCollect wins the collect-type
		/// missions.
		/// </summary>
		public int AmountCollected
		{
			get { return amountCollected; }
			set
			{
				amountCollected = value;
				if (OnMissionCollected != null)
					OnMissionCollected(amountCollected, amountToCollect);

				if (IsCollectMission && amountCollected >= amountToCollect)
					MissionCleared();
			}
		}

		bool IsCollectMission
		{
			get
			{
				return missionType == MissionType.Collect || missionType == MissionType.Defuse || missionType == MissionType.Hoop || missionType == MissionType.Target;
			}
		}

		public bool IsTimingMission()
		{
			return time > 0;
		}

		public int GetDistanceToTravelFromModuleCount()
		{
			if (chapter != null && chapter.LevelData != null && chapter.LevelData.ModulePool != null && chapter.LevelData.ModulePool.Modules.Count > 0)
				return Mathf.RoundToInt(ModuleCount * chapter.LevelData.ModulePool.Modules[0].ModuleLength);

			return Mathf.RoundToInt(DistanceToTravel);
		}

		/// <summary>
		/// Clears the state of the current attempt; progress (completed, locked, attempts) stays.
		/// </summary>
		public void ResetMission()
		{
			currentAttemptFinished = false;
			distanceTraveled = 0;
			tokens = 0;
			amountCollected = 0;
			SpawnedAtLeastOneLobo = false;
			BossIstance = null;
		}

		/// <summary>
		/// Wins the current attempt; later calls in the same attempt do nothing.
		/// </summary>
		public void MissionCleared()
		{
			if (currentAttemptFinished)
				return;

			currentAttemptFinished = true;
			IsCompleted = true;

			if (OnMissionComplete != null)
				OnMissionComplete();
		}

		/// <summary>
		/// Loses the current attempt (a boss that got away).
		/// </summary>
		public void MissionLost()
		{
			currentAttemptFinished = true;

			if (OnMissionFailed != null)
				OnMissionFailed();
		}
	}
}
