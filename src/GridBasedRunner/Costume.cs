/*
 * Defines a hero costume asset that handles both unlocking and the runtime look of the hero.
 * Unlocking depends on the emblems the user has earned for the costume's hero, unless the costume
 * is temporarily unlocked. TargetEmblems and AccumulatedEmblems measure progress relative to the
 * previous costume in the hero's list. At runtime, Activate or InstanciateVisual creates the
 * visual prefab under the runner's visual transform. It caches the Animator from the visual's
 * first child. The Play methods, state queries and change detection all work through that cached
 * Animator and do nothing when it is null.
 */
using Framework;
using Framework.Core;
using Framework.Localization;
using Framework.UI;
using IXSARIA;
using UnityEngine;
using System.Linq;

namespace GridBasedRunner
{
    [CreateAssetMenu]
    public class Costume : ScriptableObject, iUnlockable
    {
        /// <summary>
        /// This constant is not read anywhere in this class.
        /// </summary>
        private const string IntroHero = "IntroHero";
        public Hero Hero;
        public Power HeroPowerOverride;

        [SerializeField]
        TextureReference tryoutIcon;

        [SerializeField]
        Sprite icon;

        [SerializeField]
        TextureReference background; //for before you apply the hero, so people can see the background


        /// <summary>
        /// This field holds the live visual created by InstanciateVisual and is hidden from the
        /// inspector.
        /// </summary>
        [HideInInspector]
        public GameObject VisualInstance = null;

        public Animator animator = null;

        [SerializeField]
        TextID tryoutDescription;
        
        [SerializeField]
        int requiredEmblems;
        
        [SerializeField]
        TextureReference uiIcon;

        [SerializeField]
        GameObjectRef blindBagPrefab = new GameObjectRef();

        [SerializeField]
        TextID costumeNameTextID;

        [SerializeField]
        SerializableGuid id;
        
        [SerializeField]
        public GameObjectRef VisualPrefab = new GameObjectRef();
        
        // Events
        public GenericEventHandler OnAnimatorStateEnded = null;
        public GenericEventHandler OnAnimatorStateStarted = null;
        public GenericEventHandler OnCostumeHit = null;


		public bool isTemporarlyUnlocked
		{
			get
			{
				return Framework.Manager<IXSARIA.UserManager>.Instance.TemporaryUnlockedObjects.Contains(this);
			}
		}

        /// <summary>
        /// True once the user's emblem count for Hero reaches RequiredEmblems. A temporary unlock
        /// does not count here.
        /// </summary>
        public bool IsPermanentlyUnlocked
        {
            get
            {
                return Manager<UserManager>.Instance.GetEmblemAmount(this.Hero) >= this.RequiredEmblems;
            }
        }

		/// <summary>
		/// IsLocked is the reverse of IsPermanentlyUnlocked, except that a temporary unlock makes
		/// it false whatever the emblem count.
		/// </summary>
		public bool IsLocked
		{
            get
            {
                if (isTemporarlyUnlocked)
                {
                    return false;
                }

                return this.RequiredEmblems > Manager<UserManager>.Instance.GetEmblemAmount(this.Hero);
            }
		}
		
		public Texture2D GetIcon
		{
			get
			{
				return tryoutIcon.Object;
			}
		}
		
		public Texture2D GetCustomizationIcon
		{
			get
			{
                return uiIcon.Object;
			}
		}
		
		public Texture2D GetBackground
		{
			get
			{
				return background.Object;
			}
		}
		
		public string GetTitle
		{
            get
            {
                return LocalizationManager.GetText(costumeNameTextID.bundleID, costumeNameTextID.id);
            }
		}
		
		public string GetDescription
		{
            get
            {
                return tryoutDescription;
            }
		}
		
		public SerializableGuid Id
		{
			get
			{
				// A missing id is created on first read. It is assigned to the serialized field,
				// so later reads return the same value.
				if (id == System.Guid.Empty)
				{
					id = System.Guid.NewGuid();
				}

				return id;
			}
		}

        public TextID CostumeNameTextID { get { return costumeNameTextID; } }

