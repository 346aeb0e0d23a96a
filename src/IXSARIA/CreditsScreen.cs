/*
 * A credits view that, once its intro has finished, closes on the Android back button and clears
 * SettingScreen's back-button lock. Close unsubscribes itself before closing the view.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GridBasedRunner;
using Framework.Core;
using Framework.Localization;

namespace IXSARIA {
  public class CreditsScreen : View {

    public override IEnumerator Intro() {
      yield return base.Intro();
      GameManager.Instance.AndroidBackButtonPressed += Close;
      SettingScreen.Instance.lockBackButton = false;
    }

    private void Close() {
      GameManager.Instance.AndroidBackButtonPressed -= Close;
      UIManager.CloseView(this);
    }
  }
}
