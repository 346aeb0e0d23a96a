/*
 * Asset describing an ability: localized title and description, icons, required level, an optional
 * cooldown and an optional timed duration. Use marks it in use, restarts the cooldown and
 * duration, and hooks Deactivate to the duration's OnReady. Update must be called each frame: with
 * a duration it fills it until OnReady deactivates the skill, without one it deactivates on the
 * next Update. Deactivate clears the in-use flag, raises OnSkillDone and unhooks itself. Locking
 * checks a temporary unlock by asset reference, then the ability guid in the user's unlocked list.
 */
using Framework;
using Framework.Core;
using Framework.Localization;
using Framework.UI;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GridBasedRunner
{
    [Serializable]
    public abstract class Skill : ScriptableObject, IUsable, iUnlockable
    {

        /// <summary>
        /// Membership is by this asset reference, not by Id.
        /// </summary>
        public bool isTemporarlyUnlocked { get { return Framework.Manager<IXSARIA.UserManager>.Instance.TemporaryUnlockedObjects.Contains(this); } }

        public bool IsLocked
        {
            get
            {
                if ( isTemporarlyUnlocked )
                    return false;

                // Reading Id here may assign a new guid if none was set yet.
                return !Framework.Manager<IXSARIA.UserManager>.Instance.UnlockedAbilities.Contains(Id);
            }
        }

        /// <summary>
        /// Raised by Deactivate with this skill as the sender.
        /// </summary>
        public event SenderEventHandler OnSkillDone;

        [SerializeField] TextureReference background;
        /// <summary>
        /// Returns null here; subclasses may override.
        /// </summary>
        public virtual Texture2D GetIcon { get { return null; } }
        public Texture2D GetBackground { get { return background.Object; } }
        [SerializeField] private SerializableGuid guid;
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the old capitalized field names, so these
        /// renames lose no data.
        /// </summary>
        [SerializeField, FormerlySerializedAs("RequiredLevel")] int requiredLevel;
        /// <summary>
        /// The Inspect strings match the private methods UsingCooldown and UsingDuration below;
        /// keep them in step when renaming.
        /// </summary>
        [SerializeField, FormerlySerializedAs("Cooldown")] [Inspect("UsingCooldown")] Cooldown cooldown;
        [FormerlySerializedAs("UseDuration"), SerializeField] bool useDuration = false;
        [SerializeField, FormerlySerializedAs("Duration")] [Inspect("UsingDuration")] Cooldown duration;
        /// <summary>
        /// Not serialized; set by SetActive or the IsInUse setter, cleared by Deactivate.
        /// </summary>
        bool isInUse;

        [SerializeField, FormerlySerializedAs("Icon")] TextureReference icon;
        [SerializeField, FormerlySerializedAs("IconHud")] TextureReference iconHud;
        [SerializeField, FormerlySerializedAs("IconHudBackground")] TextureReference iconHudBackground;

        [SerializeField, FormerlySerializedAs("Id")] int id;
        [SerializeField, FormerlySerializedAs("SkillName")] TextID skillName;

        [SerializeField, FormerlySerializedAs("DescName")] TextID descName;

        [SerializeField] private bool useCooldown = true;

        [SerializeField]
        public string GetTitle
        {
            get
            {
                // Looks the text up on every read, so the current language is used.
                return Framework.Localization.LocalizationManager.GetText(skillName.bundleID, skillName.id);
            }
        }

        [SerializeField]
        public string GetDescription
        {
            get
            {
                return Framework.Localization.LocalizationManager.GetText(descName.bundleID, descName.id);
            }
        }

        public SerializableGuid Id
        {
            get
            {
                // The first read of an empty guid stores a fresh one, so later reads on this
                // instance return the same value.
                if (guid == Guid.Empty) { guid = Guid.NewGuid(); }
                return guid;
            }
        }

        public int RequiredLevel
        {
            get { return requiredLevel; }
        }

        public Cooldown Cooldown
        {
            get { return cooldown; }
        }

        public Cooldown Duration
        {
            get { return duration; }
        }

        /// <summary>
        /// In the shown code these are referenced only through the Inspect strings.
        /// </summary>
        private bool UsingDuration()
        {
            return useDuration;
        }

        private bool UsingCooldown()
        {
            return useCooldown;
        }

        public bool IsInUse
        {
            get { return isInUse; }
            // Setting this does not start the cooldown or duration; only Use does.
            set { isInUse = value; }
        }

        public TextureReference Icon
        {
            get { return icon; }
        }

        public TextureReference IconHud
        {
            get { return iconHud; }
        }

        public TextureReference IconHudBackground
        {
            get { return iconHudBackground; }
        }

        public TextID SkillName
        {
            get { return skillName; }
        }

        public TextID DescName
        {
            get { return descName; }
        }

        /// <summary>
        /// The flag is cleared before OnSkillDone so handlers already see the skill as not in use.
        /// Removing the duration handler is a no-op if it was never added.
        /// </summary>
        public virtual void Deactivate()
        {
            isInUse = false;
            if (OnSkillDone != null)
                OnSkillDone(this);
            if (useDuration)
                duration.OnReady -= Deactivate;
        }

        /// <summary>
        /// Example without a duration: Use sets isInUse, and the very next Update calls Deactivate,
        /// so the skill lasts one frame. With a duration, each frame's delta is added until the
        /// duration's OnReady calls Deactivate.
        /// </summary>
        public virtual void Update()
        {
            if (!isInUse) return;
            if (useDuration) duration.Fill(Time.deltaTime);
            else Deactivate();
        }

        public virtual void OnHit()
        {
        }

        /// <summary>
        /// Restarts the cooldown and duration only when each is enabled.
        /// </summary>
        private void SetActive()
        {

            isInUse = true;
            if (useCooldown) cooldown.Use();
            if (useDuration) duration.Use();

        }

        public virtual void Use()
        {

            SetActive();
            // Hooked after SetActive so the duration that just restarted is the one that ends the
            // skill.
            if (useDuration)
                duration.OnReady += Deactivate;

        }

        public void SetCooldownReady()
        {
            cooldown.SetReady();
        }

        public void FillCooldown(float value)
        {
            cooldown.Fill(value);
        }

        public void ResetCooldown()
        {
            // Restarts the cooldown by using it, the same as a fresh activation does.
            cooldown.Use();
        }

        /// <summary>
        /// Finds the hero owning this skill and makes it that hero's current ability; the as cast
        /// gives null when this skill is not an Ability. If the hero is not in the team, a prompt
        /// offering to swap it in is shown.
        /// </summary>
        public void EquipFreeTryout()
        {
            GridBasedRunner.Hero myHero = Framework.Manager<IXSARIA.DataManager>.Instance.FindHeroWithSkill(this);
            myHero.CurrentAbility = this as Ability;
                         
            if ( ! IXSARIA.GameManager.Instance.Team.Contains(myHero) )
            {
                IXSARIA.SwapHeroTryoutViewInfo viewInfo = new IXSARIA.SwapHeroTryoutViewInfo();
                viewInfo.hero = myHero;
                
                UIManager.ShowView<IXSARIA.SwapHeroTryOutScreen>(ViewLayers.Prompt, viewInfo);
            }
        }
    }
}
