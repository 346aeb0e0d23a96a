/*
 * Relays animation events to the parent Lobo. Fire plays the laser sound and spawns a copy of
 * Lobo's missile at Lobo's module, cell and position in the cell.
 */
using System;
using UnityEngine;
using GridBasedRunner;

namespace IXSARIA
{
	public class LoboAnimEventReceiver : MonoBehaviour
	{
		public Lobo Lobo;

		private void Awake()
		{
			// Requires a Lobo component on the parent transform.
			Lobo = transform.parent.GetComponent<Lobo>();
		}

		private void Fire()
		{
			Framework.Audio.AudioManager.Play(Framework.Audio.AudioTag.SFX_LOBO_LASER, false);
			GridBasedRunner.Missile missileInstance = UnityEngine.Object.Instantiate<GridBasedRunner.Missile>(Lobo.Attack1Missile);
			missileInstance.CurrentModule = Lobo.CurrentModule;
			missileInstance.Coord = Lobo.Coord;
			missileInstance.PositionInCell = Lobo.PositionInCell;
		}
	}
}
