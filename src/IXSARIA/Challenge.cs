using UnityEngine;
using Framework;
using IXSARIA;
using Framework.Localization;
using Framework.Core;

namespace IXSARIA
{
    /// <summary>
    /// Challenge asset holding the objective, its icon and what is granted on completion.
    /// </summary>
    [CreateAssetMenu()]
    /// <summary>
    /// Gameplay challange accomplished when getting a token
    /// </summary>
    public class Challenge : ScriptableObject
    {
        /// <summary>
        /// Represent all type of gameplay challenge
        /// </summary>
        public enum ChallengeType
        {
            /// <summary>
            /// The player have to reach the end of the chapter
            /// </summary>
            Reach,
            /// <summary>
            /// The player have to collect all the collectables ie:lums
            /// </summary>
            Collect,
            /// <summary>
            /// The player have to defuse all the bomb
            /// </summary>
            Defuse,
            /// <summary>
            /// The player have to pass a certain number of hoop
            /// </summary>
            Hoop,
            /// <summary>
            /// The player have to hit a certain number of target
            /// </summary>
            Target
        }
        /// <summary>
        /// The number in for complete the objective
        /// </summary>
        public int objective;
        /// <summary>
        /// Livery for the hub UI in case of pop up
        /// </summary>
        public TextureReference challengeIcon;
        /// <summary>
        /// The challange type
        /// </summary>
        public ChallengeType challengeType;
        /// <summary>
        /// The reward will give when we'll achieve this challenge
        /// </summary>
        public Reward reward;
        /// <summary>
        /// Battle Pass Token
        /// </summary>
        public int tokenReward;
        /// <summary>
        /// The description in case we need a pop up in this challenge to warn the player
        /// </summary>
        public string description;

        /// <summary>
        /// Grants the reward asset when one is set; the XP branch runs only when none is.
        /// </summary>
        public void GetReward()
        {
            if (reward != null)
            {
                reward.GetReward();
            }
            else
            {
                // manage battle pass token here
                Manager<UserManager>.Instance.GetXp(tokenReward);
            }
        }

    }
}
