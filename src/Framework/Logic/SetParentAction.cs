/*
 * Moves every listed object under one parent object. When the parent reference yields no object,
 * the objects are detached to the scene root instead. Entries that yield no object are skipped,
 * and Play returns true.
 */
using UnityEngine;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Set Parent")]
    [AddComponentMenu("")]
    public class SetParentAction : LogicAction
    {
        [Inspect]
        [SerializeField]
        private LogicReference[] children;
        [Inspect]
        [SerializeField]
        private LogicReference parent;

        public SetParentAction()
        {
        }

        public override bool Play()
        {
            GameObject parent = (GameObject)this.parent;
            for (int i = 0; i < children.Length; ++i)
            {
                GameObject gameObject = (GameObject)children[i];
                if (gameObject != null)
                {
                    // Setting transform.parent keeps each child's world position, rotation and
                    // scale.
                    if (parent != null)
                        gameObject.transform.parent = parent.transform;
                    else
                        gameObject.transform.parent = null;
                }
            }

            return true;
        }
    }
}
