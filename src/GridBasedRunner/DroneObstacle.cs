/*
 * An Obstacle whose Enter only calls the base, so it blocks exactly like Obstacle.
 */
using Framework.Audio;
using UnityEngine;

namespace GridBasedRunner
{
    public class DroneObstacle : Obstacle
    {
        public override void Enter()
        {
            base.Enter();
        }

    }
}