        public GameObject BlindBagPrefab
        {
            get { return blindBagPrefab.Object; }
        }

        public int RequiredEmblems
        {
            get { return requiredEmblems; }
        }

        /// <summary>
        /// The loop walks Hero.Costumes from the end toward the start. Once it finds this costume,
        /// it subtracts the requirement of the costume just before it and stops. For example, with
        /// requirements of 0, 5 and 12, the costume needing 12 gives 12 - 5 = 7. The first costume,
        /// or one that is not in the list, returns its own requirement.
        /// </summary>
        public int TargetEmblems
        {
            get
            {
                var amount = requiredEmblems;

                var found = false;

                for(var i = Hero.Costumes.Count - 1; i >= 0; --i)
                {
                    var costume = Hero.Costumes[i];

                    if(!found)
                    {
                        if(costume == this)
                        {
                            found = true;
                        }
                    }
                    else
                    {
                        amount -= costume.RequiredEmblems;
                        break;
                    }
                }

                return amount;
            }
        }

        /// <summary>
        /// The loop walks the list the same way as TargetEmblems but starts from the user's emblem
        /// count for Hero. For example, with 9 emblems and a previous costume that needs 5, the
        /// third costume reports 9 - 5 = 4.
        /// </summary>
        public int AccumulatedEmblems
        {
            get
            {
                var amount = Manager<UserManager>.Instance.GetEmblemAmount(Hero);

                var found = false;

                for(var i = Hero.Costumes.Count - 1; i >= 0; --i)
                {
                    var costume = Hero.Costumes[i];

                    if(!found)
                    {
                        if(costume == this)
                        {
                            found = true;
                        }
                    }
                    else
                    {
                        amount -= costume.RequiredEmblems;
                        break;
                    }
                }

                return amount;
            }
        }

        /// <summary>
        /// The landing animation plays only if the runner is already running when the costume is
        /// activated.
        /// </summary>
        public void Activate()
        {
            if (VisualPrefab == null)
                return;

            InstanciateVisual();

            if (Runner.Instance.IsRunning)
            {
                PlaySuperheroLanding();
            }
        }

        /// <summary>
        /// This only unparents the visual. The instance and the cached animator are kept.
        /// </summary>
        public void Deactivate()
        {
            if (VisualInstance != null)
                VisualInstance.transform.parent = null;
        }

        public void InstanciateVisual()
        {
            // Any earlier visual is destroyed first, so each costume has at most one live
            // instance.
            if (VisualInstance != null)
            {
                animator = null;
                Destroy(VisualInstance);
                VisualInstance = null;
            }

            VisualInstance = Instantiate(VisualPrefab.Object);
            VisualInstance.transform.parent = Runner.Instance.VisualTransform;
            VisualInstance.transform.ResetLocalPosition();
            VisualInstance.transform.ResetLocalRotation();
            // The Animator is expected on the visual's first child. GetChild(0) throws if the
            // visual has no children.
            animator = VisualInstance.transform.GetChild(0).GetComponent<Animator>();

            if (animator == null)
            {
                Debug.LogError("<Color=yellow>No animator on hero</color>");
            }
        }

        private int LastAnimatorStateHash;

        /// <summary>
        /// Unity does not call Update on a ScriptableObject, so the owner must call this every
        /// frame for state changes to be detected.
        /// </summary>
        public void Update()
        {
            this.DetectChangeState();
        }

        /// <summary>
        /// The method compares the short name hash of layer 0's current state with the hash stored
        /// on the last call. A difference raises OnAnimatorStateEnded once, and then the stored
        /// hash is updated.
        /// </summary>
        public void DetectChangeState()
        {
            if (animator == null)
                return;
            
            var CurrentAnimatorState = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
            
            if (CurrentAnimatorState != LastAnimatorStateHash)
			{
				if( OnAnimatorStateEnded != null )
				{
					OnAnimatorStateEnded();
				}
			}
            
            LastAnimatorStateHash = CurrentAnimatorState;
        }

        public void OnHit()
        {
			if( OnCostumeHit != null )
			{
				OnCostumeHit();
			}
        }

