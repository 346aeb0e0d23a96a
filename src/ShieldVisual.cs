/*
 * Each frame, shows the shield mesh and its effect only while the runner has a shield and its Y
 * coordinate is below 10.
 */
using UnityEngine;

public class ShieldVisual : MonoBehaviour {

	public MeshRenderer mr;
	public Transform Fx;

	private void Update () {
		// If the runner, its hero or the renderer is missing, visibility stays unchanged.
		if(GridBasedRunner.Runner.Instance != null && GridBasedRunner.Runner.Instance.CurrentHero != null && mr != null)
		{
			bool enable = GridBasedRunner.Runner.Instance.HaveShield && GridBasedRunner.Runner.Instance.Coord.Y <10;
			mr.enabled = enable;
			if(Fx != null)
				Fx.gameObject.SetActive(mr.enabled);
		}
	}

}
