/*
 * Asset mapping each villain type to the runner GPI prefab for it; Spawner looks entries up here
 * and uses NONE as the generic choice.
 */
using UnityEngine;
using System;
using Framework.Core;
using GridBasedRunner;

namespace IXSARIA
{
    [CreateAssetMenu()]
    public class GPI : ScriptableObject
    {
        [Serializable]
        public class SkinnedDictionary : UDictionary<EVillain, RunnerGPI>
        {
        }

        [SerializeField]
        private SkinnedDictionary skinnedGPI = new SkinnedDictionary();

        public SkinnedDictionary SkinnedGPIs { get { return skinnedGPI; } }
    }
}
