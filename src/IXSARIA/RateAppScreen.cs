/*
 * A modal rate-the-app prompt whose answer reaches listeners through the static onSelection event.
 * Confirm sends true, and cancel or the back button sends false; each answer clears the listeners
 * so they fire only once. Pop closes any open prompt before showing a new one.
 */
using Framework.UI;
using Framework;
using UnityEngine;
using UButton = Framework.UI.UButton;

namespace IXSARIA
{
    public class RateAppScreen : View
    {
        static private RateAppScreen instance;

        public RateAppScreen()
            : base()
        {
            instance = this;
        }

        /// <summary>
        /// Static, so handlers registered before Pop are kept for the prompt that Pop opens.
        /// OnDestroy clears them when the view goes away.
        /// </summary>
        public static UEventHandler<object, bool> onSelection = new UEventHandler<object, bool>();

    
            public static RateAppScreen Instance
            {
                get { return instance; }
            }

        public override void Start()
        {
            base.Start();

            GameManager.Instance.AndroidBackButtonPressed += Close;
        }

        void Close ()
        {
            HandleCancel ();
            UIManager.CloseView (this);
        }

        public static void Pop()
        {
            UIManager.CloseAllViewOfType<RateAppScreen>();
            UIManager.ShowView<RateAppScreen>(ViewLayers.Modal);
        }

        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= Close;

            if (onSelection != null)
            {
                onSelection.Clear();
            }
            base.OnDestroy();
        }

        public void HandleCancel()
        {
            if (onSelection != null)
            {
                onSelection.Invoke(this, false);
                onSelection.Clear();
            }
            UIManager.CloseView(this);
        }

        public void HandleConfirm()
        {
            if (onSelection != null)
            {
                onSelection.Invoke(this, true);
                onSelection.Clear();
            }
            UIManager.CloseView(this);
        }
    }
}
