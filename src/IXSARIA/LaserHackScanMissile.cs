/*
 * Extends the per-row scan: on each cell change, pieces on the missile's row that carry a
 * LaserObstacle are shut off and pieces with a DroneObstacle are destroyed, each with a sound,
 * when the matching flag is set. No lane range applies to these. The base ScanRows then runs its
 * usual rules over the same row.
 */
using UnityEngine;
using GridBasedRunner;
using Framework.Audio;

namespace IXSARIA
{
	public class LaserHackScanMissile : Missile 
    {
        /// <summary>
        /// Set in the inspector; with both false only the base scan has any effect.
        /// </summary>
        public bool DestroyDrones = false;
        public bool ShutLaserOff = false;

        protected override void ScanRows()
        {
          
            for (int i = 0; i < SplineCoordinates.Length; i++)
            {
                SplineCoordinate spl = SplineCoordinates[i];

                if(spl == null)
                {
                    continue;
                }

                bool onSameRow = spl.Distance == Coord.Z;

                if (!onSameRow)
                {
                    continue;
                }

                if (this.ShutLaserOff)
                {
                    LaserObstacle laserObs = spl.gameObject.GetComponent<LaserObstacle>();

                     if (laserObs != null)
                     {
                         laserObs.CloseLaser();
                         AudioManager.Play(AudioTag.SFX_CYBORG_DISABLE);
                     }
                }

                if (this.DestroyDrones)
                {
                    DroneObstacle droneObs = spl.gameObject.GetComponent<DroneObstacle>();

                    if (droneObs != null)
                    {
                        // Unity removes the drone at the end of the frame, so the base scan below
                        // still sees it.
                        Destroy(droneObs.gameObject);
                        AudioManager.Play(AudioTag.SFX_CYBORG_DISABLE);
                    }
                }
               
               
            }



            base.ScanRows();
        }
	}
}
