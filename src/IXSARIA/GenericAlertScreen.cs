using Framework;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Carries the texts of an alert and whether it asks for a choice.
	/// </summary>
	public class GenericAlertInfo : IViewInfo
	{
		public string title;
		public string message;
		public GenericAlertScreen.AlertType type;
		public bool hasCancel;

		public GenericAlertInfo(string title, string message, GenericAlertScreen.AlertType type, bool hasCancel)
		{
			this.title = title;
			this.message = message;
			this.type = type;
			this.hasCancel = hasCancel;
		}
	}

	/// <summary>
	/// Alert on the Modal layer. Confirm or cancel reports the choice once through onSelection,
	/// whose handlers are then dropped, and closes the alert. While it is up it listens to the
	/// Android back button, which cancels it, as the other pop-ups do.
	/// </summary>
	public class GenericAlertScreen : View
	{
		public enum CannedMessage
		{
			EXTERNAL_LINK,
			NETWORK_UNAVAILABLE
		}

		public enum AlertType
		{
			GENERAL
		}

		public static UEventHandler<object, bool> onSelection = new UEventHandler<object, bool>();

		[SerializeField]
		private TextMeshProUGUI title = null;
		[SerializeField]
		private TextMeshProUGUI message = null;
		[SerializeField]
		private UButton confirmButton = null;
		[SerializeField]
		private UButton cancelButton = null;

		/// <summary>
		/// Leaving the game asks for a choice; the network alert only informs.
		/// </summary>
		public static void Pop(CannedMessage cannedMessage)
		{
			TextManager texts = Manager<TextManager>.Instance;
			if (cannedMessage == CannedMessage.EXTERNAL_LINK)
			{
				Pop(texts.leavingAppTitle, texts.leavingAppDesc, AlertType.GENERAL, true);
			}
			else
			{
				Pop(texts.networkUnavailableTitle, texts.networkUnavailableDesc, AlertType.GENERAL, false);
			}
		}

		public static void Pop(string title, string message, AlertType type, bool hasCancel)
		{
			UIManager.ShowView<GenericAlertScreen>(ViewLayers.Modal, new GenericAlertInfo(title, message, type, hasCancel));
		}

		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);

			GenericAlertInfo info = viewInfo as GenericAlertInfo;
			title.text = info.title;
			message.text = info.message;
			cancelButton.gameObject.SetActive(info.hasCancel);

			confirmButton.onClick.AddListener(() => { Select(true); });
			cancelButton.onClick.AddListener(() => { Select(false); });
		}

		public override void Start()
		{
			base.Start();
			GameManager.Instance.AndroidBackButtonPressed += Cancel;
		}

		public override void OnDestroy()
		{
			GameManager.Instance.AndroidBackButtonPressed -= Cancel;
			base.OnDestroy();
		}

		private void Cancel()
		{
			Select(false);
		}

		private void Select(bool hasConfirmed)
		{
			onSelection.Invoke(this, hasConfirmed);
			onSelection.Clear();
			UIManager.CloseView(this);
		}
	}
}
