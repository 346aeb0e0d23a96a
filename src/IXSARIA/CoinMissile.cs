/*
 * A missile that starts where the runner is and, on every cell it enters, drops either a coin or a
 * mission token into the current pattern. Start picks the token interval from the current mission
 * type and copies the runner's module, coordinate, cell progress and height offset, then rebuilds
 * the piece cache because base.Start ran before the module was known. addCoin is subscribed after
 * ScanRows, so each cell is scanned before anything is dropped. FixedUpdate swings FreeModePos
 * from side to side along the track.
 */
using UnityEngine;
using GridBasedRunner;

namespace IXSARIA
{
    public class CoinMissile : Missile
    {
        public GameObject Coin;

        public GPI Target;
        public GPI Collect;
        public GPI Defuse;
        public GPI Hoop;
        /// <summary>
        /// Cells between tokens for each mission type; Start copies the matching one into
        /// MissionTokenEach.
        /// </summary>
        public int TargetEach = 10;
        public int CollectEach = 10;
        public int DefuseEach = 10;
        public int HoopEach = 10;

        /// <summary>
        /// Most tokens this missile may drop for each mission type.
        /// </summary>
        public int TargetMax = 10;
        public int CollectMax = 10;
        public int DefuseMax = 10;
        public int HoopMax = 10;

        ShockWaveMissile missileInstance;
        public ShockWaveMissile MissileInstance
        {
            get
            {
                return missileInstance;
            }
            set
            {
                missileInstance = value;
            }
        }

        /// <summary>
        /// Stays 0 when the mission type matches none of the four, which makes every cell a coin.
        /// </summary>
        int MissionTokenEach;
        /// <summary>
        /// NumSpawned counts cells handled by addCoin; NumSpecialSpawned counts tokens dropped.
        /// </summary>
        int NumSpawned = 0;
        int NumSpecialSpawned = 0;
        protected override void Start()
        {
            base.Start();
            
            if(GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Collect)
            {
                MissionTokenEach = CollectEach;
            }
            else if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Defuse)
            {
                MissionTokenEach = DefuseEach;
            }
            else if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Hoop)
            {
                MissionTokenEach = HoopEach;
            }
            else if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Target)
            {
                MissionTokenEach = TargetEach;
            }

           OnChangeCell += addCoin;
            CurrentModule = RunnerGameManager.Runner.CurrentModule;
            Coord = RunnerGameManager.Runner.Coord;
            // Adds to the height set on the prefab rather than replacing it.
            Height += RunnerGameManager.Runner.HeightOffset;
            PositionInCell = RunnerGameManager.Runner.PositionInCell;
            name = "Shock wave";


            GetSplineCoord();

        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            // Sine of the world z, scaled by pattern width and truncated to whole units; e.g. z
            // near 31.4 gives sin(1.57), about 1, so the full Width. PositionVisualTarget uses it
            // only when IsFreeMode is set.
            FreeModePos = (int)(Mathf.Sin(transform.position.z * 0.05f) * CurrentModule.Pattern.Width);
        }

        void addCoin()
        {
            // The post-increment makes the first cell a token: with an interval of 10, cells 0,
            // 10, 20 and so on get tokens and the rest get coins.
            if (MissionTokenEach != 0 && NumSpawned++ % MissionTokenEach == 0)
            {
                if(GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Collect)
                {
                    // At most Max tokens spawn. Once the cap is hit, a token cell gets neither a
                    // token nor a coin.
                    if (NumSpecialSpawned >= CollectMax)
                        return;
                    // The skin is chosen by the current chapter's VillainType, and the token is
                    // parented to the pattern along with the pieces already there.
                    GameObject temp = Instantiate(Collect.SkinnedGPIs[GameManager.Instance.CurrentChapter.VillainType].gameObject, transform.position, transform.rotation) as GameObject;
                    temp.transform.parent = CurrentModule.Pattern.transform;
                    NumSpecialSpawned++;
                }
                if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Defuse)
                {
                    if (NumSpecialSpawned >= DefuseMax)
                        return;
                    GameObject temp = Instantiate(Defuse.SkinnedGPIs[GameManager.Instance.CurrentChapter.VillainType].gameObject, transform.position, transform.rotation) as GameObject;
                    temp.transform.parent = CurrentModule.Pattern.transform;
                    NumSpecialSpawned++;
                }
                if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Hoop)
                {
                    if (NumSpecialSpawned >= HoopMax)
                        return;

                    GameObject temp = Instantiate(Hoop.SkinnedGPIs[GameManager.Instance.CurrentChapter.VillainType].gameObject, transform.position, transform.rotation) as GameObject;
                    temp.transform.parent = CurrentModule.Pattern.transform;
                    NumSpecialSpawned++;
                   
                }
                if (GameManager.Instance.CurrentMission.Mission_Type == Mission.MissionType.Target)
                {
                    if (NumSpecialSpawned >= TargetMax)
                        return;

                    GameObject temp = Instantiate(Target.SkinnedGPIs[GameManager.Instance.CurrentChapter.VillainType].gameObject, transform.position, transform.rotation) as GameObject;
                    temp.transform.parent = CurrentModule.Pattern.transform;
                    // Target tokens dropped here can also be collected without the ability.
                    temp.GetComponent<MissionToken>().CanOnlyUseAbilityToCollect = false;
                    NumSpecialSpawned++;
                }
            }
            else
            {
                
                // Coins drop at the missile's current transform, which trails the damped target.
                GameObject temp = Instantiate(Coin, transform.position, transform.rotation) as GameObject;
                temp.transform.parent = CurrentModule.Pattern.transform;
            }
        }
    }
}
