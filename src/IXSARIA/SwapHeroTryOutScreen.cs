/*
 * Lets the player put a tryout hero into the team by replacing a chosen member. Init fills one
 * hero slot per team member, sets the title by inserting the new hero's localized name at the
 * "[hero]" placeholder, and links each slot to SelectHero. Selecting a slot records its index and
 * swaps the locked button for the unlocked one. SwapHeroes then writes the new hero into that team
 * index and closes the view.
 */
using System.Collections.Generic;
using Framework.Core;
using Framework.Localization;
using Framework.UI;
using GridBasedRunner;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace IXSARIA {
  public class SwapHeroTryOutScreen : View {
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private List<GameObject> heroes;
    [SerializeField]
    private GameObject lockedButton;
    [SerializeField]
    private GameObject unlockedButton;

    private Hero newHero;
    /// <summary>
    /// Defaults to 0 until a slot is selected.
    /// </summary>
    private int selectedHero;

    public override void Start() {

      base.Start();

      GameManager.Instance.AndroidBackButtonPressed += CloseView;
    }

    public override void Destroy() {

      base.Destroy();

      GameManager.Instance.AndroidBackButtonPressed -= CloseView;
    }

    public override void Init(IViewInfo vInfo) {
      newHero = (vInfo as SwapHeroTryoutViewInfo).hero;
      string text = LocalizationManager.GetText("Tryout", "NotInTeam");
      title.text = text.Replace("[hero]", LocalizationManager.GetText(newHero.HeroNameTextID.bundleID, newHero.HeroNameTextID.id));
      // heroes must have at least as many entries as the team.
      for(int i = 0; i < GameManager.Instance.Team.Length; i++) {
        Hero currentHero = GameManager.Instance.Team[i];
        HeroItem item = heroes[i].GetComponentInChildren<HeroItem>();
        item.SetHeroData(currentHero);
        item.SetHeroID(i);
        item.SetHeroName(currentHero.heroName);
        item.SetHeroImage(currentHero.uiIcon);
        item.SetLocked(false);

        // Copied to a local so each listener captures its own index; capturing i would give every
        // handler the loop's final value.
        int selected = i;
        heroes[i].GetComponent<IXSARIAToggle>().onClick.AddListener(() => { SelectHero(selected); });
      }

    }

    #region Button Handlers

    private void CloseView() {
      UIManager.CloseView(this);
    }

    public void SwapHeroes() {
     
      // The changed array is written back through the Team property rather than only being
      // modified in place.
      Hero[] team = GameManager.Instance.Team;
      team[selectedHero] = newHero;
      GameManager.Instance.Team = team;

      UIManager.CloseView(this);
    }

    public void SelectHero(int index) {
     
      selectedHero = index;
      // Hides the locked button and shows the unlocked one once a slot is chosen.
      lockedButton.SetActive(false);
      unlockedButton.SetActive(true);
    }

    #endregion


  }
}
