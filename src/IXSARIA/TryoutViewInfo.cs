/*
 * Tryout pairs a stored UnlockablePP record with the unlockable it refers to, and TryoutViewInfo
 * carries one to the tryout views. The constructor that takes an UnlockablePP looks the unlockable
 * up by id and registers it as temporarily unlocked with UserManager. If the id matches nothing,
 * it picks a random locked unlockable instead, or turns the free tryout off when none is left.
 */
using System.Runtime.Serialization.Formatters.Binary;
using Framework;
using Framework.Localization;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace IXSARIA {
  public class Tryout {
    private iUnlockable unlockable;
    public UnlockablePP unlockablePP = new UnlockablePP();

    public Tryout() {
    }

    public Tryout(UnlockablePP pp) {
      unlockablePP = pp;
      unlockable = Manager<DataManager>.Instance.GetUnlockableById(pp.Id);
      // Offers a random unlockable whenever pp unlockable could not be found
      if(unlockable == null) {
        // Assigned through the property so the setter also copies the random pick's Id into
        // unlockablePP.
        Unlockable = Manager<DataManager>.Instance.GetARandomLockediUnlockable();
        if(Unlockable == null) {
          UserManager.ShowFreeTryout = false;
        } else {
          // The temporary-unlock list is replaced with a new empty list before the random pick is
          // added.
          Manager<UserManager>.Instance.TemporaryUnlockedObjects = new System.Collections.Generic.List<iUnlockable>();
          Manager<UserManager>.Instance.AddTemporaryUnlocked(Unlockable);
        }
      } else {
        Manager<UserManager>.Instance.AddTemporaryUnlocked(unlockable);
      }
    }

    /// <summary>
    /// Stores both values as given, without a lookup or temporary unlock; the Id is not synced
    /// here.
    /// </summary>
    public Tryout(UnlockablePP pp, iUnlockable u) {
      unlockablePP = pp;
      unlockable = u;
    }
    
    public iUnlockable Unlockable {
      get {
        return unlockable;
      }
      // Keeps unlockablePP.Id matching the unlockable; assigning null leaves the old Id in place.
      set {
        unlockable = value;
        if (unlockable != null) {
          unlockablePP.Id = unlockable.Id;
        }
      }
    }

  }
  public class TryoutViewInfo : Framework.UI.IViewInfo {
    public Tryout tryout;
  }
}
