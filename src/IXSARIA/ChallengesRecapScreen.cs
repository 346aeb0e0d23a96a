using System.Collections.Generic;
using Framework;
using Framework.UI;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Shown after a run while challenges are active: one panel per active challenge with its
	/// progress; continue raises OnSkip and closes it.
	/// </summary>
	public class ChallengesRecapScreen : View
	{
		public event GenericEventHandler OnSkip;

		[SerializeField]
		private List<ChallengeVisual> challenges = new List<ChallengeVisual>();

		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);

			List<Chalenge> active = Manager<ChallengeManager>.Instance.CurrentActiveChallenges;
			for (int i = 0; i < challenges.Count; i++)
			{
				bool shown = i < active.Count && active[i] != null;
				challenges[i].gameObject.SetActive(shown);
				if (shown)
				{
					challenges[i].InitPanel(active[i]);
				}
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
