/*
 * Spawns the configured effect at the object's last position and rotation whenever Unity destroys
 * it, including on scene unload.
 */
using UnityEngine;
using Framework.FX;

namespace IXSARIA
{
    public class SpawnFXOnDestroy : MonoBehaviour
    {
        [SerializeField] FXDefinition fx;

        public void OnDestroy()
        {
            if (fx != null)
                fx.Spawn(transform.position, transform.rotation, true);
        }
    }
}