        /// <summary>
        /// IsSliding and InSuperHeroLanding report whether layer 0 is currently in the named state.
        /// They return false when there is no animator.
        /// </summary>
        public bool IsSliding()
        {
            if (animator == null)
                return false;
            
            return animator.GetCurrentAnimatorStateInfo(0).IsName("Slide_Down");
        }
        
        public bool InSuperHeroLanding()
        {
            if (animator == null)
                return false;
            
            return animator.GetCurrentAnimatorStateInfo(0).IsName("Superhero_Landing");
        }

        public void RemoveAnimator()
        {
            if( animator != null )
            {
                animator = null;
            }
        }

        public void SetOnGround(bool value)
        {
            if (animator != null)
            {
                animator.SetBool("IsOnGround", value);
            }
        }

        /// <summary>
        /// Each Play method does nothing without an animator. Otherwise it jumps straight to the
        /// named state with Animator.Play on the default layer.
        /// </summary>
        public void PlayDashRight()
        {
            if (animator == null)
                return;

            animator.Play("Dash_Right");
        }

        public void PlayDashLeft()
        {
            if (animator == null)
                return;

            animator.Play("Dash_Left");
        }

        public void PlayJump()
        {
            if (animator == null)
                return;

            animator.Play("Jump_Anticipation");
        }

        public void PlaySlide()
        {
            if (animator == null)
                return;

            animator.Play("Slide_Down");
        }

        public void PlayLand()
        {
            if (animator == null)
                return;

            animator.Play("Jump_Landing");
        }

        public void PlayTripLegBlock()
        {
            if (animator == null)
                return;

            animator.Play("Trip_LegBlock");
        }

        public void PlayTripBodyBlock()
        {
            if (animator == null)
                return;

            animator.Play("Trip_BodyBlock");
        }

        public void PlayDeathBodyBlock()
        {
            if (animator == null)
                return;

            animator.Play("Death_BodyBlock");
        }

        public void PlayDeathLegBlock()
        {
            if (animator == null)
                return;

            animator.Play("Death_LegBlock");
        }

        public void PlayStumble()
        {
            if (animator == null)
                return;

            animator.Play("Stumble");
        }

        public void PlayDriving()
        {
            if (animator == null)
                return;

            animator.Play("Special_BatCycle");
        }

        public void PlayIdle()
        {
            if (animator == null)
                return;

            animator.Play("Idle_Standing");
        }

        public void PlayRun()
        {
            if (animator == null)
                return;

            animator.Play("RunCycle");
        }

        public void PlayFlight()
        {
            if (animator == null)
                return;

            animator.Play("Fly_Loop");
        }

        public void PlayBatarangAnim()
        {
            if (animator == null)
                return;

            animator.Play("Special_BatarangThrow");
        }

        public void PlayLaser()
        {
            if (animator == null)
                return;

            animator.Play("Special_LaserThrow"); 
        }

        public void PlayWipe()
        {
            if (animator == null)
                return;

            animator.Play("Special_Wipe");
        }

        public void PlaySuperheroLanding()
        {
            if (animator == null)
                return;

            animator.Play("Superhero_Landing");
        }

        public GameObjectRef GetVisualPrefab()
        {
            return VisualPrefab;
        }

        /// <summary>
        /// Costumes are compared by asset name, so two different assets with the same name count as
        /// equal.
        /// </summary>
        public bool IsEqualTo(Costume other)
        {
            if (other == null)
                return false;
            return this.name == other.name;
        }

        /// <summary>
        /// The tryout costume is set on the hero straight away. If that hero is not in the current
        /// team, a prompt view opens with the hero so the player can swap the hero in.
        /// </summary>
        public void EquipFreeTryout()
        {
            Hero.CurrentCostume = this;
            if(!(RunnerGameManager.Instance.Team.Contains(Hero)))
            {
                SwapHeroTryoutViewInfo info = new SwapHeroTryoutViewInfo();
                info.hero = Hero;
                UIManager.ShowView<SwapHeroTryOutScreen>(ViewLayers.Prompt, info);
            }
        }
    }
}
