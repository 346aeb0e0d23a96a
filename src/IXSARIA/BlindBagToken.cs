/*
 * Any collider entering the trigger, not only the runner, adds one blind bag and destroys the
 * token.
 */
using UnityEngine;

namespace IXSARIA
{
    public class BlindBagToken : MonoBehaviour
    {
        public void Collect()
        {
            GameManager.Instance.BlindBags++;
        }
        void OnTriggerEnter(Collider other)
        {
            Collect();
            Destroy(gameObject);
        }
       
    }
}
