/*
 * Builds a screen where the player browses heroes, equips abilities and costumes, and previews the
 * hero's 3D model. Init fills the hero list. Selecting a hero then either shows a locked view with
 * emblem tokens, or loads that hero's abilities or costumes into one shared carousel, depending on
 * the showingAbilities flag. Equipping writes straight into the Hero objects of the heroes list,
 * indexed by each HeroItem's stored ID, and refreshes the old and new item visuals. When the
 * customization tutorial is ready, a chain of FtueScreen callbacks walks the player through next,
 * equip, costume tab and back, each step unsubscribing itself before subscribing the next.
 */
using UnityEngine;
using Framework;
using Framework.UI;
using Framework.Audio;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using GridBasedRunner;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace IXSARIA
{
    public class HeroCustomizationScreen : View
    {
        /// <summary>
        /// Parent for the ability or costume items; both loaders clear and refill it, so it holds
        /// one kind at a time.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("costumesContainer")]
        private GameObject container = null;
        /// <summary>
        /// Parent for the hero toggles; AdjustHeroesTab may recenter it once layout has run.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("HeroesContainer")]
        private GameObject heroesContainer = null;
        /// <summary>
        /// Holds the single spawned hero model; LoadHeroModel empties it before each spawn, and
        /// tutorial steps hide it while an info box is shown.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("HeroModelContainer")]
        private GameObject heroModelContainer = null;
        /// <summary>
        /// Shown only for unlocked heroes, always the opposite of lockedContainer.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("costumesPanel")]
        private GameObject panel = null;
        [SerializeField]
        [FormerlySerializedAs("HeroesPanel")]
        private GameObject heroesPanel = null;

        /// <summary>
        /// Instantiated for both ability and costume entries; ability loading reads AbilityItem
        /// from it and costume loading reads CostumeItem.
        /// </summary>
        [SerializeField]
        private GameObject availableTemplate = null;
        [SerializeField]
        private GameObject unavailableTemplate = null;
        [SerializeField]
        [FormerlySerializedAs("HeroTemplate")]
        private GameObject heroTemplate = null;
        
        [SerializeField]
        [FormerlySerializedAs("HeroName")]
        private TextMeshProUGUI heroName = null;
        [SerializeField]
        [FormerlySerializedAs("HeroPowerImage")]
        private RawImage heroPowerImage = null;
        [SerializeField]
        [FormerlySerializedAs("HeroPowerDesc")]
        private TextMeshProUGUI heroPowerDesc = null;
        [SerializeField]
        [FormerlySerializedAs("HeroProgressBarText")]
        private TextMeshProUGUI heroProgressBarText = null;
        [FormerlySerializedAs("HeroProgressBarFill")]
        [SerializeField]
        private RectTransform heroProgressBarFill = null;

        [SerializeField]
        private TextMeshProUGUI unlockText = null;
        [SerializeField]
        private RawImage tokenImage = null;
        /// <summary>
        /// Shown for locked heroes; its RawImage children serve as the emblem token slots filled in
        /// OnHeroSelected.
        /// </summary>
        [SerializeField]
        private GameObject lockedContainer = null;
        [SerializeField]
        private GameObject abilityLockedContainer = null;
        [SerializeField]
        private GameObject costumeLockedContainer = null;
        /// <summary>
        /// Shared carousel that shows either abilities or costumes; each load adds another
        /// onValueChange handler to it.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("costumesCarousel")]
        private Carousel carousel = null;

        [SerializeField]
        private Image CostumeBtnImage = null;
        [SerializeField]
        private Image AbilitiesBtnImage = null;

        /// <summary>
        /// Positions where the tutorial hand is placed for the next arrow, the costume tab and the
        /// back button.
        /// </summary>
        [SerializeField]
        private Transform nextAnchor = null;
        [SerializeField]
        private Transform costumeAnchor = null;
        [SerializeField]
        private Transform backAnchor = null;
        [SerializeField]
        private GameObject leftArrow;
        [SerializeField]
        private GameObject rightArrow;
        /// <summary>
        /// Blocks input until the tutorial's first info box is up, or is hidden at once when no
        /// tutorial runs.
        /// </summary>
        [SerializeField]
        private GameObject ftueBlocker = null;

        /// <summary>
        /// Hero whose data the panels show; it is set only in OnHeroSelected.
        /// </summary>
        private HeroItem currentHeroItem = null;
        /// <summary>
        /// Costume being previewed through the carousel, compared against so scrolling onto the
        /// same costume does not reload the model.
        /// </summary>
        private Costume currentCostumeSelected = null;
        private List<Hero> heroes;

        /// <summary>
        /// Active tab. It starts true, so the first unlocked hero opens on abilities, and
        /// OnCostumeSelected ignores carousel changes while it is true.
        /// </summary>
        private bool showingAbilities = true;

        /// <summary>
        /// Items fed to the carousel; each loader replaces it with a fresh list.
        /// </summary>
        private List<RectTransform> carouselData = new List<RectTransform>();

        public override void Init(IViewInfo viewInfo)
        {
            // A non-null viewInfo must be a HeroCustomizationInfo and supplies the heroes; with
            // none, the data manager's playable heroes are used.
            if(viewInfo != null)
            {
                HeroCustomizationInfo heroCusto = viewInfo as HeroCustomizationInfo;
                heroes = heroCusto.heroesData;
                LoadHeroes();
            }
            else
            {
                heroes = Manager<DataManager>.Instance.PlayableHeroes;
                LoadHeroes();
            }

            // Started after LoadHeroes so the hero items exist when the layout widths are
            // measured.
            StartCoroutine(AdjustHeroesTab());


            // When the tutorial runs, its coroutine hides ftueBlocker only once FtueScreen exists;
            // otherwise the blocker is removed here.
            if ((Manager<FtueManager>.Instance.IsCustoTutoReady()))
            {
                StartCoroutine(ShowAbilityTuto());
            }
            else
            {
                ftueBlocker.SetActive(false);
            }
        }

        private IEnumerator AdjustHeroesTab()
        {

            // Waiting until the end of the frame lets the layout group size the container before
            // its width is compared.
            yield return new WaitForEndOfFrame();
            // When all hero items fit inside the parent's width, the row is centered; a wider row
            // keeps its existing pivot and anchors.
            if (heroesContainer.transform.GetComponent<RectTransform>().rect.width <= heroesContainer.transform.parent.GetComponent<RectTransform>().rect.width)
            {
                heroesContainer.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;

                heroesContainer.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);

                heroesContainer.GetComponent<RectTransform>().anchorMin = new Vector3(0.5f, 0.5f);
                heroesContainer.GetComponent<RectTransform>().anchorMax = new Vector3(0.5f, 0.5f);

                // Resetting the position after the pivot and anchor change puts the centered row
                // in the middle of its parent.
                heroesContainer.GetComponent<RectTransform>().ResetLocalPosition();
            }
        }

        public override void Start()
        {
            base.Start();
            // Paired with the removal in OnDestroy so the back button stops closing this view once
            // it is gone.
            GameManager.Instance.AndroidBackButtonPressed += CloseView;
        }

        private void CloseView()
        {
            UIManager.CloseView(this);
        }

        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= CloseView;

            // When the team selection screen is still displayed, its 3D models are shown and
            // reloaded as this screen closes.
            if (TeamSelectionScreen.Instance != null && TeamSelectionScreen.Instance.IsShown())
            {
                TeamSelectionScreen.Instance.Show3DModels();
                TeamSelectionScreen.Instance.Reload3DModels();
            }

            base.OnDestroy();
        }




        #region CustoTuto
        /// <summary>
        /// First step of the tutorial chain. It polls each frame until FtueScreen.Instance is set,
        /// because every later step calls into it.
        /// </summary>
        private IEnumerator ShowAbilityTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
            while(FtueScreen.Instance == null)
            {
                yield return null;
            }
            ftueBlocker.SetActive(false);
            string title = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Ability_title");
            string desc = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Ability_1_text");

            // ShowNextHand runs when FtueScreen raises OnInfoShowed; the hero panel and model stay
            // hidden until then.
            FtueScreen.Instance.OnInfoShowed += ShowNextHand;
            FtueScreen.Instance.ShowInfo(title, desc);

            heroesPanel.SetActive(false);
            heroModelContainer.SetActive(false);
        }
        private void ShowNextHand()
        {
            // Each step handler removes itself from OnInfoShowed first, so the next ShowInfo call
            // triggers only the following step.
            FtueScreen.Instance.OnInfoShowed -= ShowNextHand;
            FtueScreen.Instance.HideInfo();

            heroesPanel.SetActive(true);
            heroModelContainer.SetActive(true);

            // The tutorial hitbox stands in for the real next arrow; OnNextFromTuto clears this
            // listener again.
            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { //OnClick
                OnNextFromTuto();
            });

            FtueScreen.Instance.SetPosition(nextAnchor.position);
            FtueScreen.Instance.ShowHandAnim();
        }

        private void OnNextFromTuto()
        {
            // Moves the ability carousel forward one item, as the real next arrow would.
            OnNextItemClicked();
            FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();

            FtueScreen.Instance.HideHandAnim();

            string title = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Ability_title");
            string desc = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Ability_2_text");

            FtueScreen.Instance.OnInfoShowed += ShowEquipHand;
            FtueScreen.Instance.ShowInfo(title, desc);

            heroesPanel.SetActive(false);
            heroModelContainer.SetActive(false);
        }
        private void ShowEquipHand()
        {
            FtueScreen.Instance.OnInfoShowed -= ShowEquipHand;
            FtueScreen.Instance.HideInfo();

            heroesPanel.SetActive(true);
            heroModelContainer.SetActive(true);

            // The hand targets the ability now centered in the carousel; that item is captured so
            // the click equips exactly it.
            GameObject abilityItemObj = carousel.GetComponent<RectTransform>(carousel.CurrentIndex).gameObject;
            AbilityItem abilityItem = abilityItemObj.GetComponent<AbilityItem>();

            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { //OnClick
                OnEquipFromTuto(abilityItem);
            });

            FtueScreen.Instance.SetPosition(abilityItem.GetButton().transform.position);
            FtueScreen.Instance.ShowHandAnim();
        }
        private void OnEquipFromTuto(AbilityItem abilityItem)
        {
            // Equips the captured ability the same way its own button would.
            OnAbilityEquipped(abilityItem);
            FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();

            FtueScreen.Instance.HideHandAnim();

            string title = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_title");
            string desc = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_Tab");

            FtueScreen.Instance.OnInfoShowed += ShowCostumeTabHand;
            FtueScreen.Instance.ShowInfo(title, desc);

            heroesPanel.SetActive(false);
            heroModelContainer.SetActive(false);
        }

        private void ShowCostumeTabHand()
        {
            FtueScreen.Instance.OnInfoShowed -= ShowCostumeTabHand;
            FtueScreen.Instance.HideInfo();

            heroesPanel.SetActive(true);
            heroModelContainer.SetActive(true);

            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { //OnClick
                OnCostumeTabTuto();
            });

            FtueScreen.Instance.SetPosition(costumeAnchor.position);
            FtueScreen.Instance.ShowHandAnim();
        }
        private void OnCostumeTabTuto()
        {
            // Switches to the costume tab, which replaces the ability items with costume items.
            OnCostumesPanelButtonPressed();
            FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();

            FtueScreen.Instance.HideHandAnim();

            string title = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_title");
            string desc = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_1");

            FtueScreen.Instance.OnInfoShowed += ShowCostumeTuto2;
            FtueScreen.Instance.ShowInfo(title, desc);

            heroesPanel.SetActive(false);
            heroModelContainer.SetActive(false);
        }
        /// <summary>
        /// ShowCostumeTuto2 to ShowCostumeTuto5 only chain info texts; the panels stay hidden until
        /// ShowCostumeTuto6 shows them again.
        /// </summary>
        private void ShowCostumeTuto2()
        {
            FtueScreen.Instance.OnInfoShowed -= ShowCostumeTuto2;
            FtueScreen.Instance.HideInfo();

            string title = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_title");
            string desc = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_2");

            FtueScreen.Instance.OnInfoShowed += ShowCostumeTuto3;
            FtueScreen.Instance.ShowInfo(title, desc);
        }
        private void ShowCostumeTuto3()
        {
            FtueScreen.Instance.OnInfoShowed -= ShowCostumeTuto3;
            FtueScreen.Instance.HideInfo();

            string title = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_title");
            string desc = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_3");

            FtueScreen.Instance.OnInfoShowed += ShowCostumeTuto4;
            FtueScreen.Instance.ShowInfo(title, desc);
        }
        private void ShowCostumeTuto4()
        {
            FtueScreen.Instance.OnInfoShowed -= ShowCostumeTuto4;
            FtueScreen.Instance.HideInfo();

            string title = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_title");
            string desc = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_conclusion_1");

            FtueScreen.Instance.OnInfoShowed += ShowCostumeTuto5;
            FtueScreen.Instance.ShowInfo(title, desc);
        }
        private void ShowCostumeTuto5()
        {
            FtueScreen.Instance.OnInfoShowed -= ShowCostumeTuto5;
            FtueScreen.Instance.HideInfo();

            string title = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_Costume_title");
            string desc = Framework.Localization.LocalizationManager.GetText("FTUE", "Customization_conclusion_2");

            FtueScreen.Instance.OnInfoShowed += ShowCostumeTuto6;
            FtueScreen.Instance.ShowInfo(title, desc);
        }
        private void ShowCostumeTuto6()
        {
            FtueScreen.Instance.OnInfoShowed -= ShowCostumeTuto6;
            FtueScreen.Instance.HideInfo();

            heroesPanel.SetActive(true);
            heroModelContainer.SetActive(true);

            FtueScreen.Instance.Hitbox.onClick.AddListener(() => { //OnClick
                OnBackFromTuto();
            });

            FtueScreen.Instance.SetPosition(backAnchor.position);

            // The hitbox stands for the back button here, so it plays the back-button sound.
            FtueScreen.Instance.SetClickSound(AudioTag.SFX_BTN_BACK);

            FtueScreen.Instance.ShowHandAnim();
        }

        private void OnBackFromTuto()
        {
            // Records the tutorial as shown and releases the back-button block before closing both
            // the FtueScreen and this view.
            Manager<FtueManager>.Instance.IsCustoTutoShowed = true;
            Manager<FtueManager>.Instance.blockBackButton = false;
            FtueScreen.Instance.Close();
            UIManager.CloseView(this);
        }


        #endregion
        #region Heroes

        /// <summary>
        /// When the tutorial is ready, the hero whose heroName matches the tutorial's required hero
        /// is selected first; with no match, or no tutorial, index 0 is used.
        /// </summary>
        private void LoadHeroes()
        {

            int initialHeroIndex = 0;

            if(Manager<FtueManager>.Instance.IsCustoTutoReady())
            {
                for(int i = 0; i < heroes.Count; ++i)
                {
                    if(heroes[i].heroName == Manager<FtueManager>.Instance.HeroRequiredForCustoTuto.heroName)
                    {
                        initialHeroIndex = i;
                        break;
                    }
                }
            }


            IXSARIAToggleGroup toggleGroup = heroesContainer.GetComponent<IXSARIAToggleGroup>();
            carouselData = new List<RectTransform>();
            // Every toggle starts off; only the initial hero is selected and toggled on, and that
            // selection also loads its panels.
            for (int heroIndex = 0; heroIndex < heroes.Count; heroIndex++)
            {
                Hero hero = heroes[heroIndex];
                HeroItem heroItem = GetHeroItem(hero, heroIndex);
                IXSARIAToggle toggle = heroItem.gameObject.GetComponent<IXSARIAToggle>();

                carouselData.Add((RectTransform)heroItem.transform);

                toggle.ChangeState(false);

                if (heroIndex == initialHeroIndex)
                {
                    OnHeroSelected(heroItem);
                    toggle.ChangeState(true);
                }

                // The lambda captures this iteration's heroItem, so each toggle selects its own
                // hero.
                toggle.onClick.AddListener(() => { OnHeroSelected(heroItem); });
                toggleGroup.Init(toggle);
            }
            toggleGroup.StartListeningToChildren();
        }

        /// <summary>
        /// The index given to SetHeroID is the hero's position in heroes; the equip handlers use it
        /// to write back into that list.
        /// </summary>
        private HeroItem GetHeroItem(Hero hero, int index)
        {
            HeroItem newHeroItem = Instantiate(heroTemplate).GetComponent<HeroItem>();
            newHeroItem.transform.SetParent(heroesContainer.transform);
            newHeroItem.transform.localPosition = Vector3.zero;
            newHeroItem.transform.localScale = Vector3.one;
            newHeroItem.SetHeroImage((Texture2D)hero.uiIcon);
            newHeroItem.SetHeroName((string)hero.HeroNameTextID);
            newHeroItem.SetHeroData(hero);
            newHeroItem.SetHeroID(index);
            newHeroItem.SetLocked(hero.IsLocked);

            return newHeroItem;
        }

        #endregion
        #region Abilities

        /// <summary>
        /// Rebuilds the carousel with one item per non-null ability of the current hero, equipping
        /// the item that matches the hero's current ability so its state is refreshed.
        /// </summary>
        private void LoadAbilitiesPanels()
        {
            foreach (Transform child in container.transform)
            {
                // Destroy takes effect at the end of the frame, so the old items still sit under
                // container while new ones are added; the carousel only sees carouselData.
                Destroy(child.gameObject);
            }

            carouselData = new List<RectTransform>();

            int initialIndex = 0;
            for (int abilityIndex = 0; abilityIndex < currentHeroItem.Hero.Abilitys.Count; abilityIndex++)
            {
                Ability currentAbility = currentHeroItem.Hero.Abilitys[abilityIndex];

                AbilityItem abilityItem = Instantiate(availableTemplate).GetComponent<AbilityItem>();
                abilityItem.transform.SetParent(container.transform);
                abilityItem.transform.localPosition = Vector3.zero;
                abilityItem.transform.localScale = Vector3.one;

                // A null ability still gets an instantiated item, but that item gets no data, no
                // button listener and no carousel entry.
                if (currentAbility != null)
                {
                    abilityItem.SetIcon((Texture2D)currentAbility.Icon);
                    abilityItem.SetName((string)currentAbility.SkillName);
                    abilityItem.SetAbilityData(currentAbility);
                    abilityItem.RefreshItemState(currentHeroItem.Hero);
                    abilityItem.SetProgression(currentHeroItem.Hero);

                    abilityItem.GetButton().onClick.AddListener(() =>
                    {
                        OnAbilityEquipped(abilityItem);
                    });

                    carouselData.Add((RectTransform)abilityItem.transform);

                    // The equipped ability decides where the carousel starts, using its position
                    // in the Abilitys list.
                    if (currentAbility == currentHeroItem.Hero.CurrentAbility)
                    {
                        initialIndex = abilityIndex;
                        OnAbilityEquipped(abilityItem);
                    }
                }

            }

            if (Manager<FtueManager>.Instance.IsCustoTutoReady())
            {
                // During the tutorial the required ability id minus one is the start index, so id
                // 2 starts the carousel at index 1.
                initialIndex = Manager<FtueManager>.Instance.AbilityIdRequiredForCustoTuto - 1;
            }
            carousel.CurrentIndex = initialIndex;
            carousel.initCarousel(carouselData.ToArray(), false);

            // The handler is added on every load, and nothing in this class removes it.
            carousel.onValueChange += OnAbilitySelected;
        }

        #endregion
        #region costumes

        /// <summary>
        /// Rebuilds the carousel from the current hero's costumes and starts it on the equipped
        /// one.
        /// </summary>
        private void LoadCostumes()
        {
            foreach (Transform child in container.transform)
            {
                Destroy(child.gameObject);
            }

            carouselData = new List<RectTransform>();

            int initialIndex = 0;
            bool foundACostume = false;
            for (int costumeIndex = 0; costumeIndex < currentHeroItem.Hero.Costumes.Count; costumeIndex++)
            {
                Costume costume = currentHeroItem.Hero.Costumes[costumeIndex];

                // foundACostume is true only for the equipped costume, so initialIndex ends at
                // that costume's position, or at 0 if none matches.
                foundACostume = InstantiateCostumeItem(availableTemplate, currentHeroItem, costume, !costume.IsLocked);
                if (foundACostume)
                {
                    initialIndex = costumeIndex;
                }
            }

            // CurrentIndex is set before initCarousel so the carousel opens on that item.
            carousel.CurrentIndex = initialIndex;
            carousel.initCarousel(carouselData.ToArray(), false);

            carousel.onValueChange += OnCostumeSelected;
        }

        /// <summary>
        /// Returns true only when the item was built and its costume is the hero's current costume;
        /// that item is then equipped and stored in currentCostumeSelected.
        /// </summary>
        private bool InstantiateCostumeItem(GameObject template, HeroItem heroItem, Costume costume, bool Available)
        {
            CostumeItem costumeItem = Instantiate(template).GetComponent<CostumeItem>();

            // A template without CostumeItem, or a null costume, adds nothing to carouselData.
            if (costumeItem != null && costume != null)
            {
                costumeItem.transform.SetParent(container.transform);
                costumeItem.transform.localPosition = Vector3.zero;
                costumeItem.transform.localScale = Vector3.one;
                costumeItem.SetName((string)costume.CostumeNameTextID);
                costumeItem.SetHeroTokenIcon((Texture2D)currentHeroItem.Hero.heroToken);

                costumeItem.SetIcon(costume.GetCustomizationIcon);
                costumeItem.SetCostumeData(costume);
                costumeItem.RefreshItemState(currentHeroItem.Hero);
                costumeItem.SetProgression(currentHeroItem.Hero);

                costumeItem.GetButton().onClick.AddListener(() =>
                {
                    OnCostumeEquipped(costumeItem);
                });

                carouselData.Add((RectTransform)costumeItem.transform);

                if (costume == currentHeroItem.Hero.CurrentCostume)
                {
                    OnCostumeEquipped(costumeItem);
                    currentCostumeSelected = costumeItem.GetCostumeData();
                    return true;
                }
            }
            return false;
        }
        #endregion

        
        public void OnBackPressed()
        {
            UIManager.CloseView(this);
        }

        public void OnAbilitiesPanelButtonPressed()
        {
            // Switching tabs sends the analytics event, flips showingAbilities, rebuilds the
            // carousel and updates the arrows.
            SendSwrveEventAbility();

            showingAbilities = true;
            LoadAbilitiesPanels();
            ManageArrows();
        }

        public void OnCostumesPanelButtonPressed()
        {
            SendSwrveEventCostume();
            showingAbilities = false;
            LoadCostumes();
            ManageArrows();
        }  

        public void OnPreviousItemClicked()
        {
            carousel.GoToPrevious();
            ManageArrows();
        }

        public void OnNextItemClicked()
        {
            carousel.GoToNext();
            ManageArrows();
        }

        /// <summary>
        /// Hides the left arrow at the first item and the right arrow at the last. With 3 items,
        /// index 0 shows only the right arrow and index 2 only the left; a single item hides both.
        /// </summary>
        private void ManageArrows()
        {
            if (carousel.CurrentIndex == 0)
            {
                leftArrow.SetActive(false);
            }
            else
            {
                leftArrow.SetActive(true);
            }
            if (carousel.CurrentIndex == (carousel.GetSize() - 1))
            {
                rightArrow.SetActive(false);
            }
            else
            {
                rightArrow.SetActive(true);
            }
        }

        public void OnAbilitySelected(int abilityIndex)
        {
        }

        public void OnAbilityEquipped(AbilityItem ability)
        {
            // The equipped ability's item is looked up before CurrentAbility is overwritten, so
            // both the previous and the new item get refreshed.
            AbilityItem currentEquippedAbilityItem = GetAbilityItemFromAbility(heroes[currentHeroItem.GetHeroID()].CurrentAbility);
            // GetHeroID indexes heroes, which is the same Hero as currentHeroItem.Hero, since
            // GetHeroItem set both from one list entry.
            heroes[currentHeroItem.GetHeroID()].CurrentAbility = ability.GetAbilityData();
            if (currentEquippedAbilityItem != null)
            {
                currentEquippedAbilityItem.RefreshItemState(currentHeroItem.Hero);
            }
            ability.RefreshItemState(currentHeroItem.Hero);
        }

        public void OnCostumeSelected(int costumeIndex)
        {
            // Costume handlers added by LoadCostumes stay on onValueChange after the switch to
            // abilities, so this guard ignores ability scrolling.
            if (showingAbilities)
            {
                return;
            }
            // Before any costume is previewed, the equipped costume is the baseline for the
            // comparison.
            if (currentCostumeSelected == null)
            {
                currentCostumeSelected = currentHeroItem.Hero.CurrentCostume;
            }


            // costumeIndex indexes the hero's Costumes list directly; landing on the costume
            // already previewed keeps the current model.
            if (currentCostumeSelected.IsEqualTo(currentHeroItem.Hero.Costumes[costumeIndex]))
                return;
            currentCostumeSelected = currentHeroItem.Hero.Costumes[costumeIndex];
            // A costume's HeroPowerOverride replaces the shown power name and icon; otherwise the
            // hero's CurrentPower is shown.
            if (currentCostumeSelected.HeroPowerOverride != null)
            {
                heroPowerDesc.text = (string)currentCostumeSelected.HeroPowerOverride.SkillName;
                heroPowerImage.texture = (Texture2D)currentCostumeSelected.HeroPowerOverride.Icon;
            }
            else
            {
                heroPowerDesc.text = (string)currentHeroItem.Hero.CurrentPower.SkillName;
                heroPowerImage.texture = (Texture2D)currentHeroItem.Hero.CurrentPower.Icon;
            }
            LoadHeroModel(currentCostumeSelected);
        }

        public void OnHeroSelected(int heroIndex)
        {
            Debug.Log("hero index: " + heroIndex);
        }

        public void OnCostumeEquipped(CostumeItem costume)
        {
            CostumeItem currentEquippedCostumeItem = GetCostumeItemFromCostume(heroes[currentHeroItem.GetHeroID()].CurrentCostume);
            // Returns early when the chosen item is already the equipped one, so nothing is
            // written or refreshed.
            if (costume.IsEqualTo(currentEquippedCostumeItem))
                return;
            heroes[currentHeroItem.GetHeroID()].CurrentCostume = costume.GetCostumeData();
            if (currentEquippedCostumeItem != null)
            {
                currentEquippedCostumeItem.RefreshItemState(currentHeroItem.Hero);
            }
            costume.RefreshItemState(currentHeroItem.Hero);
        }

        /// <summary>
        /// Scans the carousel's items in order, comparing costume data with ==, and returns null
        /// when no item holds it.
        /// </summary>
        private CostumeItem GetCostumeItemFromCostume(Costume costume)
        {
            for (int costumeIndex = 0; costumeIndex < carousel.GetSize(); costumeIndex++)
            {
                CostumeItem newCostumeItem = carousel.GetComponent<CostumeItem>(costumeIndex);
                if (newCostumeItem.GetCostumeData() == costume)
                    return newCostumeItem;
            }
            return null;
        }

        private AbilityItem GetAbilityItemFromAbility(Ability ability)
        {
            for (int abilityIndex = 0; abilityIndex < carousel.GetSize(); abilityIndex++)
            {
                AbilityItem newAbilityItem = carousel.GetComponent<AbilityItem>(abilityIndex);
                if (newAbilityItem.GetAbilityData() == ability)
                    return newAbilityItem;
            }
            return null;
        }

        public void OnHeroSelected(HeroItem heroItem)
        {
            // Reselecting the hero already shown does nothing while the heroes panel is visible;
            // while the tutorial hides that panel, the selection is processed again.
            if (heroesPanel.activeSelf && currentHeroItem == heroItem)
                return;

            currentHeroItem = heroItem;
            SendSwrveEventHero();

            heroName.text = (string)currentHeroItem.Hero.HeroNameTextID;
            // The model shows the equipped costume, and the power area shows the hero's current
            // power until a costume is previewed.
            LoadHeroModel(currentHeroItem.Hero.CurrentCostume);

            heroPowerDesc.text = (string)currentHeroItem.Hero.CurrentPower.SkillName;
            heroPowerImage.texture = (Texture2D)currentHeroItem.Hero.CurrentPower.Icon;

            int heroEmblemCurrentAmount = Manager<UserManager>.Instance.GetEmblemAmount(heroItem.Hero);

            bool isHeroLocked = currentHeroItem.Hero.IsLocked;

            panel.SetActive(!isHeroLocked);
            lockedContainer.SetActive(isHeroLocked);

            if (currentHeroItem.Hero.IsLocked)
            {
                // For example, 5 emblems required and 2 owned puts 3 in the unlock text; the first
                // 2 token slots show heroToken and the rest show emptyHeroToken.
                int missingEmblems = currentHeroItem.Hero.RequiredEmblem - Manager<UserManager>.Instance.GetEmblemAmount(currentHeroItem.Hero);
                unlockText.text = Framework.Localization.LocalizationManager.GetText("HeroesCustomization", "GetMoreEmblems").Replace("[emblems]", missingEmblems.ToString());

                RawImage[] tokenHolders = lockedContainer.GetComponentsInChildren<RawImage>();
                for (int i = 0; i < tokenHolders.Length; i++)
                {
                    if (i < heroEmblemCurrentAmount)
                    {
                        tokenHolders[i].texture = (Texture2D)currentHeroItem.Hero.heroToken;
                    }
                    else
                    {
                        tokenHolders[i].texture = (Texture2D)currentHeroItem.Hero.emptyHeroToken;
                    }
                }
            }
            else
            {
                // An unlocked hero opens on whichever tab was last active, which also sends that
                // tab's analytics event.
                if (showingAbilities)
                {
                    OnAbilitiesPanelButtonPressed();
                }
                else
                {
                    OnCostumesPanelButtonPressed();
                }
            }
        }

        /// <summary>
        /// Empties the model container, then spawns the costume's visual prefab, if it has one, and
        /// plays its Idle_Standing state; a null costume leaves the container empty.
        /// </summary>
        private void LoadHeroModel(Costume costume)
        {
            foreach (Transform child in heroModelContainer.transform)
            {
                Destroy(child.gameObject);
            }
            if (costume == null)
            { return; }

            if (costume.GetVisualPrefab() != null)
            {
                GameObject mainVisual = Instantiate(costume.GetVisualPrefab().Object);
                mainVisual.transform.parent = heroModelContainer.transform;
                mainVisual.transform.localPosition = Vector3.zero;
                mainVisual.transform.localScale = Vector3.one;
                // Plays the state on the first Animator found in the spawned hierarchy.
                mainVisual.GetComponentInChildren<Animator>().Play("Idle_Standing");
            }
        }

        #region Swrve

        void SendSwrveEventHero()
        {
            // Event names are a prefix plus the lowercased heroName; a heroName of Knight sends
            // hero.knight here, and hero.abilities.knight or hero.costume.knight below.
            string heroName = currentHeroItem.Hero.heroName.ToLower();
            Swrve.Instance.SendEvent("hero." + heroName);
        }
        void SendSwrveEventAbility()
        {
           string heroName = currentHeroItem.Hero.heroName.ToLower();
           Swrve.Instance.SendEvent("hero.abilities." + heroName);
        }
        void SendSwrveEventCostume()
        {
            string heroName = currentHeroItem.Hero.heroName.ToLower();
            Swrve.Instance.SendEvent("hero.costume." + heroName);
        }
        #endregion
    }
}
