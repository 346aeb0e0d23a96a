/*
 * Defines an ability that pulls nearby tokens toward the runner. On use, it runs the base ability
 * behavior and spawns the effect prefab as a child of the runner. It then adds an Attractor
 * targeting the runner to each token whose distance is less than Range.
 */
using Framework;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "AttractorAbility", menuName = "Skill/Ability/AttractorAbility")]
    public class AttractorAbility : Ability
    {
        public float Range;
        public GameObject Fx;

        public override void Use()
        {
            base.Use();

            GameObject go = (GameObject) Instantiate(this.Fx, Runner.Instance.transform.position, Quaternion.identity);
            go.transform.parent = Runner.Instance.transform;

            // FindObjectsOfType searches the whole scene for active Token objects each time the
            // ability is used.
            Token[] tokens = FindObjectsOfType<Token>();

            foreach (Token t in tokens)
            {
                // A token exactly Range away is not attracted. Each use adds another Attractor
                // component, even to a token that already has one.
                if ((t.transform.position - Runner.Instance.transform.position).magnitude < this.Range)
                {
                    Attractor att = t.gameObject.AddComponent<Attractor>();
                    att.Target = Runner.Instance.transform;
                }
            }
        }
    }
}
