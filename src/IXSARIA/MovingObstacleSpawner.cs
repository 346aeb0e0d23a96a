using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// Start is emptied so nothing spawns automatically.
    /// </summary>
    public class MovingObstacleSpawner : Spawner
    {
        /// <summary>
        /// Lock the spawning of base class
        /// </summary>
        protected override void Start()
        {
        }
    }
}
