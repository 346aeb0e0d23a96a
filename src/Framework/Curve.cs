using UnityEngine;
using Framework.Core;

namespace Framework
{
    /// <summary>
    /// Asset Class for storing global Curve values (as Asset in the Assets/_Data/Curve directory). 
    /// They can be applied on specific script public AnimationCurve members.
    /// Utilisation example : Input.cs (Curve[] member)
    /// </summary>
    [CreateAssetMenu]
    public class Curve : ScriptableObject
    {
        /// <summary>
        /// Value associated with this ScriptableObject. 
        /// </summary>
        public AnimationCurve Value;
    }
}
