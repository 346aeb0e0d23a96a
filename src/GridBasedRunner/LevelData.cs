/*
 * Asset pairing the module pool and pattern pool for a level.
 */
using UnityEngine;

namespace GridBasedRunner
{
    [CreateAssetMenu()]
    public class LevelData : ScriptableObject
    {
        public ModulePool ModulePool;
        public PatternPool PatternPool;
    }
}
