/*
 * Adds exactly one to the mission's collected amount on its first Collect and destroys itself. It
 * declares no trigger handler of its own.
 */
using UnityEngine;

namespace IXSARIA
{
    using GridBasedRunner;

    public class TargetMissionToken : MonoBehaviour
    {
        private bool isCollected = false;
        public void Collect()
        {
            if (!isCollected)
            {
                GameManager.Instance.CurrentMission.AmountCollected += 1;
                Destroy(gameObject);
                // Destroy is deferred to frame end, so the flag still blocks a second call within
                // the same frame.
                isCollected = true;
            }
        }
    }
}
