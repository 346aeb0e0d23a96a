/*
 * Shows the level-up reward and hands it out in two stages. An ability is unlocked as soon as Init
 * runs, while a blind bag is given only after the OUT animation finishes. The claim button's
 * listener is swapped between stages: ClaimReward first, then, for abilities, ClosePanel once
 * TapClaim returns to IDLE. WaitForAnimationDone polls the animator every frame to order these
 * steps. OutAnimDone then marks the reward given, saves preferences and closes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using Framework;
using Framework.UI;
using Framework.Audio;
using Framework.Localization;
using Framework.Core;
using GridBasedRunner;

namespace IXSARIA
{
	public class LevelUpViewInfo : IViewInfo 
	{
		public LevelUpViewInfo ( LevelReward reward )
		{
			this.reward = reward;
		}

		public LevelReward reward;
	}

	public class LevelUpScreen : View
	{
		const int DEFAULT_SORTING_ORDER = 37;

		[SerializeField] GameObject blindBag;
		[SerializeField] GameObject abilityIcon;

		private LevelReward reward;
        private bool isItAnAbility;

		[SerializeField] private TextMeshProUGUI levelText;
		[SerializeField] private TextMeshProUGUI rewardText;

		[SerializeField] private Animator anim;
		[SerializeField] private UButton claimButton;
        public delegate void AnimDone();

		public override void Init( IViewInfo viewInfo )
		{
			base.Init( viewInfo );
			// Example: at level 5 the sorting order is 32, so a screen for a lower level is drawn
			// above one for a higher level.
			GetComponent<Canvas>().sortingOrder = DEFAULT_SORTING_ORDER - Manager<UserManager>.Instance.CurrentLevel;

			AudioManager.Play( AudioTag.SFX_RESULT_LEVEL_UP );

			this.reward = ( viewInfo as LevelUpViewInfo ).reward;

			claimButton.onClick.AddListener(()=>{ClaimReward();});

			levelText.text = Manager<UserManager>.Instance.CurrentLevel.ToString();

			// Only the Common group can give an ability: a random one if RandomAbility is set,
			// otherwise the first listed. Every other case is treated as a blind bag.
			if ( reward.group == EconomyManager.BlindBagGroup.Common && reward.RandomAbility)
			{
                isItAnAbility = true;
				Skill ability = Manager<RewardManager>.Instance.GetRandomAbility();
				Manager<UserManager>.Instance.UnlockAbility( ability );

				RawImage icon = abilityIcon.GetComponentInChildren<RawImage>();
				icon.texture = ability.Icon;

				rewardText.text = ability.SkillName;
			}
			else if ( reward.group == EconomyManager.BlindBagGroup.Common && reward.Abilities.Count > 0  )
			{
				isItAnAbility = true;
				Manager<UserManager>.Instance.UnlockAbility( reward.Abilities[0] );

				RawImage icon = abilityIcon.GetComponentInChildren<RawImage>();
				icon.texture = reward.Abilities[0].Icon;

				rewardText.text = reward.Abilities[0].SkillName;
			}
			else
            {
                isItAnAbility = false;
				rewardText.text = LocalizationManager.GetText("_Common","BlindBag");
            }
		}

		public override void Start()
		{
			base.Start();
			// A normalized time of 1 starts the IN state at its end.
			anim.Play("IN",0,1f);
		}

		/// <summary>
		/// Checks animator layer 0 once per frame and runs the callback on the first frame the
		/// named state is current; there is no time limit on the wait.
		/// </summary>
		private IEnumerator WaitForAnimationDone ( string animState, AnimDone callback )
		{
			while ( ! anim.GetCurrentAnimatorStateInfo(0).IsName(animState) )
			{
				yield return null;
			}

			callback();
		}

		public void ClaimReward ()
		{
			// Cleared first so repeated taps cannot restart the animation.
			claimButton.onClick.RemoveAllListeners();

            if(isItAnAbility)
            {
				AudioManager.Play( AudioTag.SFX_REWARD_ABILITY );
                abilityIcon.SetActive( true );
                anim.Play("TapClaim",0,0f);
				StartCoroutine( WaitForAnimationDone ( "IDLE", TapClaimAnimDone ) );
            }
            else
            {
	            anim.Play("OUT",0,0f);
				StartCoroutine( WaitForAnimationDone ( "Done", OutAnimDone ) );
			}
		}

		private void TapClaimAnimDone()
		{
			claimButton.onClick.AddListener(()=>{ClosePanel();});
		}

		private void ClosePanel ()
		{
			claimButton.onClick.RemoveAllListeners();
			anim.Play("OUT",0,0f);
			StartCoroutine( WaitForAnimationDone ( "Done", OutAnimDone ) );
		}

		private void OutAnimDone ()
		{
			if ( ! isItAnAbility )
			{
				// The end of the BlindBag screen is registered before the bags are given.
				Manager<RewardManager>.Instance.ListenForRewardEnd(typeof(BlindBag));

				var blindBags = new System.Collections.Generic.List<BlindBagReward>();

				// A non-Common group yields one bag drawn from that group; Common passes its own
				// bag list.
				if ( reward.group != EconomyManager.BlindBagGroup.Common)
				{
					blindBags.Add( Manager<RewardManager>.Instance.GetBlindBagFromGroup(reward.group, true));
				}
				else
				{
					blindBags = reward.BlindBags;
				}

				Manager<RewardManager>.Instance.GiveBlindBags( blindBags );
			}
			else
			{
				Manager<RewardManager>.Instance.ListenForRewardEnd(typeof(LevelUpScreen));
			}

			// Marked given and saved for both ability and bag rewards before the view closes.
			reward.RewardGiven();
			Preference.Save();

			UIManager.CloseView(this);
		}
	}
}
