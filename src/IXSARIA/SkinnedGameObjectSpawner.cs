/*
 * Places one skin picked from Objects at this point in Start when SpawnOnstart is set, then
 * destroys itself whether or not it spawned. Both the spawn roll and the skin pick use NoiseUtil
 * with a seed made from the x and z position. The copy joins this object's parent with unit scale
 * and takes the skin's name.
 */
using UnityEngine;
using Framework;
using Framework.ProceduralGeneration;

namespace IXSARIA
{
    public class SkinnedGameObjectSpawner : MonoBehaviour
    {
        public SkinnedGameObject Objects;
        public bool SpawnOnstart = true;
        [Range(0f, 1f)]
        public float ChancesOfSpawn = 1;


        void Start()
        {
            if (SpawnOnstart)
                Spawn();

            Destroy(gameObject);
        }

        public void Spawn()
        {
            // Example: at x 12.5 and z 4 the seed is 50; any point where x × z is 50 gets the same
            // seed, and every point on x = 0 or z = 0 gets 0.
            int seed = (int)(transform.position.x * transform.position.z);
            // Returns when the roll is at or above the chance, so the higher ChancesOfSpawn is,
            // the more spawns happen.
            if (NoiseUtil.Range(0, 100, seed) >= (int)(ChancesOfSpawn * 100))
                return;
            
            // The same seed feeds the roll and this pick, so the chosen skin is tied to the roll
            // for a given spot.
            int spawnedIndex = NoiseUtil.Range(0, Objects.SkinsRef.Count, seed);
            
            // Entries whose reference holds no object are skipped without spawning.
            if (Objects.SkinsRef[spawnedIndex].Object != null)
            {
                GameObject spawned = Instantiate(Objects.SkinsRef[spawnedIndex].Object, transform.position, transform.rotation);
                spawned.name = Objects.SkinsRef[spawnedIndex].Object.name;
                spawned.transform.parent = transform.parent;
                spawned.transform.localScale = Vector3.one;
            }
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(transform.position, Vector3.one * 0.25f);
        }
    }
}
