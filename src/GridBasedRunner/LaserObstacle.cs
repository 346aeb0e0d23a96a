/*
 * Runtime-switchable obstacle: CloseLaser hides the beam and lets a grounded runner pass, and
 * OpenLaser shows it and blocks again.
 */
using UnityEngine;

namespace GridBasedRunner
{
    public class LaserObstacle : Obstacle
    {
        public GameObject LaserVisual;
        public bool LaserOn = true;

        public void CloseLaser()
        {
            canGoThrough = true;
            // The assignment sets LaserOn and passes the same value to SetActive.
            LaserVisual.SetActive(LaserOn = false);
        }
        public void OpenLaser()
        {
            canGoThrough = false;
            LaserVisual.SetActive(LaserOn = true);
        }
    }
}
