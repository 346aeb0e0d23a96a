/*
 * Spawns a copy of a template object at an offset in a target object's local space, with the
 * target's rotation. It can also parent the copy to the target. It adds a SelfDestructFX component
 * when selfDestroy is set and the copy has none. Play returns true whether it spawned the copy or
 * skipped because the template or target was missing.
 */
using UnityEngine;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Particle Spawn")]
    [AddComponentMenu("")]
    public class ParticleSpawnAction : LogicAction
    {
        [Inspect]
        [SerializeField]
        private GameObject template;

        [Inspect]
        [SerializeField]
        private LogicReference target;

        [Inspect]
        [SerializeField]
        private Vector3 offset;

        [Inspect]
        [SerializeField]
        private bool selfDestroy = true;

        [Inspect]
        [SerializeField]
        private bool parentToTarget = true;

        public ParticleSpawnAction()
        {
        }

        public override bool Play()
        {
            if (template == null)
                return true;

            GameObject gameObject = (GameObject)target;
            if (gameObject == null)
                return true;

            // TransformPoint turns the local offset into world space, so an offset of (0,1,0)
            // follows the target's position, rotation and scale.
            GameObject instance = (GameObject)Instantiate(template, gameObject.transform.TransformPoint(offset), gameObject.transform.rotation);
            if (parentToTarget)
                instance.transform.parent = gameObject.transform;

            SelfDestructFX fx = instance.GetComponent<SelfDestructFX>();
            if (fx == null && selfDestroy)
                instance.AddComponent<SelfDestructFX>();


            return true;
        }
    }
}
