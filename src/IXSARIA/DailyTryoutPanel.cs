/*
 * Shows the current free tryout: its title, description and icon, a countdown to expiry 24 hours
 * after its start time, and an equip button that is hidden when the item is already in use.
 * SetData must run before Start, because Start formats timeRemaining and launches a coroutine that
 * reads viewInfo every second. When the countdown passes zero, ResetFreeTryout asks UserManager
 * for a new tryout and sends it back into SetData through DailyTryoutScreen.
 */
using System;
using System.Linq;
using TMPro;
using System.Runtime.Serialization.Formatters.Binary;
using Framework;
using Framework.Localization;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Framework.Cheat;
using System.Collections;
using System.Collections.Generic;

namespace IXSARIA {
  public class DailyTryoutPanel : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI description;
    [SerializeField]
    private TextMeshProUGUI countdown;
    [SerializeField]
    private RawImage tryoutHero;
    [SerializeField]
    private RawImage tryoutAbility;
    [SerializeField]
    private GameObject btnTryout;


    private TryoutViewInfo viewInfo;
    private Tryout dailyTryout;
    private TimeSpan timeRemaining;
    /// <summary>
    /// One day: days 1, hours 0, minutes 0, seconds 0.
    /// </summary>
    private readonly TimeSpan HOURS_24 = new TimeSpan(1, 0, 0, 0);

    public void SetData(TryoutViewInfo vInfo) {

      viewInfo = vInfo;
      dailyTryout = vInfo.tryout;

      // Set data
      title.text = vInfo.tryout.Unlockable.GetTitle;
      description.text = vInfo.tryout.Unlockable.GetDescription;
      tryoutHero.texture = vInfo.tryout.Unlockable.GetIcon;
      // Cooldown is hardcoded for now as 24h
      timeRemaining = vInfo.tryout.unlockablePP.startTime.Add(HOURS_24) - DateTime.Now;

      // If it's a skill, we apply it to its element
      if (dailyTryout.Unlockable is Skill) {
        tryoutAbility.texture = vInfo.tryout.Unlockable.GetIcon;
        tryoutAbility.transform.parent.gameObject.SetActive(true);
        tryoutHero.gameObject.SetActive(false);
      } else {
        tryoutHero.texture = vInfo.tryout.Unlockable.GetIcon;
        tryoutHero.gameObject.SetActive(true);
        tryoutAbility.transform.parent.gameObject.SetActive(false);
      }

      // The equip button is optional; without it, the equip state is never checked here.
      if (btnTryout != null) {
        if (TryoutAlreadyEquiped()) {
          btnTryout.SetActive(false);
        } else {
          btnTryout.SetActive(true);
        }
      }
    }

    /// <summary>
    /// A hero counts as equipped if it is on the team. A costume counts if the team member with the
    /// costume's hero name is wearing it. A skill counts if the team member named like the hero
    /// that owns the skill has it as the current ability. Any other type returns false.
    /// </summary>
    bool TryoutAlreadyEquiped() {
      Hero h;
      if (dailyTryout.Unlockable is Hero) {
        h = dailyTryout.Unlockable as Hero;
        if (GameManager.Instance.Team.Contains(h)) {
          return true;
        }
      } else if (dailyTryout.Unlockable is Costume) {
        Costume c = dailyTryout.Unlockable as Costume;
        for (int i = 0; i < GameManager.Instance.Team.Length; i++) {
          h = GameManager.Instance.Team[i];
          if (c.Hero.heroName == h.heroName && h.CurrentCostume == c) {
            return true;
          }
        }
      } else if (dailyTryout.Unlockable is Skill) {
        Skill s = dailyTryout.Unlockable as Skill;
        for (int i = 0; i < GameManager.Instance.Team.Length; i++) {
          h = GameManager.Instance.Team[i];
          if (h.heroName == Manager<DataManager>.Instance.FindHeroWithSkill(s).heroName && h.CurrentAbility == s) {
            return true;
          }
        }
      }
      return false;
    }

    public void Start() {
      // Uses Hours rather than TotalHours, and D2 pads each part, so a span of 4h 5m 9s shows as
      // 04:05:09.
      countdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
      StartCoroutine(Countdown());
    }

    private IEnumerator Countdown() {
      while (true) {
        yield return new WaitForSeconds(1);
        // Recomputed from viewInfo each tick, so a new tryout set through SetData is picked up
        // without restarting the loop.
        timeRemaining = viewInfo.tryout.unlockablePP.startTime.Add(HOURS_24) - DateTime.Now;
        countdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
        // Once the offer has expired, the reset runs and the loop keeps going.
        if (timeRemaining < TimeSpan.Zero) {
          ResetFreeTryout();
        }
      }
    }

    /// <summary>
    /// Also exposed as a cheat on key Y. Because it is static, it goes through
    /// DailyTryoutScreen.Instance, so that screen must exist.
    /// </summary>
    [Cheat("Reset Tryout", KeyCode.Y, KeyCode.None)]
    public static void ResetFreeTryout() {
      Manager<UserManager>.Instance.UpdateTryout();
      TryoutViewInfo vInfo = new TryoutViewInfo();
      vInfo.tryout = Manager<UserManager>.Instance.FreeTryoutUnlockable;
      DailyTryoutScreen.Instance.SetData(vInfo);
    }

    /// <summary>
    /// Equips the item for free and hides the button so it cannot be applied twice.
    /// </summary>
    public void ApplyTryout() {
      dailyTryout.Unlockable.EquipFreeTryout();
      if (btnTryout != null) {
        btnTryout.SetActive(false);
      }
    }
  }
}
