/*
 * Trigger volume that ignores the runner, collects any Collectable it touches through Collect, and
 * destroys every other object entering it.
 */
using UnityEngine;
using Framework.Core;

namespace IXSARIA
{
    using GridBasedRunner;

    public class LeagueFury : MonoBehaviour
    {
        void OnTriggerEnter(Collider other)
        {
            Runner Pot = other.gameObject.GetComponent<Runner>();
            if (Pot != null)
            {
                return;
            }

            Collectable coll = other.gameObject.GetComponent<Collectable>();
            if (coll != null)
            {
                coll.Collect();
            }
            else
            {
                Destroy(other.gameObject);
            }
        }
    }
}
