using UnityEngine;
using Framework.Audio;
using Framework;
using Framework.Core;
using Framework.Pooling;
using GridBasedRunner;

namespace IXSARIA
{
    /// <summary>
    /// Spawn the collectable depending on the missition type. If this prefab is spawn
    /// and the mission type doesn't corespond, it delete itself
    /// </summary>
    public class MissionCollectableSpawner : Spawner
    {
        [SerializeField] private Mission.MissionType missionType;

        /// <summary>
        /// Destroys itself unless the current mission's type matches.
        /// </summary>
        protected override void Start()
        {
            if (missionType != GameManager.Instance.CurrentMission.Mission_Type)
            {
                Destroy(gameObject);
                return;

            }

            base.Start();
        }
    }
}
