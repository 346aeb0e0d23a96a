/*
 * Defines an ability that launches missiles repeatedly while it is in use. Use subscribes
 * LaunchMissile to missileRate's OnReady event. Update fills missileRate while the ability is in
 * use, and fills the main cooldown otherwise. Each time missileRate becomes ready, a missile
 * spawns at the runner and missileRate.Use is called. Deactivate removes the subscription, so each
 * Use should be paired with a Deactivate.
 */
using Framework;
using UnityEngine;
using GridBasedRunner;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "SwampThingRoll", menuName = "Skill/Ability/SwampThing/SwampThingRoll", order = 0)]
    public class SwampThingRoll : Ability
    {
        public Missile Missile;
        public Cooldown missileRate = null;
        public bool MustCallState;
        public string CallState;

        public override void Use()
        {
            base.Use();

            if (MustCallState)
            {
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(this.CallState);
            }
            

            // Each call adds another subscription. If Use runs twice without Deactivate, two
            // missiles launch per ready event.
            missileRate.OnReady += LaunchMissile;
        }

        public override void Update()
        {
            base.Update();

            if (!IsInUse)
                Cooldown.Fill(Time.deltaTime * Time.timeScale);
            else
                missileRate.Fill(Time.deltaTime * Time.timeScale);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            missileRate.OnReady -= LaunchMissile;
        }

        private void LaunchMissile()
        {
            Missile missile = Instantiate<Missile>(this.Missile);
            missile.CurrentModule = Runner.Instance.CurrentModule;
            missile.Coord = Runner.Instance.Coord;
            missile.Height += Runner.Instance.HeightOffset;
            missile.PositionInCell = Runner.Instance.PositionInCell;
            // The runner's free-from-lanes position is also copied, so the missile starts where
            // the runner actually is when it is off the lanes.
            missile.FreeModePos = Runner.Instance.FreeFromLanesPosition;
            
            missileRate.Use();
        }
    }
}
