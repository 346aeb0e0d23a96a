/*
 * Keeps the player's saved progress: XP and level, hero emblems, chapter and mission state,
 * pending rewards, the daily free tryout, league fury charge, unlocked abilities and position in
 * generated content, each under its own key in Preference.ActiveProfile. Start loads every key
 * that exists, fills defaults for a new player, subscribes to team and hero-power events,
 * refreshes the tryout and copies saved mission state onto the GameChapters assets. During play,
 * mission state lives on the Chapter and Mission objects. SaveProfile copies the current mission
 * into userMissions and writes it, and at a mission's end it feeds the points that unlock further
 * chapters. Many setters write to the profile without calling Preference.Save, so those values
 * rely on a later Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Core;
using Framework.UI;
using GridBasedRunner;
using IXSARIA.Procedural;
using UnityEngine;
using Framework;

namespace IXSARIA
{
	public class UserManager : Manager<UserManager>
	{
		//Events to define
		public delegate void HeroEventHandler( object sender, Hero hero );
		/// <summary>
		/// Raised by AddEmblem, after the count is updated, when the emblems being added bring a
		/// hero with locked costumes to at least its RequiredEmblem.
		/// </summary>
		public event HeroEventHandler OnCostumeUnlocked;
		/// <summary>
		/// Raised by UpdateLeagueFuryCharge after every change of the charge, resets to zero
		/// included.
		/// </summary>
		public event GenericEventHandler OnJusticeLeagueUpdated;

		/// <summary>
		/// Width of the window UnlockNextChapter searches: indices just above the lowest open
		/// chapter, up to four past it, clipped to the last chapter.
		/// </summary>
		private const int MAX_CHAPTER_DIFF = 4;
		/// <summary>
		/// Points added per finished mission in UpdateChapterUnlockProgression: 1 for a failed
		/// mission, 2 for a completed one.
		/// </summary>
		private const int MISSION_FAILED_POINTS = 1;
		private const int MISSION_SUCCESS_POINTS = 2;
		/// <summary>
		/// Points needed for the next unlock, chosen by how many chapters are open and incomplete:
		/// with none open the unlock is immediate, with one it takes 4 (two successes), with two it
		/// takes 6, and with three or more int.MaxValue, so no unlock happens.
		/// </summary>
		private const int REQUIRED_POINTS_0_CHAPTER = 0;
		private const int REQUIRED_POINTS_1_CHAPTER = 4;
		private const int REQUIRED_POINTS_2_CHAPTER = 6;
		private const int REQUIRED_POINTS_3_CHAPTER = int.MaxValue;
		/// <summary>
		/// UpdateTryout sets this to true, and sets it to false when no locked unlockable is left
		/// to offer.
		/// </summary>
		static public bool ShowFreeTryout = true;


		/// <summary>
		/// Keys for each stored value in the active profile; renaming one leaves data already saved
		/// under the old key unread.
		/// </summary>
		private const string USER_AGE_GATE = "AgeGatePassed";
		private const string USER_EMBLEMS = "userEmblems";
		private const string USER_FREE_TRYOUT= "freeTryout";
		private const string USER_LEAGUE_FURY_CHARGE = "leagueFuryCharge";
		private const string USER_LEVEL = "userLevel";
		private const string USER_MISSIONS = "userMissions";
		private const string USER_MISSION_POINTS = "MissionPoints";
		private const string USER_PENDING_BLINDBAGS = "PendingBlindBags";
		private const string USER_PENDING_REWARDS = "PendingRewards";
		private const string USER_TEAM = "userTeam";
		private const string USER_XP = "userXp";
		private const string UNLOCKED_ABILITIES = "UnlockedAbilities";
		private const string GENERATED_CHAPTER = "GeneratedChapter";
		private const string GENERATED_MISSION = "GeneratedMission";


		//Level system
		public IXSARIAProceduralData IXSARIAProceduralData;
		/// <summary>
		/// Hand-authored chapters in play order; GetChapterAtIndex creates chapters procedurally
		/// for indices outside this array.
		/// </summary>
		[SerializeField]
		private Chapter[] GameChapters;
		/// <summary>
		/// Position in generated content; Start overwrites it with the saved value when one exists,
		/// and SaveGeneratedProgress updates it.
		/// </summary>
		[SerializeField]
		private int generatedMission = 0;

		[SerializeField]
		private int generatedChapter = 26;
		/// <summary>
		/// Set only when Start finds a saved generated chapter.
		/// </summary>
		public bool generatedContentLoaded = false;



        // Sneak Peek unlocks
        public static DateTime MARCH_2 = new DateTime(2017, 3, 2, 0, 0, 0);
        public static DateTime MARCH_4 = new DateTime(2017, 3, 4, 0, 0, 0);

        public int GeneratedMission
        {
            get { return generatedMission; }
            set { generatedMission = value; }
        }
        public int GeneratedChapter
        {
            get { return generatedChapter; }
            set { generatedChapter = value; }
        }
       


        /// <summary>
        /// Total XP. CurrentLevel indexes XpLevels, and XpLevels[CurrentLevel].XpRequired is the
        /// threshold for the next level.
        /// </summary>
        public int Xp;
		public int CurrentLevel = 1;
		public List<XpLevel> XpLevels;
		/// <summary>
		/// Stays true unless Start finds no stored age-gate answer.
		/// </summary>
		private bool ageGateSawOnBoot = true;
		private bool ageGatePassed;
		[SerializeField]
		private Chapter currentChapter;
		[SerializeField]
		private Mission currentMission;
		private Tryout freeTryoutUnlockable;
		private bool isRewardGiven;
		private int leagueFuryCharge;
		/// <summary>
		/// Unlockables granted only for the tryout period; UpdateTryout replaces the list so it
		/// holds just the current offer.
		/// </summary>
		public List<iUnlockable> TemporaryUnlockedObjects = new List<iUnlockable>();
		/// <summary>
		/// One day, the length of a tryout.
		/// </summary>
		private readonly TimeSpan HOURS_24 = new TimeSpan(1, 0, 0, 0); 
		/// <summary>
		/// Noon of the day this component was created, captured once; it does not move forward
		/// during a long session.
		/// </summary>
		private readonly DateTime NOON_TODAY = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0);
		/// <summary>
		/// Progress toward the next chapter unlock, stored under USER_MISSION_POINTS and set back
		/// to zero when a chapter unlocks.
		/// </summary>
		private int missionPoints;
		/// <summary>
		/// Ids of rewards earned but not yet handed out. Each change is written to the profile so
		/// they survive a restart, and GivePendingRewards delivers them.
		/// </summary>
		private List<string> pendingBlindBagsId = new List<string>();
		private List<string> pendingRewardsId = new List<string>();
		[SerializeField]
		private EmblemsDictionary userEmblems = new EmblemsDictionary();
		/// <summary>
		/// Saved snapshot of chapter and mission state, matched to the GameChapters assets by their
		/// Guid strings.
		/// </summary>
		private List<ChapterProgressionData> userMissions = new List<ChapterProgressionData>();
		private List<SerializableGuid> unlockedAbilities = new List<SerializableGuid>();
		private bool showEndGame;
		
		public int NumNonProceduralChapters
		{
			get { return GameChapters.Length; }
		}

		/// <summary>
		/// Returns the authored chapter for an index inside GameChapters, and asks
		/// IXSARIAProceduralData to create one for any other index, negatives included.
		/// </summary>
		public Chapter GetChapterAtIndex(  int index )
		{
			if ( index > -1 && index < GameChapters.Length  )
			{
				return GameChapters[index];
			}

			return IXSARIAProceduralData.CreateChapterAtIndex(index);
			
		}

		public List<SerializableGuid> UnlockedAbilities
		{
			get { return unlockedAbilities; }
		}

		public bool AgeGatePassed
		{
			get { return ageGatePassed; }
			// Setting the age gate saves the profile at once.
			set
			{
				ageGatePassed = value;
				Preference.ActiveProfile.SetValue( USER_AGE_GATE, ageGatePassed );
				Preference.Save();
			}
		}

		public bool AgeGateSawOnBoot
		{
			get
			{
				return ageGateSawOnBoot;
			}
			set { ageGateSawOnBoot = value;
			}
		}

		public Chapter CurrentChapter
		{
			get { return currentChapter; }
			set { currentChapter = value; }
		}

		public Mission CurrentMission
		{
			get { return currentMission; }
			set { currentMission = value; }
		}

		public Tryout FreeTryoutUnlockable
		{
			get { return freeTryoutUnlockable; }
			// Only the tryout's unlockablePP is stored; ManageFreeTryout later rebuilds a Tryout
			// from it.
			set
			{
				freeTryoutUnlockable = value;
				Preference.ActiveProfile.SetValue( USER_FREE_TRYOUT, freeTryoutUnlockable.unlockablePP );
				Preference.Save();
			}
		}

		public int LeagueFuryCharge
		{
			get { return leagueFuryCharge; }
		}

		public bool MaxedUp
		{
			// True once CurrentLevel is past the last XpLevels index; with 10 levels, level 10 is
			// maxed.
			get { return CurrentLevel > XpLevels.Count - 1; }
		}

		public bool ShowEndGame
		{
			get { return showEndGame; }
			set { showEndGame = value; }
		}

		/// <summary>
		/// The unlock check runs before the count is raised because it adds amount to the current
		/// count itself: a hero needing 5 emblems who has 3 fires OnCostumeUnlocked when 2 are
		/// added. It fires on every add that meets the threshold while the hero has locked
		/// costumes. The dictionary is written to the profile but not saved here.
		/// </summary>
		public void AddEmblem( Hero hero, int amount = 1 )
		{
			bool costumeUnlockedToBe = CheckCostumeUnlocked( hero, amount );

			if ( !userEmblems.ContainsKey( hero.heroName ) )
			{
				userEmblems.Add( hero.heroName, amount );
			}
			else
			{
				userEmblems[hero.heroName] += amount;
			}
			
			//fire event kiss 
			if ( costumeUnlockedToBe && OnCostumeUnlocked != null )
			{
				OnCostumeUnlocked( this, hero );
			}
			
			Preference.ActiveProfile.SetValue( USER_EMBLEMS, userEmblems );
		}
		
		/// <summary>
		/// Same as the Hero overload, but looks the hero up by name through DataManager so the
		/// event can carry it; both key emblems by heroName.
		/// </summary>
		public void AddEmblem( string heroName, int amount = 1 )
		{
			Hero hero;
			
			bool costumeUnlockedToBe = CheckCostumeUnlocked( heroName, amount, out hero );
			
			if ( !userEmblems.ContainsKey( heroName ) )
			{
				userEmblems.Add( heroName, amount );
			}
			else
			{
				userEmblems[heroName] += amount;
			}

			//fire event kiss 
			if ( costumeUnlockedToBe && OnCostumeUnlocked != null )
			{
				OnCostumeUnlocked( this, hero );
			}

			Preference.ActiveProfile.SetValue( USER_EMBLEMS, userEmblems );
			
		}

		/// <summary>
		/// Ignores null. Ids are kept as strings, and a bag added twice is listed twice.
		/// </summary>
		public void AddPendingBlindBag( BlindBagReward blindBag )
		{
			if ( blindBag != null )
			{
				pendingBlindBagsId.Add( blindBag.Id.ToString() );
				Preference.ActiveProfile.SetValue( USER_PENDING_BLINDBAGS, pendingBlindBagsId );
			}
		}

		public void AddPendingBlindBags( List<BlindBagReward> blindBags )
		{
			if ( blindBags != null )
			{
				for ( int i = 0 ; i < blindBags.Count ; i++ )
				{
					AddPendingBlindBag( blindBags[i] );
				}
			}
		}

		public void AddPendingReward( Reward reward )
		{
			if ( reward != null )
			{
				pendingRewardsId.Add( reward.Id.ToString() );
				Preference.ActiveProfile.SetValue( USER_PENDING_REWARDS, pendingRewardsId );
			}
		}

		[Inspect()]
		public void AddTemporaryUnlocked( iUnlockable iUnlockable )
		{
			TemporaryUnlockedObjects.Add( iUnlockable );
		}

		/// <summary>
		/// Raises at most one level per call, even if Xp already covers several thresholds; a later
		/// GetXp raises the next one. Example: Xp 250 and XpLevels[2] requiring 200 takes level 2
		/// to 3, then calls Unlock on entry 2. The level is written to the profile without saving.
		/// </summary>
		public void CheckForLevelUp()
		{
			if ( MaxedUp )
				return;

			if ( CurrentLevel > XpLevels.Count - 1 )
				return;

			if ( Xp < XpLevels[CurrentLevel].XpRequired )
				return;

			int lastLevel = CurrentLevel;
			CurrentLevel++;
			SendSwrveEventLevelUp();

			XpLevels[lastLevel].Unlock();


			Preference.ActiveProfile.SetValue( USER_LEVEL, CurrentLevel );
		}

		/// <summary>
		/// Counts only authored chapters flagged Complete.
		/// </summary>
		public int GetChapterCompleted()
		{
			int chapterCompleted = 0;
			for ( int i = 0 ; i < GameChapters.Length ; i++ )
			{
				if ( GameChapters[i].Complete )
				{
					chapterCompleted++;
				}
			}
			
			return chapterCompleted;
		}

		/// <summary>
		/// Linear search comparing the Guid's string form with each saved ID; logs an error and
		/// returns null when none match, and SaveMissionData then builds a new entry.
		/// </summary>
		public ChapterProgressionData GetChapterProgressionById( Guid id )
		{
			for ( int i = 0 ; i < userMissions.Count ; i++ )
			{
				ChapterProgressionData chapter = userMissions[i];
				if ( chapter.ID == id.ToString() )
				{
					return chapter;
				}
			}
			Debug.LogError( "No chapter with ID " + id + " exists in the User Saved Game" );
			return null;
		}

		public int GetEmblemAmount( Hero heroType )
		{
			if ( userEmblems.ContainsKey( heroType.heroName ) )
				return userEmblems[heroType.heroName];
			else
				return 0;
		}

		/// <summary>
		/// Returns the mission with missionId from the saved chapter with chapterId, or null.
		/// </summary>
		public MissionProgressionData GetMissionProgressionByDoubleId( Guid chapterId, Guid missionId )
		{
			
			for ( int i = 0 ; i < userMissions.Count ; i++ )
			{
				ChapterProgressionData chapter = userMissions[i];
				if ( chapter.ID == chapterId.ToString() )
				{
					for ( int j = 0 ; j < chapter.missions.Count ; j++ )
					{
						MissionProgressionData missionProgressionData = chapter.missions[j];
						if ( missionProgressionData.ID == missionId.ToString() )
						{
							return missionProgressionData;
						}
						Debug.LogError( "No mission with ID " + missionId + " exists in the specified chapter " + chapterId );
					}
				}
				else
				{
					Debug.LogError( "No chapter with ID " + chapterId + " exists in the User Saved Game" );
				}
			}
			
			return null;
		}

		/// <summary>
		/// Searches the missions of every saved chapter; logs and returns null when none match.
		/// </summary>
		public MissionProgressionData GetMissionProgressionById( Guid id )
		{
			for ( int i = 0 ; i < userMissions.Count ; i++ )
			{
				ChapterProgressionData chapter = userMissions[i];
				for ( int j = 0 ; j < chapter.missions.Count ; j++ )
				{
					MissionProgressionData missionProgressionData = chapter.missions[j];
					if ( missionProgressionData.ID == id.ToString() )
					{
						return missionProgressionData;
					}
				}
			}
			Debug.LogError( "No mission with ID " + id + " exists in the User Saved Game" );
			return null;
		}

		/// <summary>
		/// First authored chapter not yet Complete, or null once all are.
		/// </summary>
		public Chapter GetNextChapter()
		{
			for ( int i = 0 ; i < GameChapters.Length ; i++)
			{
				if (!GameChapters[i].Complete)
				{
					return GameChapters[i];
				}
			}
			Debug.Log("No more available chapter... Gratz!");
			return null;
		}


		/// <summary>
		/// chapterIndex must be a valid GameChapters index. Returns the first mission not
		/// completed, or null.
		/// </summary>
		public Mission GetNextMissionInChapter( int chapterIndex )
		{
			for ( int i = 0 ; i < GameChapters[chapterIndex].Missions.Count ; i++)
			{
				if (!GameChapters[chapterIndex].Missions[i].IsCompleted)
				{
					return GameChapters[chapterIndex].Missions[i];
				}
			}
			Debug.Log("No more mission available in this chapter...");
			return null;
		}

		public int GetTotalMissionCompleted()
		{
			int missionCompleted = 0;
			for ( int i = 0 ; i < GameChapters.Length ; i++ )
			{
				missionCompleted += GetMissionCompletedByChapter( GameChapters[i] );
			}

			return missionCompleted;
		}

		/// <summary>
		/// Adds XP, may raise one level, and stores the total without calling Preference.Save.
		/// </summary>
		public void GetXp( int xp )
		{
			Xp += xp;
			CheckForLevelUp();

			Preference.ActiveProfile.SetValue( USER_XP, Xp );
		}

		/// <summary>
		/// Coroutine that hands out pending rewards one at a time. It subscribes OnRewardGiven,
		/// asks RewardManager to give, then yields each frame until the callback sets isRewardGiven
		/// and unsubscribes, so each request has one handler. All blind bags go in a single request
		/// before the other rewards.
		/// </summary>
		public IEnumerator GivePendingRewards()
		{
			if ( pendingBlindBagsId.Count > 0 )
			{
				isRewardGiven = false;
				RewardManager.Instance.OnRewardGiven += OnRewardGiven;
				RewardManager.Instance.GiveBlindBags( pendingBlindBagsId );
				while ( !isRewardGiven )
				{
					yield return null;
				}

				// A level reached by the bags' tokens shows its reward at once; it is claimed, and
				// pending no more, before the pending rewards are read.
				while ( UIManager.PromptOnScreen )
				{
					yield return null;
				}
			}


			// Iterates a copy so that removals from pendingRewardsId, such as those
			// PendingRewardGiven makes, do not shift this loop's indices.
			List<string> rewardsId = new List<string>( pendingRewardsId );
			for ( int i = 0 ; i < rewardsId.Count ; i++ )
			{
				isRewardGiven = false;
				RewardManager.Instance.OnRewardGiven += OnRewardGiven;
				RewardManager.Instance.GiveReward( rewardsId[i] );
				while ( !isRewardGiven )
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Restores a saved tryout and replaces it once its start is more than 24 hours ago; with
		/// no saved tryout it picks a new one. Assigning FreeTryoutUnlockable writes the restored
		/// value back and saves.
		/// </summary>
		public void ManageFreeTryout()
		{
			if ( Preference.ActiveProfile.HasKey( USER_FREE_TRYOUT ) )
			{
				UnlockablePP saveTryout;
				saveTryout = new UnlockablePP();
				
				saveTryout = Preference.ActiveProfile.GetValue<UnlockablePP>( USER_FREE_TRYOUT );
				
				FreeTryoutUnlockable = new Tryout( saveTryout );

                // Example: a tryout started at yesterday's noon is replaced on the first call
                // after noon today.
                if (DateTime.Now - FreeTryoutUnlockable.unlockablePP.startTime > HOURS_24)
				{
					UpdateTryout();
				}
			}
			else
			{
				UpdateTryout();
			}
		}

		/// <summary>
		/// Removes the team-change handler that Start added.
		/// </summary>
		public void OnDestroy()
		{
			GameManager.Instance.TeamChanged -= TeamChanged;
		}

		public void PendingBlindBagGiven( BlindBagReward blindBag )
		{
			if ( blindBag != null )
			{
				pendingBlindBagsId.Remove( blindBag.Id.ToString() );
				Preference.ActiveProfile.SetValue( USER_PENDING_BLINDBAGS, pendingBlindBagsId );
			}
		}


		public void PendingRewardGiven( Reward reward )
		{
			if ( reward != null )
			{
				pendingRewardsId.Remove( reward.Id.ToString() );
				Preference.ActiveProfile.SetValue( USER_PENDING_REWARDS, pendingRewardsId );
			}
		}

		/// <summary>
		/// Writes an XP total, and the next level if that total reaches its threshold, to the
		/// profile only. Xp and CurrentLevel in memory stay unchanged.
		/// </summary>
		public void PreSaveXp( int xp )
		{
			Preference.ActiveProfile.SetValue( USER_XP, xp );
			if ( WillLevelUp( xp ) )
			{
				Preference.ActiveProfile.SetValue( USER_LEVEL, CurrentLevel + 1 );
			}
		}

		public void ResetLeagueFuryCharge()
		{
			UpdateLeagueFuryCharge( 0 );
		}
		

		/// <summary>
		/// Rebuilds userMissions from every authored chapter and mission, so chapters missing from
		/// the old list are included. It changes only the in-memory list; the caller writes it to
		/// the profile.
		/// </summary>
		public void SaveAllMissionsData()
		{
			List<ChapterProgressionData> newUserMissions = new List<ChapterProgressionData>();
			for ( int i = 0 ; i < GameChapters.Length ; i++ )
			{
				Chapter chapter = GameChapters[i];

				
				ChapterProgressionData chapterData = new ChapterProgressionData();
				chapterData.ID = chapter.Id.ToString();
				chapterData.IsLocked = chapter.Locked;
				chapterData.IsComplete = chapter.Complete;
				for ( int j = 0 ; j < chapter.Missions.Count ; j++ )
				{
					Mission mission = chapter.Missions[j];

					MissionProgressionData newMissionData = new MissionProgressionData();
					newMissionData.ID = mission.Id.ToString();
					newMissionData.Attemps = mission.Attemps;
					newMissionData.IsCompleted = mission.IsCompleted;
					newMissionData.IsLocked = mission.IsLocked;
					chapterData.missions.Add( newMissionData );
				}
				newUserMissions.Add( chapterData );
			}
			userMissions = newUserMissions;
		}

		/// <summary>
		/// Saves the current mission's state, writes emblems and missions and saves the profile.
		/// With isOnMissionEnd and FtueManager at EFtueStep.DONE, chapter-unlock points are updated
		/// first, so the points are stored by this save.
		/// </summary>
		public void SaveProfile( bool isOnMissionEnd = false )
		{
			if ( currentMission )
			{
				SaveMissionData( currentMission.Id );
			}

			Preference.ActiveProfile.SetValue( USER_EMBLEMS, userEmblems );
			Preference.ActiveProfile.SetValue( USER_MISSIONS, userMissions );

			if ( isOnMissionEnd && FtueManager.Instance.CurrentStep == EFtueStep.DONE)
			{
				UpdateChapterUnlockProgression();
			}


			Preference.Save();
		}

		/// <summary>
		/// HeroPowerUsed raises the charge by one and ResetLeagueFuryCharge sets it to zero, both
		/// through here.
		/// </summary>
		public void UpdateLeagueFuryCharge( int charge )
		{
			leagueFuryCharge = charge;
			Preference.ActiveProfile.SetValue( USER_LEAGUE_FURY_CHARGE, leagueFuryCharge );
			if ( OnJusticeLeagueUpdated != null )
			{
				OnJusticeLeagueUpdated();
			}
		}

		/// <summary>
		/// Picks a random locked unlockable as the new tryout and grants it temporarily. When none
		/// is left, ShowFreeTryout is cleared and the previous tryout and temporary list stay as
		/// they were.
		/// </summary>
		public void UpdateTryout()
		{
			ShowFreeTryout = true;
			Tryout tryout = new Tryout();

            // Start time is the most recent noon: before noon it is yesterday's, otherwise
            // today's. At 9:00 the tryout counts from noon the day before, so it expires at noon
            // today.
            tryout.unlockablePP.startTime = NOON_TODAY - DateTime.Now > TimeSpan.Zero ? NOON_TODAY - HOURS_24 : NOON_TODAY;
			tryout.Unlockable = DataManager.Instance.GetARandomLockediUnlockable();
			if ( tryout.Unlockable == null )
			{
				ShowFreeTryout = false;
				return;
			}

			FreeTryoutUnlockable = tryout;

			//add it to the user Unlocked objects for prime time
			TemporaryUnlockedObjects = new List<iUnlockable>();
			AddTemporaryUnlocked( tryout.Unlockable );
		}

		/// <summary>
		/// Same checks as CheckForLevelUp against a given XP total, with no side effects.
		/// </summary>
		public bool WillLevelUp( int xp )
		{
			if ( MaxedUp )
				return false;

			if ( CurrentLevel > XpLevels.Count - 1 )
				return false;

			if ( xp < XpLevels[CurrentLevel].XpRequired )
				return false;

			return true;
		}

		/// <summary>
		/// True when the hero still has locked costumes and its count after adding reaches
		/// RequiredEmblem. A hero with no locked costumes logs an error and returns false.
		/// </summary>
		private bool CheckCostumeUnlocked( Hero hero, int amount )
		{
			
			if(hero.LockedCostumes <= 0)
			{
				Debug.LogError("You're trying to award emblems to a hero that doesn't have any available costume for unlock...");
			}
			else if ( hero.RequiredEmblem <= GetEmblemAmount( hero ) + amount )
			{
				return true;
			}
			
			return false;
		}
		
		
		private bool CheckCostumeUnlocked( string heroName, int amount, out Hero hero )
		{
			hero = DataManager.Instance.GetHeroByName( heroName );
			
			return CheckCostumeUnlocked( hero, amount );
		}

		/// <summary>
		/// Index of the first chapter open and incomplete. If none, it is the index before the
		/// first locked incomplete chapter (-1 when that is chapter 0), and GameChapters.Length
		/// when no chapter is incomplete.
		/// </summary>
		private int GetLowestUnlockedChapterId()
		{

			for ( int i = 0 ; i < GameChapters.Length ; i++ )
			{
				if ( GameChapters[i].Locked == false && GameChapters[i].Complete == false )
				{
					return i;
				}
			}
			for ( int i = 0 ; i < GameChapters.Length ; i++ )
			{
				if ( GameChapters[i].Locked == true && GameChapters[i].Complete == false )
				{
					return i - 1;
				}
			}
			return GameChapters.Length;
		}

		private int GetMissionCompletedByChapter( Chapter chapter  )
		{
			int missionCompleted = 0;
			
			for ( int i = 0 ; i < chapter.Missions.Count ; i++ )
			{
				if ( chapter.Missions[i].IsCompleted == true )
				{
					missionCompleted++;
				}
			}

			return missionCompleted;
		}

		/// <summary>
		/// Counts chapters open but not yet complete, which sets the unlock requirement.
		/// </summary>
		private int GetUnlockedChapterCount()
		{
			int result = 0;

			for ( int i = 0 ; i < GameChapters.Length ; i++ )
			{
				if ( GameChapters[i].Locked == false && GameChapters[i].Complete == false )
				{
					result++;
				}
			}

			return result;
		}

		/// <summary>
		/// Handler for Power.OnHeroPowerUsed: each use adds one charge.
		/// </summary>
		private void HeroPowerUsed()
		{
			UpdateLeagueFuryCharge( leagueFuryCharge + 1 );
		}

		/// <summary>
		/// A chapter qualifies only if it is locked, incomplete, and no earlier open incomplete
		/// chapter shares its VillainType.
		/// </summary>
		private bool IsChapterAvailable( int chapterId )
		{
			// if chapter is already unlocked, bail
			if ( GameChapters[chapterId].Locked == false )
				return false;

			// if chapter is completed, bail
			if ( GameChapters[chapterId].Complete == true )
				return false;

			// as long as there is no uncompleted chapter preceeding this in the list that has the same villain type, this is the chapter to unlock
			for ( int i = 0 ; i < chapterId; ++i )
			{
				if ( GameChapters[i].Locked == false && GameChapters[i].Complete == false && GameChapters[i].VillainType == GameChapters[chapterId].VillainType )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Copies saved lock and completion state onto authored chapters and missions by matching
		/// Guid strings; saved entries with no matching asset are skipped. Chapter flags are
		/// applied inside the mission loop, so a saved chapter with no missions leaves its asset
		/// unchanged.
		/// </summary>
		private void LoadMissionsData()
		{
			for ( int i = 0 ; i < userMissions.Count ; i++ )
			{
				ChapterProgressionData chapter = userMissions[i];
				for ( int j = 0 ; j < chapter.missions.Count ; j++ )
				{
					MissionProgressionData missionProgressionData = userMissions[i].missions[j];
					
					for ( int k = 0 ; k < GameChapters.Length ; k++ )
					{
						Chapter chapterData = GameChapters[k];
						if ( chapter.ID != chapterData.Id.ToString() )
							continue;
						
						chapterData.Locked = chapter.IsLocked;
						chapterData.Complete = chapter.IsComplete;
						
						for ( int l = 0 ; l < chapterData.Missions.Count ; l++ )
						{
							Mission mission = chapterData.Missions[l];
							if ( missionProgressionData.ID != mission.Id.ToString() )
								continue;
							
							mission.Attemps = missionProgressionData.Attemps;
							mission.IsCompleted = missionProgressionData.IsCompleted;
							mission.IsLocked = missionProgressionData.IsLocked;

						}
					}
				}
			}
		}
		
		/// <summary>
		/// Unsubscribes itself before setting the flag, so each give request is answered once.
		/// </summary>
		private void OnRewardGiven()
		{
			RewardManager.Instance.OnRewardGiven -= OnRewardGiven;
			isRewardGiven = true;
		}

		/// <summary>
		/// Updates the saved entry of the current mission in place when one exists. A new mission
		/// is added to its chapter entry, found or created, and that entry is added to
		/// userMissions. id is used only for the lookup; the values come from currentMission and
		/// currentChapter.
		/// </summary>
		private void SaveMissionData( Guid id )
		{
			List<ChapterProgressionData> newUserMissions = userMissions;

			MissionProgressionData newMissionData = GetMissionProgressionById( id );
			bool addMissionInList = false;
			if ( newMissionData == null )
			{
				addMissionInList = true;
				newMissionData = new MissionProgressionData();
			}
			newMissionData.ID = currentMission.Id.ToString();
			newMissionData.Attemps = currentMission.Attemps;
			newMissionData.IsCompleted =currentMission.IsCompleted;
			newMissionData.IsLocked = currentMission.IsLocked;
				
			ChapterProgressionData chapterData = GetChapterProgressionById( currentChapter.Id );

			if ( chapterData == null )
			{
				chapterData = new ChapterProgressionData();
			}
			chapterData.ID = currentChapter.Id.ToString();
			chapterData.IsLocked = currentChapter.Locked;
			chapterData.IsComplete = currentChapter.Complete;
			
			if ( addMissionInList )
			{
				chapterData.missions.Add( newMissionData );
				newUserMissions.Add( chapterData );
				userMissions = newUserMissions;
			}
		}

		/// <summary>
		/// Sends a level_up event whose payload holds the new level as a string.
		/// </summary>
		private void SendSwrveEventLevelUp()
		{
			Dictionary<string, string> payload = new Dictionary<string, string>();
			
			payload[ "level" ] = CurrentLevel.ToString();
			
			Swrve.Instance.SendEvent( "level_up", payload );
		}

		/// <summary>
		/// Loads the profile in order: pending rewards, points, age gate, XP, level, charge,
		/// emblems and missions, then generated progress and abilities. Afterwards it refreshes the
		/// tryout, applies saved progress to the chapter assets, passes abilities to RewardManager
		/// and initialises FtueManager.
		/// </summary>
		private void Start()
		{
			// Within this time window each start queues another early-access blind bag;
			// GivePendingRewards delivers it.
			if ( DateTime.Now > MARCH_2 && DateTime.Now < MARCH_4 )
			{
				BlindBagReward blindBag = RewardManager.Instance.GetBlindBagFromGroup( LevelBlindBagGroup.EARLY_ACCESS, true );
				AddPendingBlindBag( blindBag );
			}

			GameManager.Instance.TeamChanged += TeamChanged;
			if ( Preference.ActiveProfile.HasKey( USER_TEAM ) )
			{
				List<SerializableGuid> team = Preference.ActiveProfile.GetValue<List<SerializableGuid>>( USER_TEAM );
				GameManager.Instance.Team = DataManager.Instance.BuildTeam( team );
			}
			if ( Preference.ActiveProfile.HasKey( USER_PENDING_REWARDS ) )
			{
				pendingRewardsId = Preference.ActiveProfile.GetValue<List<string>>( USER_PENDING_REWARDS );
			}
			else
			{
				pendingRewardsId = new List<string>();
			}

			if ( Preference.ActiveProfile.HasKey( USER_PENDING_BLINDBAGS ) )
			{
				pendingBlindBagsId = Preference.ActiveProfile.GetValue<List<string>>( USER_PENDING_BLINDBAGS );
			}
			else
			{
				pendingBlindBagsId = new List<string>();
			}

			if ( Preference.ActiveProfile.HasKey( USER_MISSION_POINTS ) )
			{
				missionPoints = Preference.ActiveProfile.GetValue<int>( USER_MISSION_POINTS );
			}

			if ( Preference.ActiveProfile.HasKey( USER_AGE_GATE ) )
			{
				ageGatePassed = Preference.ActiveProfile.GetValue<bool>( USER_AGE_GATE );
			}
			else
			{
				// Records that no age-gate answer was stored before this start.
				AgeGateSawOnBoot = false;
			}


			if ( Preference.ActiveProfile.HasKey( USER_XP ) )
			{
				Xp = Preference.ActiveProfile.GetValue<int>( USER_XP );
			}

			if ( Preference.ActiveProfile.HasKey( USER_LEVEL ) )
			{
				CurrentLevel = Preference.ActiveProfile.GetValue<int>( USER_LEVEL );
			}

			if ( Preference.ActiveProfile.HasKey( USER_LEAGUE_FURY_CHARGE ) )
			{
				leagueFuryCharge = Preference.ActiveProfile.GetValue<int>( USER_LEAGUE_FURY_CHARGE );
			}

			if ( Preference.ActiveProfile.HasKey(USER_EMBLEMS))
			{
				userEmblems = Preference.ActiveProfile.GetValue<EmblemsDictionary>( USER_EMBLEMS );
			}

			//User missions and unlockables

			if ( Preference.ActiveProfile.HasKey( USER_MISSIONS ) )
			{

				userMissions = Preference.ActiveProfile.GetValue<List<ChapterProgressionData>>( USER_MISSIONS );
			}
			else
			{
				//In the case of new player 
				currentChapter = GetNextChapter();
				// New player: the first incomplete chapter is unlocked, then the current chapter
				// and mission are set to the first chapter's first mission and saved, which stores
				// the first mission list.
				currentChapter.Locked = false;
				currentMission = GetNextMissionInChapter(currentChapter.Index);
				currentChapter = GameChapters[0];
				currentMission = currentChapter.Missions[0];
				//Save that
				SaveProfile();
			}
			
			if ( Preference.ActiveProfile.HasKey( GENERATED_CHAPTER ) )
				{
				generatedChapter = Preference.ActiveProfile.GetValue<int>(GENERATED_CHAPTER);
				generatedContentLoaded = true;
				}

			if ( Preference.ActiveProfile.HasKey( GENERATED_MISSION ) )
				{
				generatedMission = Preference.ActiveProfile.GetValue<int>(GENERATED_MISSION);
				}

            if (Preference.ActiveProfile.HasKey(UNLOCKED_ABILITIES))
                {
                unlockedAbilities = Preference.ActiveProfile.GetValue<List<SerializableGuid>>(UNLOCKED_ABILITIES);
                }
            else
                {
                // since no abilities have been set, give them the default ones and the XP ones
                UpdateAbilitiesSystem();

                }
            
			// subscribe to the hero powerUsed event
			GridBasedRunner.Power.OnHeroPowerUsed += HeroPowerUsed;

			ManageFreeTryout();
			LoadMissionsData();
			// unlock the abilities
			RewardManager.Instance.BuildAbilitiesToUnlockList(unlockedAbilities);
			
			FtueManager.Instance.Init();
		}

		/// <summary>
		/// Builds the first ability list for a profile with none saved: every default ability, plus
		/// those rewarded by XpLevels entries 0 through CurrentLevel, stopping at entry 24, then
		/// saves. With CurrentLevel 3, entries 0 to 3 are read.
		/// </summary>
		private void UpdateAbilitiesSystem()
		{
			int i = 0;
			// add in the default unlocking ones
			for (; i < DataManager.Instance.DefaultAbilities.Count; i++)
			{
				unlockedAbilities.Add( DataManager.Instance.DefaultAbilities[i].Id );
			}

			// add in source mat earn ones
			i = 0;
			for ( ; i <= CurrentLevel; i++)
			{
				if ( i >= 25 )
				{
					break;
				}
				if ( XpLevels[i] != null && XpLevels[i].Reward != null && XpLevels[i].Reward.Abilities != null )
				{
					for ( int j = 0; j < XpLevels[i].Reward.Abilities.Count; j++ )
					{
						Ability ability = XpLevels[i].Reward.Abilities[j];
						unlockedAbilities.Add( ability.Id );
					}
				}
			}
            
			// save the abilities to profile
			Preference.ActiveProfile.SetValue( UNLOCKED_ABILITIES, unlockedAbilities );
			Preference.Save();
			
		}

		/// <summary>
		/// Adds the skill's id without checking for duplicates and saves at once.
		/// </summary>
		public void UnlockAbility(Skill skill)
		{
			unlockedAbilities.Add(skill.Id);
			
			// save the abilities to profile
			Preference.ActiveProfile.SetValue( UNLOCKED_ABILITIES, unlockedAbilities );
			Preference.Save();
		}
		
		/// <summary>
		/// Stores the team as hero ids on each GameManager team change; Start rebuilds the team
		/// from these ids.
		/// </summary>
		private void TeamChanged()
		{
			List<SerializableGuid> IDs = new List<SerializableGuid>();
			
			for ( int i = 0; i < GameManager.Instance.Team.Length; i++ )
			{
				IDs.Add( GameManager.Instance.Team[i].Id );
			}
			
			Preference.ActiveProfile.SetValue( USER_TEAM, IDs );
			Preference.Save();
		}
		
		/// <summary>
		/// Opens the chapter and flags it as just unlocked. When all its missions are complete, its
		/// last mission is reset. The whole mission list is then rebuilt from the assets and saved.
		/// </summary>
		private void UnlockChapter( int chapterId )
		{
			Chapter chapterToUnlock = GameChapters[chapterId];
			chapterToUnlock.Locked = false;
			chapterToUnlock.JustUnlocked = true;
			Mission mission = GetNextMissionInChapter( chapterToUnlock.Index );
			if ( mission == null )
			{
					mission = chapterToUnlock.Missions[chapterToUnlock.Missions.Count - 1];
					mission.ResetMission();
			}
			
			SaveAllMissionsData();
			Preference.ActiveProfile.SetValue( USER_MISSIONS, userMissions );

			Preference.Save();
		}

		/// <summary>
		/// Unlocks at most one chapter: the first qualifying index after the lowest open chapter,
		/// up to MAX_CHAPTER_DIFF ahead. Example: lowest open 2 with 5 chapters gives a bound of 6,
		/// clipped to 4, so indices 3 and 4 are tried.
		/// </summary>
		private void UnlockNextChapter()
		{
			int lowestChapterUnlockedId = GetLowestUnlockedChapterId();
			
			int upperChapterBoundId = lowestChapterUnlockedId + MAX_CHAPTER_DIFF;
			upperChapterBoundId = upperChapterBoundId >= GameChapters.Length ? 
				GameChapters.Length - 1 : upperChapterBoundId;
			
			for ( int i = lowestChapterUnlockedId + 1; i <= upperChapterBoundId; ++i )
			{
				if ( IsChapterAvailable( i ) )
				{
					UnlockChapter( i );
					break;
				}
			}
		}

		/// <summary>
		/// Adds points for the mission's result and unlocks one chapter when they reach the
		/// requirement for the number of open chapters. Example: one open chapter and 2 points; a
		/// success adds 2, reaching 4, so the next chapter unlocks and points return to 0. With
		/// three or more open chapters the points are dropped.
		/// </summary>
		private void UpdateChapterUnlockProgression()
		{
			missionPoints += currentMission.IsCompleted ? MISSION_SUCCESS_POINTS : MISSION_FAILED_POINTS;
			int unlockRequirement = 0;

			switch ( GetUnlockedChapterCount() )
			{
				case 0:
					unlockRequirement = REQUIRED_POINTS_0_CHAPTER;
					break;
				case 1:
					unlockRequirement = REQUIRED_POINTS_1_CHAPTER;
					break;
				case 2:
					unlockRequirement = REQUIRED_POINTS_2_CHAPTER;
					break;
				default:
					missionPoints = 0;
					unlockRequirement = REQUIRED_POINTS_3_CHAPTER;
					break;
			}

			if ( missionPoints >= unlockRequirement )
			{
				missionPoints = 0;
				UnlockNextChapter();
			}
			// Once every authored chapter is complete this sets showEndGame; nothing here clears
			// it.
			if ( GetChapterCompleted() >= GameChapters.Length)
			{
				showEndGame = true;
			}

			Preference.ActiveProfile.SetValue( USER_MISSION_POINTS, missionPoints );
		}

        /// <summary>
        /// Records the position in generated content and saves at once.
        /// </summary>
        public void SaveGeneratedProgress(int chapter, int mission)
		{
			generatedChapter = chapter;
			generatedMission = mission;

			Preference.ActiveProfile.SetValue( GENERATED_CHAPTER, generatedChapter );
			Preference.ActiveProfile.SetValue( GENERATED_MISSION, generatedMission );

			Preference.Save();
			
		}

		/// <summary>
		/// Named dictionary type for the serialized emblem map and for reading it from the profile.
		/// </summary>
		private class EmblemsDictionary : UDictionary<string, int>
		{
		}
	}
}
