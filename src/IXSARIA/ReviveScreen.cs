using Framework;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Offered when the team is wiped: revive spends one revive booster from the inventory and
	/// raises OnRevive; skip raises OnSkip. Revive is only possible with a booster left.
	/// </summary>
	public class ReviveScreen : View
	{
		public event GenericEventHandler OnSkip;
		public event GenericEventHandler OnRevive;

		[SerializeField]
		private UButton reviveButton = null;
		[SerializeField]
		private TextMeshProUGUI reviveCountText = null;

		public override void Start()
		{
			base.Start();

			int revives = Manager<BoosterInventoryManager>.Instance.GetTotalBoosterType(BoostersType.REVIVES);
			reviveButton.interactable = revives > 0;
			if (reviveCountText != null)
			{
				reviveCountText.text = revives.ToString();
			}
		}

		public void RevivePressed()
		{
			if (Manager<BoosterInventoryManager>.Instance.GetTotalBoosterType(BoostersType.REVIVES) <= 0)
			{
				return;
			}

			Manager<BoosterInventoryManager>.Instance.RemoveBooster(BoostersType.REVIVES, 1);
			UIManager.CloseView(this);
			if (OnRevive != null)
			{
				OnRevive();
			}
		}

		public void SkipPressed()
		{
			UIManager.CloseView(this);
			if (OnSkip != null)
			{
				OnSkip();
			}
		}
	}
}
