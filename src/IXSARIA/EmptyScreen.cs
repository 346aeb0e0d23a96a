/*
 * Adds nothing to View; it is a view with only the base behavior.
 */
using Framework.UI;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA {
  public class EmptyScreen : View {
    
  }
}
