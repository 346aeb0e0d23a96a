/*
 * Base spawner for runner gameplay items: Start picks the current chapter's villain type or the
 * generic NONE entry of Target, then a coroutine instantiates that prefab through the pool under
 * this object's parent. Every spawner shares static state: LastSpawnFrame staggers coroutine
 * spawns to one per frame, and SpawnedObjects records each instance so DestroyAllSpawned can
 * remove them together. Spawning also links the instance to the parent Pattern and, when this
 * object has a SplineCoordinate, copies it and registers the item in the pattern's grid.
 * Subclasses override Start or SpawnElement to change when and what is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using GridBasedRunner;
using Framework;
using Framework.Pooling;
using Framework.Audio;
using UnityEngine;
using Framework.Localization;

namespace IXSARIA
{
    /// <summary>
    /// Spawn decoration 
    /// </summary>
    public class Spawner : MonoBehaviour
    {
        public GPI Target;
        [SerializeField]
        private bool alwaysVillainsSkins = false;
        /// <summary>
        /// Chance from 0 to 1 of using the NONE skin when the chapter's villain also has an entry;
        /// its Inspect attribute is tied to NotAlwayVillains.
        /// </summary>
        [SerializeField]
        [Inspect("NotAlwayVillains")]
        [Range(0, 1)]
        private float chancesOfGeneric = 0.5f;
        public Mesh ObjectDisplayMesh;
        public Color DisplayMeshColor;
        public GameObject instanceTarget;

        /// <summary>
        /// Frame of the latest spawn by any spawner; SpawnElement waits while it matches the
        /// current frame.
        /// </summary>
        [HideInInspector]
        public static int LastSpawnFrame = 0;
        [HideInInspector]
        public static WaitForEndOfFrame SkipFrame = new WaitForEndOfFrame();

        /// <summary>
        /// Only DestroyAllSpawned empties this list, so it keeps instances from every spawner until
        /// that call.
        /// </summary>
        [HideInInspector]
        public static List<GameObject> SpawnedObjects = new List<GameObject>();
        public static void DestroyAllSpawned()
        {
            for (int i = 0; i < SpawnedObjects.Count; i++)
            {
                var go = SpawnedObjects[i];
                // Entries already destroyed elsewhere compare equal to null under Unity's object
                // equality and are skipped.
                if (go != null)
                    Destroy(go);
            }

            SpawnedObjects.Clear();
        }
        public bool NotAlwayVillains()
        {
            return !alwaysVillainsSkins;
        }


        protected bool DestroyIfToCloseFromStart()
        {
            // Example: a spawner at z 120 is destroyed, one at z 150 stays. Unity carries out the
            // destroy at the end of the frame.
            if (transform.position.z < 150)
            {
                Destroy(gameObject);
                return true;
            }
            return false;
        }


        protected virtual IEnumerator SpawnElement(EVillain type, bool destroySpawner = true)
        {
            // WaitForEndOfFrame resumes in the same frame, so the loop checks again and yields
            // once more; the spawn happens at the end of a later frame.
            while (Time.frameCount == LastSpawnFrame)
                yield return new WaitForEndOfFrame();


            // The frame is claimed before any lookup, so even a failed lookup holds the next
            // spawner back a frame.
            LastSpawnFrame = Time.frameCount;

            RunnerGPI element;

            // A villain type with no entry ends the coroutine without spawning, and the spawner is
            // then not destroyed here.
            if (!Target.SkinnedGPIs.TryGetValue(type, out element))
                yield break;
            // Checked after the wait, since this spawner or the prefab may have been destroyed
            // meanwhile.
            if (gameObject == null || element == null || element.gameObject == null)
                yield break;
            Spawning(element, destroySpawner);
        }
        protected virtual void SpawnElementImediate(EVillain type, bool destroySpawner = true)
        {

            // Unlike SpawnElement this does not wait for a free frame; it only claims the current
            // one, so coroutine spawners defer to it.
            LastSpawnFrame = Time.frameCount;

            RunnerGPI element;

            if (!Target.SkinnedGPIs.TryGetValue(type, out element))
                return;
            Spawning(element, destroySpawner);
        }

        protected virtual void Start()
        {
            DestroyIfToCloseFromStart();
            if (Target == null)
            {
                Destroy(gameObject);
                return;
            }
            if (Target.SkinnedGPIs == null || Target.SkinnedGPIs.Count == 0)
            {
                Destroy(gameObject);
                return;
            }


            EVillain selectedVillainType = GameManager.Instance.CurrentChapter.VillainType;


            // Example: chapter villain X with entries for X and NONE, alwaysVillainsSkins off,
            // chancesOfGeneric 0.5 and NoGenericGPI off: a roll of 0.3 picks NONE and 0.7 picks X.
            // If X has no entry, NONE is used unless alwaysVillainsSkins is on, in which case X is
            // still requested and the lookup fails.
            bool selectNoneVillain = false;
            if (Target.SkinnedGPIs.ContainsKey(selectedVillainType))
            {
                if (!alwaysVillainsSkins && Target.SkinnedGPIs.ContainsKey(EVillain.NONE))
                {
                    float rand = Random.Range(0f, 1f);
                    if (rand < chancesOfGeneric && !GameManager.Instance.CurrentChapter.NoGenericGPI)
                        selectNoneVillain = true;
                }
            }
            else
                selectNoneVillain = !alwaysVillainsSkins;




            // Always passes true, so the spawner is removed once an element is spawned.
            StartCoroutine(SpawnElement(selectNoneVillain == false ? selectedVillainType : EVillain.NONE, true));
        }

        protected void Spawning(RunnerGPI element, bool destroySpawner = true)
        {
            instanceTarget = Pool.Instantiate(element.gameObject, transform.position, transform.rotation);
            instanceTarget.name = "Spawned_" + instanceTarget.name;
            instanceTarget.transform.parent = transform.parent;

            // Precondition: the instance carries RunnerGPI and this spawner's direct parent
            // carries a Pattern.
            RunnerGPI gpi = instanceTarget.GetComponent<RunnerGPI>();
            gpi.pattern = AquirePattern();
            var spl = GetComponent<SplineCoordinate>();
            if (spl != null)
            {
                var c = instanceTarget.AddComponent<SplineCoordinate>();
                c.Binormal = spl.Binormal;
                c.Height = spl.Height;
                c.Distance = spl.Distance;
                c.pattern = gpi.pattern;
                // Puts the item into the pattern's grid at the copied binormal, height and
                // distance, so the pattern can find it by cell.
                gpi.pattern.GPIs[c.Binormal, c.Height, c.Distance] = gpi;
            }
            SpawnedObjects.Add(instanceTarget);

            // Passing false keeps the spawner alive, which FtueActionInfoSpawner relies on.
            if (destroySpawner)
                Destroy(gameObject);
        }

        /// <summary>
        /// Recup the parent pattern set by the procedural generation
        /// </summary>
        /// <returns> Parent pattern of the spawner</returns>
        private Pattern AquirePattern()
        {
            // Only the direct parent is checked, so the spawner must sit directly under its
            // pattern.
            return transform.parent.GetComponent<Pattern>();
        }
    }
}
