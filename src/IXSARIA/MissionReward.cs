/*
 * Reward whose granting is handed to RewardManager as a mission reward.
 */
using UnityEngine;
using Framework;

namespace IXSARIA
{
    [CreateAssetMenu()]
    public class MissionReward : Reward
    {
        public override void GetReward()
        {
            Manager<RewardManager>.Instance.GiveMissionReward(this);
        }
    }
}
