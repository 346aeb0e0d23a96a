using Framework;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	/// <summary>
	/// League Fury button of the HUD: its gauge shows the fury charge (one per hero power used, or
	/// full with the booster), and once full a press starts the current hero's League Fury.
	/// OnLeagueFury is raised when it starts and OnLeagueFuryOver when it ends.
	/// </summary>
	public class LeagueFuryButton : MonoBehaviour
	{
		public event GenericEventHandler OnLeagueFury;
		public event GenericEventHandler OnLeagueFuryOver;

		[SerializeField]
		private UButton button = null;
		[SerializeField]
		private Image chargeFill = null;

		private Power furyInUse;

		public void Awake()
		{
			Manager<UserManager>.Instance.OnJusticeLeagueUpdated += RefreshStatus;
		}

		public void OnDestroy()
		{
			if (Manager<UserManager>.Instance != null)
			{
				Manager<UserManager>.Instance.OnJusticeLeagueUpdated -= RefreshStatus;
			}
			if (furyInUse != null)
			{
				furyInUse.OnSkillDone -= FuryDone;
			}
		}

		/// <summary>
		/// The charge needed comes from the team leader's League Fury power (4 by default).
		/// </summary>
		private int ChargeNeeded
		{
			get
			{
				LeagueFuryPower power = GameManager.Instance.Team[0].leagueFuryPower as LeagueFuryPower;
				return power != null ? power.NbPowerNeeded : 4;
			}
		}

		public bool IsReady
		{
			get { return furyInUse == null && Manager<UserManager>.Instance.LeagueFuryCharge >= ChargeNeeded; }
		}

		public void RefreshStatus()
		{
			if (chargeFill != null)
			{
				chargeFill.fillAmount = Mathf.Clamp01((float)Manager<UserManager>.Instance.LeagueFuryCharge / ChargeNeeded);
			}
			button.interactable = IsReady;
		}

		public void OnPressed()
		{
			if (!IsReady || Runner.Instance == null || Runner.Instance.CurrentHero.leagueFuryPower == null)
			{
				return;
			}

			furyInUse = Runner.Instance.CurrentHero.leagueFuryPower;
			furyInUse.OnSkillDone += FuryDone;
			Runner.Instance.CurrentHero.UseLeagueFury();

			if (OnLeagueFury != null)
			{
				OnLeagueFury();
			}
			RefreshStatus();
		}

		private void FuryDone(object sender)
		{
			furyInUse.OnSkillDone -= FuryDone;
			furyInUse = null;

			if (OnLeagueFuryOver != null)
			{
				OnLeagueFuryOver();
			}
			RefreshStatus();
		}
	}
}
