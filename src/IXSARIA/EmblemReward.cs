/*
 * Serializable emblem grant: a quantity plus either a chosen emblem or a random one; IsNotRandom
 * is the condition given to the Inspect attribute on the emblem field.
 */
using System;
using Framework;
using GridBasedRunner;

namespace IXSARIA
{
    [Serializable]
    public class EmblemReward
    {
        [Inspect("IsNotRandom")]
        public CharacterEmblem emblem;
        public bool randomEmblem;
        public int emblemQty;

        public bool IsNotRandom()
        {
            return !randomEmblem;
        }
    }
}
