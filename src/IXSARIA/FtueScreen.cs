using Framework;
using Framework.Audio;
using Framework.UI;
using TMPro;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Tutorial overlay on the Prompt layer: a hitbox with a pointing hand placed over the control
	/// the player must tap (callers add the hitbox's click listeners), and an info bubble. An info
	/// shown with waitTap raises OnInfoShowed when the player taps it. Instance is the live overlay,
	/// null before it is shown and after it closes.
	/// </summary>
	public class FtueScreen : View
	{
		private static FtueScreen instance;

		public event GenericEventHandler OnInfoShowed;

		[SerializeField]
		private UButton hitbox = null;
		[SerializeField]
		private GameObject hand = null;
		[SerializeField]
		private GameObject infoPanel = null;
		[SerializeField]
		private TextMeshProUGUI infoTitle = null;
		[SerializeField]
		private TextMeshProUGUI infoDesc = null;
		[SerializeField]
		private UButton infoTapButton = null;

		public static FtueScreen Instance
		{
			get { return instance; }
		}

		public UButton Hitbox
		{
			get { return hitbox; }
		}

		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);

			hand.SetActive(false);
			infoPanel.SetActive(false);
			infoTapButton.gameObject.SetActive(false);
			infoTapButton.onClick.AddListener(InfoTapped);

			instance = this;
		}

		public override void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
			base.OnDestroy();
		}

		/// <summary>
		/// Places the hitbox and the hand over a world position, e.g. a button's position.
		/// </summary>
		public void SetPosition(Vector3 position)
		{
			hitbox.transform.position = position;
			hand.transform.position = position;
		}

		public void SetClickSound(AudioTag audioTag)
		{
			hitbox.audioToPlayOnClick = audioTag;
		}

		public void ShowHandAnim()
		{
			hand.SetActive(true);
		}

		public void HideHandAnim()
		{
			hand.SetActive(false);
		}

		public void ShowInfo(string title, string desc, bool waitTap = true)
		{
			infoTitle.text = title;
			infoDesc.text = desc;
			infoPanel.SetActive(true);
			infoTapButton.gameObject.SetActive(waitTap);
		}

		public void HideInfo()
		{
			infoPanel.SetActive(false);
			infoTapButton.gameObject.SetActive(false);
		}

		private void InfoTapped()
		{
			infoTapButton.gameObject.SetActive(false);
			if (OnInfoShowed != null)
			{
				OnInfoShowed();
			}
		}

		public void Close()
		{
			UIManager.CloseView(this);
		}
	}
}
