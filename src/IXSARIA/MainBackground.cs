using Framework;
using Framework.UI;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Background of the menu screens on the Back layer, with a loading indicator. The screen in
	/// front sets IsLoading while it fills; when loading ends with the background shown,
	/// onLoaded is raised.
	/// </summary>
	public class MainBackground : View
	{
		private static MainBackground instance;
		private static bool isLoading;

		public static UEventHandler onLoaded = new UEventHandler();

		[SerializeField]
		private GameObject loadingIndicator = null;

		private bool shown;

		public static bool IsLoading
		{
			get { return isLoading; }
			set
			{
				isLoading = value;
				if (instance != null)
				{
					instance.Refresh();
				}
			}
		}

		public void Awake()
		{
			instance = this;
		}

		public override void Start()
		{
			base.Start();
			shown = true;
			Refresh();
		}

		public override void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
			base.OnDestroy();
		}

		private void Refresh()
		{
			if (loadingIndicator != null)
			{
				loadingIndicator.SetActive(isLoading);
			}

			if (shown && !isLoading)
			{
				onLoaded.Invoke();
			}
		}
	}
}
