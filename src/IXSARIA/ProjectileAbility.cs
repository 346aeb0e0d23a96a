/*
 * Defines an ability that fires a missile after a delay. Use runs the base behavior and can play a
 * named state on the current costume's animator. It then starts a coroutine on the game manager,
 * because a ScriptableObject cannot run coroutines itself. The cooldown fills only while the
 * ability is not in use.
 */
using System.Collections;
using Framework;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "ProjectileAbility", menuName = "Skill/Ability/ProjectileAbility")]
    public class ProjectileAbility : Ability
    {
        public Missile PrefabMissile;
        public bool MustCallState;
        public string CallState;
        public float MissileDelay;

        public override void Update()
        {
            base.Update();

            if (!IsInUse)
                Cooldown.Fill(Time.deltaTime * Time.timeScale);
        }

        public override void Use()
        {
            base.Use();

            if (MustCallState)
            {
                // This uses the current costume's animator directly, without a null check.
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(this.CallState);
            }
            GameManager.Instance.StartCoroutine(SendMissile());
        }


        private IEnumerator SendMissile()
        {
            // After MissileDelay seconds, a missile is created and placed in the runner's module,
            // coordinate and cell position. The runner's values are read when the missile spawns,
            // not when the ability was used.
            yield return new WaitForSeconds(MissileDelay);

            Missile missile = Instantiate<Missile>(this.PrefabMissile);
            missile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            missile.Coord = RunnerGameManager.Runner.Coord;
            // The runner's height offset is added to the prefab's own height instead of replacing
            // it.
            missile.Height += RunnerGameManager.Runner.HeightOffset;
            missile.PositionInCell = RunnerGameManager.Runner.PositionInCell;
        }
    }
}
