using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Lobo, met on the mission's Lobo pattern, starts in his cell: when the runner comes within
	/// ReachDistance he runs ahead of it at its speed and attacks at once, then every AttackRate
	/// seconds (his animator's attack state, whose event makes LoboAnimEventReceiver fire
	/// Attack1Missile back at the runner), then leaves after AttackCount attacks: he runs off
	/// ahead and is gone at the end of the track.
	/// </summary>
	public class Lobo : Missile
	{
		public static bool IsFighting;

		public Missile Attack1Missile;
		public string AttackState = "Attack1";
		public float ReachDistance = 30;
		public float AttackRate = 2;
		public int AttackCount = 3;

		Animator animator;
		float nextAttack;
		int attacks;
		bool engaged;

		protected override void Start()
		{
			// Placed on a pattern: he starts from his cell of its module.
			Pattern pattern = GetComponentInParent<Pattern>();
			SplineCoordinate cell = GetComponent<SplineCoordinate>();
			if (CurrentModule == null && pattern != null && cell != null)
			{
				CurrentModule = pattern.Module;
				Coord = new IntVector3(cell.Binormal, cell.Height, cell.Distance);
			}

			base.Start();
			animator = GetComponentInChildren<Animator>();
			pos.ForceImediateValue(transform.position);
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();

			if (CurrentModule == null)
			{
				Destroy(gameObject);
				return;
			}

			Runner runner = Runner.Instance;
			if (runner == null)
				return;

			if (!engaged)
			{
				if (Mathf.Abs(transform.position.z - runner.transform.position.z) > ReachDistance)
					return;

				engaged = true;
				IsFighting = true;
				speed.Target = runner.Speed.Target;
				nextAttack = 0;
				if (IngameHudScreen.Instance != null)
					IngameHudScreen.Instance.SetForLobo();
				return;
			}

			if (attacks >= AttackCount)
				return;

			nextAttack -= Time.deltaTime;
			if (nextAttack > 0)
				return;

			nextAttack = AttackRate;
			attacks++;
			if (animator != null)
				animator.Play(AttackState);

			if (attacks >= AttackCount)
				Leave();
		}

		void Leave()
		{
			IsFighting = false;
			speed.Target *= 2;
			if (IngameHudScreen.Instance != null)
				IngameHudScreen.Instance.SetForNormalGamePlay();
		}

		void OnDestroy()
		{
			if (engaged && attacks < AttackCount)
				IsFighting = false;
		}
	}
}
