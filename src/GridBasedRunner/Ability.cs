/*
 * Defines an unlockable skill asset that plays a sound when used. It counts as locked unless the
 * user manager lists it as temporarily unlocked or its Id is among the user's unlocked abilities.
 */
using Framework.Audio;
using Framework;

namespace GridBasedRunner
{
	using UnityEngine;

	[CreateAssetMenu]
	public class Ability : Skill, iUnlockable
	{
        public AudioTag audioToPlayOnUse;

		public bool isTemporarlyUnlocked
		{
			get
			{
				return Manager<IXSARIA.UserManager>.Instance.TemporaryUnlockedObjects.Contains(this);
			}
		}
	    
		public bool IsLocked
		{
			get
			{
				if(this.isTemporarlyUnlocked)
				{
					return false;
				}
				else
				{
					return !Manager<IXSARIA.UserManager>.Instance.UnlockedAbilities.Contains(Id);
				}
				
			}
		}
		
		public Texture2D GetIcon
		{
			get
			{
				return Icon.Object;
			}
		}

        /// <summary>
        /// The audio tag is played before the base skill's Use runs.
        /// </summary>
        public override void Use()
        {
            AudioManager.Play(audioToPlayOnUse);
            base.Use();
        }
	}
}
