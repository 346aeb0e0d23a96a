using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// Boss bar of the HUD: the boss's life, and the points collected toward the life of the next
	/// attack. The values ease toward their targets; Hidebar empties the bar at once so it fills
	/// up again from the targets.
	/// </summary>
	public class BossProgressBar : MonoBehaviour
	{
		public DampedFloat PointsCollected = new DampedFloat() { Damping = 0.3f };
		public DampedFloat NextAttackLife = new DampedFloat() { Damping = 0.3f };
		public DampedFloat BossLife = new DampedFloat() { Damping = 0.3f };

		[SerializeField]
		private Image bossLifeFill = null;
		[SerializeField]
		private Image pointsFill = null;

		private float maxBossLife;

		public void Hidebar()
		{
			PointsCollected.ForceImediateValue(0f);
			NextAttackLife.ForceImediateValue(0f);
			BossLife.ForceImediateValue(0f);
			Refresh();
		}

		private void Update()
		{
			PointsCollected.ApplyDamping();
			NextAttackLife.ApplyDamping();
			BossLife.ApplyDamping();
			Refresh();
		}

		private void Refresh()
		{
			maxBossLife = Mathf.Max(maxBossLife, BossLife.Target);

			if (bossLifeFill != null)
			{
				bossLifeFill.fillAmount = maxBossLife > 0f ? BossLife.Value / maxBossLife : 0f;
			}
			if (pointsFill != null)
			{
				pointsFill.fillAmount = NextAttackLife.Value > 0f ? Mathf.Clamp01(PointsCollected.Value / NextAttackLife.Value) : 0f;
			}
		}
	}
}
