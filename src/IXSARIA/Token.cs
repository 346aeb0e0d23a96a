/*
 * Collectable that only the runner can take. Collecting marks it, then plays the base FX, the big
 * or normal token sound and the matching player effect. It then adds Value times the token
 * multiplier to the mission's tokens.
 */
using UnityEngine;
using GridBasedRunner;
using Framework.Core;
using Framework.FX;

namespace IXSARIA
{
    using Framework.Audio;

    [RequireComponent(typeof(SphereCollider))]
    public class Token : Collectable
    {
        public bool IsBigToken;

        protected virtual void PlayFxOnRunner()
        {

        }

        protected override void PlayCollectFX()
        {
            base.PlayCollectFX();
            AudioManager.Play(IsBigToken ? AudioTag.SFX_PICK_TOKEN_BIG : AudioTag.SFX_PICK_TOKEN);

            // A big token with no big effect configured falls through to the normal token effect.
            if (IsBigToken && FXManager.Instance.playerBigTokenCollectFX != null)
                FXManager.Instance.playerBigTokenCollectFX.Spawn(Runner.Instance.gameObject);
            else if (FXManager.Instance.playerTokenCollectFX != null)
                FXManager.Instance.playerTokenCollectFX.Spawn(Runner.Instance.gameObject);
        }

        public override void Collect()
        {
            if (isCollected)
                return;

            base.Collect();
            PlayCollectFX();
            // Example: Value 1 with a multiplier of 2 adds 2 tokens.
            int ValueWithMultiplier = Value * GameManager.Instance.TokenMultiplierValue;
            GameManager.Instance.CurrentMission.Tokens += ValueWithMultiplier;
            Destroy();
        }

        protected override void OnTriggerEnter(Collider other)
        {
            Runner PotentialRunner = other.gameObject.GetComponent<Runner>();
            // Only the runner reaches the base trigger logic, so missiles never collect tokens.
            if (PotentialRunner != null)
            {
                base.OnTriggerEnter(other);
            }

        }
    }
}
