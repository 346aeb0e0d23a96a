/*
 * A View with only an empty constructor, adding no behavior of its own.
 */
using UnityEngine;
using Framework.UI;
using Framework.Localization;
using TMPro;
using GridBasedRunner;
using UnityEngine.UI;
using Framework;

namespace IXSARIA {
  public class EndGameScreen : View {
    public EndGameScreen() {
    }
  }
}
