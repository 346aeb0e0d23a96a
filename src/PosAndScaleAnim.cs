/*
 * Each Update steps a damped scale value and applies it uniformly to this object's local scale.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;

public class PosAndScaleAnim : MonoBehaviour
{
	[HideInInspector]
	public DampedFloat scale;

	private float frame;

	private void Start()
	{
		scale.ForceImediateValue(1.0f);
		scale.Damping = 0.25f;
		scale.Velocity = 25;
	}//end Start()
	
	private void Update()
	{
		// This is stepped before Scale reads Value, so the applied scale reflects this frame's
		// step.
		scale.ApplyDamping();
		Scale();
	}//end Update()

	private void Scale()
	{
		frame += Time.deltaTime * Time.timeScale;
		transform.localScale = Vector3.one * scale.Value;
	}//end Scale()
}//end PosAndScaleAnim
