/*
 * Runs the blind-bag reward screen. Bags are taken one at a time from a queue. Each bag is opened
 * by one tap, and later taps hand out its contents in a fixed order: tokens, then boosters one by
 * one, then emblems, with each emblem followed by a costume progress card. The tap button's
 * listener is swapped as the phase changes: TriggerTap plays the opening animation,
 * StartUnlockItem routes taps to UnlockItem, and opening the next bag goes back to TriggerTap.
 * UnlockItem reads and advances shared state on every tap: unlockStep, the booster and emblem
 * indexes, and awardedEmblem. A finished bag is reported to UserManager and saved, then either the
 * next bag opens with a Restart trigger or the Exit trigger is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Framework;
using Framework.Cheat;
using Framework.UI;
using Framework.Audio;
using Framework.Localization;
using Framework.Core;
using GridBasedRunner;

namespace IXSARIA
{
    /// <summary>
    /// Carries the queue of bags to open. BlindBag.Init keeps this same list reference, so bags
    /// removed as they are opened disappear from the list held here too.
    /// </summary>
    public class BlindBagViewInfo : IViewInfo
    {
        public BlindBagViewInfo(List<BlindBagReward> blindBags)
        {
            this.blindBags = blindBags;
        }

        public List<BlindBagReward> blindBags;
    }

    public class BlindBag : View
    {
        const string BLIND_BAGS_BUNDLE = "BlindBagReward";
        const string REMAINING_BAGS_TEXT_ID = "RemainingBags";
        /// <summary>
        /// Placeholders replaced in localized texts; the [color] placeholder receives a #rrggbbaa
        /// string from rgbToHex.
        /// </summary>
        const string REMAINING_BAGS_REPLACE_TEXT = "[remainingBags]";
        const string COLOR_REPLACE_TEXT = "[color]";

        public static BlindBag Instance;

        [SerializeField] private UButton tapButton;
        [SerializeField] private TextMeshProUGUI rewardText;
        [SerializeField] private TextMeshProUGUI remainingBagsText;

        [SerializeField] private List<BlindBagReward> blindBags;
        [SerializeField] private TextMeshProUGUI tokensText;

        #region unlockingStuf
        /// <summary>
        /// The bag being opened, popped from the front of blindBags in Start and OpenNewBlindBag.
        /// </summary>
        [SerializeField] private BlindBagReward currentBlindBag;
        private UnlockSteps unlockStep;

        /// <summary>
        /// Hero name of the emblem just shown. While it is non-null, the next tap shows that hero's
        /// costume card instead of another emblem, and AwardCostume clears it.
        /// </summary>
        private string awardedEmblem;

        private BoosterReward booster; // package
        private GameObject boosterGO; // package
        /// <summary>
        /// Index of the next entry in currentBlindBag.boosters; OpenNewBlindBag resets it to 0 for
        /// each bag.
        /// </summary>
        private int boosterId;

        private EmblemReward emblem; // package
        private GameObject emblemGO; // package
        /// <summary>
        /// Index of the next entry in currentBlindBag.emblems; OpenNewBlindBag resets it to 0 for
        /// each bag.
        /// </summary>
        private int emblemId;

        private Costume costume;
        GameObject costumeGO; // package
        private string costumeName;
        private bool costumeAwarded;
        [SerializeField] private GameObject costumeContainer;

        [SerializeField] private GameObject emblemsContainer;

        [SerializeField] private GameObject boostersContainer;

        private enum UnlockSteps
        {
            TOKEN,
            BOOSTER,
            EMBLEM,
            COSTUME,
            DONE
        }

        [SerializeField] private TextMeshProUGUI needMore;
        /// <summary>
        /// Maps each bag type to the texture that GetReadyToOpen puts on the bag model.
        /// </summary>
        [SerializeField] private BlindBagRewardDictionary blindBagTextures = new BlindBagRewardDictionary();
        #endregion

        [SerializeField] private Color remainingBagsColor = new Color();

        // 3D stuff
        [SerializeField] private GameObject blindBagPrefab;
        [SerializeField] private TextID needMoreTextID;
        /// <summary>
        /// Token slots of the costume card; AwardCostume fills, empties or hides each one by its
        /// index.
        /// </summary>
        [SerializeField] private List<RawImage> tokens = new List<RawImage>();
        private int enoughEmblems;

        public delegate void AnimDone();

        [Cheat("Show Blind Bag", KeyCode.Z)]
        static public void ShowBlindBag()
        {
            UIManager.ShowView<BlindBag>(ViewLayers.Prompt);
        }

        #region View

        /// <summary>
        /// Replaces the inspector's bag list with the one passed in; with no view info, the
        /// serialized list is used. The button's own click sound is muted because TriggerTap and
        /// the award methods play their own sounds.
        /// </summary>
        public override void Init(IViewInfo viewInfo)
        {
            if (viewInfo != null)
            {
                var blindBagViewInfo = viewInfo as BlindBagViewInfo;
                blindBags = blindBagViewInfo.blindBags;
            }

            if (tapButton != null)
            {
                tapButton.audioToPlayOnClick = AudioTag.NONE;
            }
        }

        public override void Start()
        {
            base.Start();
            // Subscribed here and removed again in CloseScreen.
            Manager<UserManager>.Instance.OnCostumeUnlocked += CostumeUnlocked;
            AudioManager.Play(AudioTag.SFX_BLINDBAG_APPEAR);
            AudioManager.Play(AudioTag.SFX_BLINDBAG_LOOP_BG);
            Instance = this;

            if (BossFight.Instance != null)
            {
                Destroy(BossFight.Instance.gameObject);
            }

            // The list must hold at least one bag at this point. The first bag becomes current and
            // is removed, so afterwards blindBags counts only the bags still to come.
            currentBlindBag = blindBags[0];
            blindBags.RemoveAt(0);
            GetReadyToOpen();
        }

        /// <summary>
        /// Skins the bag model for the current bag type and arms the button for the opening tap.
        /// Renderer.material gives this renderer its own material instance, so the shared material
        /// is left unchanged.
        /// </summary>
        private void GetReadyToOpen()
        {
            var rend = blindBagPrefab.GetComponent<Renderer>();
            rend.material.mainTexture = blindBagTextures[currentBlindBag.blindBagType];
            unlockStep = UnlockSteps.TOKEN;
            tapButton.onClick.AddListener(() =>
            {
                TriggerTap(1);
            });
        }

        /// <summary>
        /// Removes its own listener, so further taps do nothing until StartUnlockItem adds the next
        /// one.
        /// </summary>
        private void TriggerTap(int step)
        {
            tapButton.onClick.RemoveAllListeners();
            animator.SetTrigger("Tap01");
            AudioManager.Play(AudioTag.SFX_BLINDBAG_TAP_3);
        }

        /// <summary>
        /// Hands out the first item at once and sends every later tap to UnlockItem. It relies on
        /// TriggerTap having emptied the listeners; a second call would add a second UnlockItem
        /// listener.
        /// </summary>
        public void StartUnlockItem()
        {
            AudioManager.Stop(AudioTag.SFX_BLINDBAG_LOOP_BG);
            UnlockItem();

            tapButton.onClick.AddListener(() =>
            {
                UnlockItem();
            });
        }

        /// <summary>
        /// Each call advances the bag by one visible item. Example: a bag with 5 tokens, 2 boosters
        /// and 1 emblem gives, tap by tap, the tokens, booster 1, booster 2, the emblem, its
        /// costume card, and then the bag's finish. A phase with nothing to give falls through to
        /// the next phase within the same call.
        /// </summary>
        private void UnlockItem()
        {
            // Disabled on every call; only UnlockTapButton or opening a new bag enables it again.
            tapButton.interactable = false;
            if (unlockStep == UnlockSteps.TOKEN && currentBlindBag.tokensNumber > 0)
            {
                AwardTokens();
                unlockStep = UnlockSteps.BOOSTER;
            }
            else
            {
                if (unlockStep == UnlockSteps.TOKEN)
                {
                    unlockStep = UnlockSteps.BOOSTER;
                }

                if (unlockStep == UnlockSteps.BOOSTER && currentBlindBag.boosters.Count > boosterId)
                {
                    // The previous booster's model is removed before the next one is spawned.
                    if (boosterGO != null)
                    {
                        Destroy(boosterGO);
                    }

                    booster = currentBlindBag.boosters[boosterId];

                    AwardBooster();

                    boosterId++;
                }
                else
                {
                    if (unlockStep == UnlockSteps.BOOSTER)
                    {
                        unlockStep = UnlockSteps.EMBLEM;
                    }

                    // A new emblem is given only when no costume card is pending for the previous
                    // one.
                    if (awardedEmblem == null && unlockStep == UnlockSteps.EMBLEM && currentBlindBag.emblems.Count > emblemId)
                    {
                        if (emblemGO != null)
                        {
                            Destroy(emblemGO);
                        }

                        if (costumeGO != null)
                        {
                            Destroy(costumeGO);
                        }

                        emblem = currentBlindBag.emblems[emblemId];

                        this.AwardEmblem();
                        emblemId++;
                    }
                    else
                    {
                        // No emblems are left and no card is pending, so the bag is finished.
                        if (awardedEmblem == null && unlockStep == UnlockSteps.EMBLEM)
                        {
                            unlockStep = UnlockSteps.DONE;
                        }

                        // An emblem was shown on the previous tap, so its costume card is shown
                        // now.
                        if (awardedEmblem != null)
                        {
                            if (emblemGO != null)
                            {
                                Destroy(emblemGO);
                            }

                            this.AwardCostume();
                        }
                        else
                        {
                            unlockStep = UnlockSteps.EMBLEM;

                            // Bag finished: XP equal to the bag's token count is granted, the bag
                            // is reported to UserManager, and preferences are saved before the
                            // next bag or the exit.
                            Manager<UserManager>.Instance.GetXp(currentBlindBag.tokensNumber);
                            Manager<UserManager>.Instance.PendingBlindBagGiven(currentBlindBag);
                            Preference.Save();
                            AudioManager.Play(AudioTag.SFX_BTN_SECONDARY);

                            if (blindBags.Count > 0)
                            {
                                unlockStep = UnlockSteps.TOKEN;
                                // Listeners are cleared so that the next tap reaches the
                                // TriggerTap listener added by GetReadyToOpen, not UnlockItem.
                                tapButton.onClick.RemoveAllListeners();
                                tapButton.interactable = true;
                                OpenNewBlindBag();
                                animator.SetTrigger("Restart");
                            }
                            else
                            {
                                animator.SetTrigger("Exit");
                            }
                        }
                    }
                }
            }
        }

        private void AwardTokens()
        {
            AudioManager.Play(AudioTag.SFX_BTN_SECONDARY);

            tokensText.text = "x " + currentBlindBag.tokensNumber;
            animator.SetTrigger("Token_IN");
        }

        /// <summary>
        /// Spawns the booster model under boostersContainer and adds the quantity to the booster
        /// inventory as soon as it is shown.
        /// </summary>
        private void AwardBooster()
        {
            AudioManager.Play(AudioTag.SFX_BLINDBAG_ITEM);

            rewardText.text = LocalizationManager.GetText("Boosters", booster.booster.ToString());
            tokensText.text = "x " + booster.boosterQty;
            GameObject boosterPrefab = Manager<RewardManager>.Instance.GetBoosterPrefab(booster.booster);
            boosterGO = Instantiate(boosterPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            boosterGO.transform.SetParent(boostersContainer.transform);
            boosterGO.transform.ResetLocalPosition();
            boosterGO.transform.ResetLocalScale();

            Manager<BoosterInventoryManager>.Instance.AddBooster(booster.booster, booster.boosterQty);
            animator.SetTrigger("Booster_IN");
        }

        /// <summary>
        /// Picks either a random emblem or the configured hero's emblem, and records the hero in
        /// awardedEmblem so the next tap shows the costume card. The emblems are added to the user
        /// at once. The local emblem is the prefab; this.emblem is the reward entry.
        /// </summary>
        private void AwardEmblem()
        {
            GameObject emblem;
            string heroName;

            if (this.emblem.randomEmblem)
            {
                emblem = Manager<RewardManager>.Instance.GetRandomEmblem(out heroName);
            }
            else
            {
                heroName = this.emblem.emblem.emblemHero.heroName;
                emblem = Manager<RewardManager>.Instance.GetEmblem(heroName);
            }
            awardedEmblem = heroName;

            // With no prefab, the step is set to DONE and UnlockItem runs again within the same
            // tap.
            if (emblem == null)
            {
                unlockStep = UnlockSteps.DONE;
                UnlockItem();
                return;
            }

            AudioManager.Play(AudioTag.SFX_PICK_EMBLEM);

            // Spaces are removed from the hero name to form the key in the Characters_Names
            // bundle, e.g. "Some Hero" becomes "SomeHero".
            rewardText.text = LocalizationManager.GetText("Characters_Names", heroName.Replace(" ", string.Empty)) + " " + LocalizationManager.GetText("_Common", "Emblem");
            tokensText.text = "x " + this.emblem.emblemQty;
            emblemGO = Instantiate(emblem, Vector3.zero, Quaternion.identity) as GameObject;
            emblemGO.transform.SetParent(emblemsContainer.transform);
            emblemGO.transform.ResetLocalPosition();
            emblemGO.transform.ResetLocalScale();

            Manager<UserManager>.Instance.AddEmblem(heroName, this.emblem.emblemQty);
            Hero hero = Manager<DataManager>.Instance.GetHeroByName(heroName);
            animator.SetTrigger("Emblem_IN");
        }

        /// <summary>
        /// The emblem count read here already includes the emblems AwardEmblem just added. Example:
        /// costumes needing 3, 6 and 10 emblems, with 2 just added for a total of 7, give a
        /// previous count of 5, so the 6-emblem costume is chosen.
        /// </summary>
        private void AwardCostume()
        {
            AudioManager.Play(AudioTag.SFX_BTN_SECONDARY);

            tokensText.text = string.Empty;
            Hero hero = Manager<DataManager>.Instance.GetHeroByName(awardedEmblem);
            int emblems = Manager<UserManager>.Instance.GetEmblemAmount(hero);
            // The costume the emblems worked toward before this award: the one they have just
            // completed (shown "Unlocked" below, even when they go past it) or else the next one
            // still locked.
            Costume costume = hero.Costumes.Find(c => c.RequiredEmblems > emblems - emblem.emblemQty);

            costumeGO = Instantiate(costume.BlindBagPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            costumeGO.transform.SetParent(costumeContainer.transform);
            costumeGO.transform.localPosition = new Vector3(0f, -1.5f, 0f);
            costumeGO.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            costumeGO.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
            costumeGO.GetComponentInChildren<Animator>().Play("Idle_Standing");

            rewardText.text = LocalizationManager.GetText(costume.CostumeNameTextID.bundleID, costume.CostumeNameTextID.id);

            var tokenUnlocked = false;
            // Slots below AccumulatedEmblems get the filled token and the rest get the empty one;
            // slots at or past TargetEmblems are hidden. Example: 5 slots, target 3 and
            // accumulated 2 give slots 0 and 1 filled, slot 2 empty, and slots 3 and 4 hidden.
            for (int i = 0; i < tokens.Count; i++)
            {
                if (i < costume.AccumulatedEmblems)
                {
                    tokens[i].texture = hero.heroToken;
                }
                else
                {
                    tokens[i].texture = hero.emptyHeroToken;
                }
                if (i >= costume.TargetEmblems)
                {
                    tokens[i].gameObject.SetActive(false);
                }
                else
                {
                    tokens[i].gameObject.SetActive(true);
                }
            }

            if (costume.AccumulatedEmblems >= costume.TargetEmblems)
            {
                needMore.text = LocalizationManager.GetText(BLIND_BAGS_BUNDLE, "Unlocked");
            }
            else
            {
                var text = needMoreTextID.ToString();
                // Shows how many emblems remain: RequiredEmblems minus the current count, e.g. 6 −
                // 5 = 1.
                needMore.text = text.Replace(COLOR_REPLACE_TEXT, "#ece654").Replace("[emblems]", (costume.RequiredEmblems - Manager<UserManager>.Instance.GetEmblemAmount(hero)) + "");
            }
            // Cleared so the next tap returns to the emblem phase.
            awardedEmblem = null;

            animator.SetTrigger("Costume_IN");
        }

        private void CostumeUnlocked(object sender, Hero hero)
        {
        }

        /// <summary>
        /// Converts a 0–1 channel to two lowercase hex digits, truncating the value. For example,
        /// 0.5 gives 127, which is "7f", and 0 gives "0", which is padded to "00".
        /// </summary>
        string componentToHex(float i)
        {
            var hex = ((int)(i * 255)).ToString("x");
            Debug.Log(hex);
            return hex.Length == 1 ? ("0" + hex) : hex;
        }

        /// <summary>
        /// Packs the color as #rrggbbaa; e.g. (1, 0.5, 0, 1) gives "#ff7f00ff".
        /// </summary>
        string rgbToHex(Color c)
        {
            return "#" + componentToHex(c.r) + componentToHex(c.g) + componentToHex(c.b) + componentToHex(c.a);
        }

        /// <summary>
        /// Pops the next bag, resets the per-bag indexes and rebuilds the remaining-bags text
        /// before arming the opening tap. blindBags must hold at least one bag; UnlockItem calls
        /// this only when one is left.
        /// </summary>
        public void OpenNewBlindBag()
        {
            currentBlindBag = blindBags[0];
            blindBags.RemoveAt(0);
            boosterId = 0;
            emblemId = 0;
            string remainingBagsTextComposed = LocalizationManager.GetText(BLIND_BAGS_BUNDLE, REMAINING_BAGS_TEXT_ID);
            // Uses the count after the removal, so the last bag shows 0 remaining.
            remainingBagsTextComposed = remainingBagsTextComposed.Replace(REMAINING_BAGS_REPLACE_TEXT, blindBags.Count.ToString());
            remainingBagsTextComposed = remainingBagsTextComposed.Replace(COLOR_REPLACE_TEXT, rgbToHex(remainingBagsColor));
            Debug.Log("remainingBagsColor : " + remainingBagsColor);
            Debug.Log("COLOR : " + remainingBagsTextComposed);
            rewardText.text = LocalizationManager.GetText(BLIND_BAGS_BUNDLE, "HereAreYourRewards");
            if (remainingBagsText != null)
            {
                remainingBagsText.text = remainingBagsTextComposed;
            }
            GetReadyToOpen();
        }

        /// <summary>
        /// Removes the costume-unlocked handler added in Start before closing the view.
        /// </summary>
        public void CloseScreen()
        {
            tapButton.interactable = false;
            Manager<UserManager>.Instance.OnCostumeUnlocked -= CostumeUnlocked;

            Framework.UI.UIManager.CloseView(this);
        }

        public void UnlockTapButton()
        {
            tapButton.interactable = true;
        }

        [System.Serializable]
        private class BlindBagRewardDictionary : UDictionary<BlindBagType, Texture>
        {

        }
    }
    #endregion
}
