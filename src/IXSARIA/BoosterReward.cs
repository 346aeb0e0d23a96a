/*
 * Serializable pair of a booster type and the quantity granted.
 */
using System;
using GridBasedRunner;

namespace IXSARIA
{
    [Serializable]
    public class BoosterReward
    {
        public BoostersType booster;
        public int boosterQty;
    }
}
