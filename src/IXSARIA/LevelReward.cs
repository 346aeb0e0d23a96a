/*
 * Reward for a level-up, carrying a blind bag group and handed to RewardManager when granted.
 */
using UnityEngine;
using Framework;
using GridBasedRunner;

namespace IXSARIA
{
    [CreateAssetMenu()]
    public class LevelReward : Reward
    {
        public LevelBlindBagGroup group;

        public override void GetReward()
        {
            Manager<RewardManager>.Instance.GiveLevelUpReward(this);
        }
    }
}
