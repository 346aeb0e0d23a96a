/*
 * Decides in Start whether to place one emblem pickup taken from skinnedGPI, then destroys itself
 * either way. A spawn chance shared by every instance starts at one half, goes back to one half
 * after a spawn and grows by one half after each miss. The hero slot favours heroes that still
 * have locked costumes and falls back to any slot of skinnedGPI.
 */
using UnityEngine;
using System.Collections.Generic;
using GridBasedRunner;
using Framework;
using Framework.Pooling;
using Framework.Audio;

namespace IXSARIA
{
    public class EmblemSpawner : Spawner
    {
        private const float STARTING_CHANCE = 0.5f;
        private int nbMissionNeeded;

        [SerializeField]
        RunnerGPI[] skinnedGPI;

        private float toAddChance = STARTING_CHANCE;
        /// <summary>
        /// Static, so the chance carries from one spawner to the next; toAddChance is the
        /// per-instance step. Example: 0.5, a roll of 0.8 misses and raises it to 1.0, so the next
        /// roll all but surely spawns and resets it to 0.5.
        /// </summary>
        private static float chanceToSpawn = STARTING_CHANCE;

        protected override void Start()
        {
            DestroyIfToCloseFromStart();
            if (skinnedGPI.Length == 0 || !GameManager.Instance.CanSpawnEmblem(nbMissionNeeded))
            {
                Destroy(gameObject);
                return;
            }

            ValidHeroIndex();

            float rand = UnityEngine.Random.Range(0f, 1f);

            if (rand < chanceToSpawn)
            {
                chanceToSpawn = STARTING_CHANCE;

                // Precondition: skinnedGPI needs at least as many entries as there are playable
                // heroes, since a hero's index picks its entry.
                int indexOfHero = ValidHeroIndex();

                instanceTarget = Pool.Instantiate(skinnedGPI[indexOfHero].gameObject, transform.position, transform.rotation);
                instanceTarget.name = "Spawned_" + instanceTarget.name;

                GameManager.Instance.CurrentMission.EmblemSpawned = true;
            }
            else
            {
                chanceToSpawn += toAddChance;
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Check if the Hero is unlocked and if he has costume avalaible
        /// </summary>
        /// <returns>the index of the hero eligible</returns>
        private int ValidHeroIndex()
        {
            List<int> index = new List<int>();

            for (int i = 0; i < Manager<DataManager>.Instance.PlayableHeroes.Count; i++)
            {
                Hero hero = Manager<DataManager>.Instance.PlayableHeroes[i];
                if (hero.LockedCostumes > 0)
                {
                    index.Add(i);
                }
            }

            // Example: if heroes 0 and 2 have locked costumes, the result is 0 or 2 with equal
            // odds; if none do, any index below skinnedGPI.Length.
            if (index.Count > 0)
            {
                return index[UnityEngine.Random.Range(0, index.Count)];

            }
            else
            {
                return UnityEngine.Random.Range(0, skinnedGPI.Length);
            }
        }
    }
}
