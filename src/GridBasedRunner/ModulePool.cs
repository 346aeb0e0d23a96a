/*
 * Asset holding a list of Module entries, referenced from level data.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GridBasedRunner
{
    [CreateAssetMenu()]
    public class ModulePool : ScriptableObject
    {
        public List<Module> Modules;

        public void AssignFromFolder()
        {
        }
    }
}
