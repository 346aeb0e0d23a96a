/*
 * Hosts a DailyTryoutPanel and forwards tryout data to it, both from the view info given to Init
 * and from later SetData calls made through the static Instance set in Awake. The Android back
 * button closes the view, and the handler is removed both on close and in Destroy.
 */
using TMPro;
using System.Runtime.Serialization.Formatters.Binary;
using Framework;
using Framework.Localization;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace IXSARIA {
  public class DailyTryoutScreen : View {
    static DailyTryoutScreen instance;
    [SerializeField]
    private DailyTryoutPanel tryoutPanel;

    public static DailyTryoutScreen Instance {
      get {
        return instance;
      }
    }

    public void Awake() {
        instance = this;
    }

    public override void Start() {

      base.Start();

      GameManager.Instance.AndroidBackButtonPressed += CloseView;
    }

    public override void Destroy() {

      GameManager.Instance.AndroidBackButtonPressed -= CloseView;

      base.Destroy();
    }

    public override void Init(IViewInfo vInfo) {

      base.Init(vInfo);

       // Init expects a TryoutViewInfo; the panel reads vInfo.tryout directly.
       tryoutPanel.SetData(vInfo as TryoutViewInfo);
    }

    public void SetData(TryoutViewInfo vInfo) {
      tryoutPanel.SetData(vInfo);
    }
    
    #region Button Handlers

    public void CloseView() {

      GameManager.Instance.AndroidBackButtonPressed -= CloseView;
      UIManager.CloseView(this);
    }
    #endregion
    
  }
}
