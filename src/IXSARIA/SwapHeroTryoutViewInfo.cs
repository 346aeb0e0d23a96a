/*
 * View info carrying the hero offered to SwapHeroTryOutScreen.
 */
using GridBasedRunner;

namespace IXSARIA {
  public class SwapHeroTryoutViewInfo: Framework.UI.IViewInfo {
    public Hero hero;
  }
}
