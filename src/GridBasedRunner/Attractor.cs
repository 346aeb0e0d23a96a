using Framework;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// Pulls its object toward Target through the damped Pos, from where the object stands when
	/// the attractor is added.
	/// </summary>
	public class Attractor : MonoBehaviour
	{
		public Transform Target;
		public DampedVector3 Pos = new DampedVector3();

		void Awake()
		{
			Pos.Damping = 0.1f;
			Pos.Value = transform.position;
			Pos.Target = transform.position;
		}

		void Update()
		{
			if (Target == null)
			{
				return;
			}

			Pos.Target = Target.position;
			Pos.ApplyDamping();
			transform.position = Pos.Value;
		}
	}
}
