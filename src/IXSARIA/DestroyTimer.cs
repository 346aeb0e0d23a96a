/*
 * Counts Timer down each frame by scaled frame time and destroys the game object once it reaches
 * zero or less; a start value of zero or less destroys it on the first Update.
 */
using UnityEngine;

namespace IXSARIA
{
    public class DestroyTimer : MonoBehaviour
    {
        public float Timer;

        void Update()
        {
            Timer -= Time.deltaTime * Time.timeScale;
            if (Timer <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
