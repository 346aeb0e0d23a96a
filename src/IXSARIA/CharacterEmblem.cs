/*
 * Emblem pickup that plays its collect FX and then destroys itself. When emblemHero is set, it
 * also plays the emblem sound, raises the static OnEmblemCollected event with that hero, and saves
 * the profile.
 */
using UnityEngine;
using GridBasedRunner;
using Framework.Core;
using Framework.Audio;

namespace IXSARIA
{
    [RequireComponent(typeof(SphereCollider))]
    public class CharacterEmblem : Collectable
    {
        public delegate void EmblemCollectedHandler(Hero emblemHeroType);
        /// <summary>
        /// Static, so every emblem raises the same event and subscribers are not tied to any one
        /// instance.
        /// </summary>
        public static event EmblemCollectedHandler OnEmblemCollected;

        [SerializeField] public Hero emblemHero;

        public override void Collect()
        {
            if (isCollected)
                return;

            PlayCollectFX();
            if(emblemHero != null)
            {
                AudioManager.Play(AudioTag.SFX_PICK_EMBLEM);
                if (OnEmblemCollected != null)
                {
                    OnEmblemCollected(emblemHero);
                }
                UserManager.Instance.SaveProfile(false);
            }
            
            Destroy();
        }

    }
}
