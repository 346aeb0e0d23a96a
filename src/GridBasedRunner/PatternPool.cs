/*
 * Asset holding a list of Pattern entries, referenced from level data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GridBasedRunner
{
    [CreateAssetMenu()]
    public class PatternPool : ScriptableObject
    {
        public List<Pattern> Patterns;
    }
}
