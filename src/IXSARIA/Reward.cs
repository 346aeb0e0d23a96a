/*
 * Base reward asset with a lazily created id, lists of abilities and blind bags, and a flag for a
 * random ability. GetReward is virtual and only logs here; LevelReward and MissionReward route it
 * to RewardManager. RewardGiven reports this reward to UserManager as a pending reward that has
 * been given.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Framework;
using GridBasedRunner;

namespace IXSARIA
{
    [CreateAssetMenu()]
    public class Reward : ScriptableObject
    {
        [SerializeField]
        private SerializableGuid id;

        public SerializableGuid Id
        {
            get
            {
                // An empty id is replaced on first read, so the id stays the same once set.
                if ((Guid)id == Guid.Empty)
                    id = Guid.NewGuid();
                return id;
            }
        }

        protected bool redeemed;

        [SerializeField]
        [Inspect]
        protected List<Ability> abilities;
        public List<Ability> Abilities { get { return abilities; } }

        [SerializeField]
        private bool randomAbility;
        public bool RandomAbility { get { return randomAbility; } }

        [SerializeField]
        [Inspect]
        protected List<BlindBagReward> blindBags;
        public List<BlindBagReward> BlindBags { get { return blindBags; } }

        public virtual void GetReward()
        {
            Debug.Log("Get reward called");
        }

        public void RewardGiven()
        {
            Manager<UserManager>.Instance.PendingRewardGiven(this);
        }
    }
}
