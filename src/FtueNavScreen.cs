/*
 * Walks the player through a fixed sequence of navigation tutorial steps. Each step shows a
 * description and an icon, turns on that step's animation object, and after one second enables
 * tap-to-continue. Tapping calls OnContinue, which hides the animation and moves to the next step.
 * When no steps are left, the back button is unblocked, the tutorial is marked as shown and the
 * view closes.
 */
using UnityEngine;
using Framework.UI;
using Framework.Localization;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Framework.Core;
using Framework;

public class FtueNavScreen : View {

  [SerializeField]
  private List<Texture> iconList;
  [SerializeField]
  private List<GameObject> iconAnimList;
  [SerializeField]
  private List<TextID> descLocIdList;

  [SerializeField]
  private TMP_Text title;
  [SerializeField]
  private TMP_Text desc;
  [SerializeField]
  private RawImage icon;

  [SerializeField]
  private IXSARIA.TapToContinue tapToContinueWrapper;

  private int currentStep;
  
  public override void Init(IViewInfo viewInfo) {

    tapToContinueWrapper.ToggleTapToContinue(false);
    title.text = LocalizationManager.GetText("FTUE", "Main_Nav_Title");
    // Starts at -1 because ProcessNextStep increments before reading, so the first call shows step
    // 0.
    currentStep = -1;
    Manager<IXSARIA.FtueManager>.Instance.blockBackButton = true;
    ProcessNextStep();
  }

  private void ProcessNextStep() {
    currentStep++;
    // The step count comes from iconAnimList, so descLocIdList and iconList need at least as many
    // entries.
    if(currentStep < iconAnimList.Count) {
      desc.text = descLocIdList[currentStep];
      icon.texture = iconList[currentStep];
      StartCoroutine(ShowIconAnim());
    } else {
      Manager<IXSARIA.FtueManager>.Instance.blockBackButton = false;
      Manager<IXSARIA.FtueManager>.Instance.IsNavTutoShowed = true;
      UIManager.CloseView(this);
    }
  }
  
  private IEnumerator ShowIconAnim() {

    iconAnimList[currentStep].SetActive(true);
    yield return new WaitForSeconds(1f);
    tapToContinueWrapper.ToggleTapToContinue(true);

  }
  
  // Called by Tap To Continue
  public void OnContinue() {
    iconAnimList[currentStep].SetActive(false);
    tapToContinueWrapper.ToggleTapToContinue(false);
    ProcessNextStep();
  }

}
