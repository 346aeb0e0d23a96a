/*
 * Asset describing a blind bag reward: its group, token count, bag type and lists of booster and
 * emblem rewards, identified by a lazily created id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Framework;
using GridBasedRunner;

namespace IXSARIA
{
    [CreateAssetMenu()]
    public class BlindBagReward : ScriptableObject
    {
        [SerializeField]
        private SerializableGuid id;

        public SerializableGuid Id
        {
            get
            {
                // An empty id is replaced on first read, so later reads return the same value.
                if ((Guid)id == Guid.Empty)
                    id = (SerializableGuid)Guid.NewGuid();
                return id;
            }
        }

        public LevelBlindBagGroup group;
        public int tokensNumber;
        public BlindBagType blindBagType;
        public List<BoosterReward> boosters = new List<BoosterReward>();
        public List<EmblemReward> emblems = new List<EmblemReward>();
    }
}
