/*
 * A mission button that caches the Image it requires so its icon can be set. On click it first
 * notifies its OnClick handler with itself, then records its Mission as GameManager's current
 * mission.
 */
using UButton = Framework.UI.UButton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace IXSARIA
{
	[RequireComponent(typeof(Image))]
	public class MissionUButton : UButton
	{
		#region Members - Public
		[HideInInspector]
		public GridBasedRunner.Mission Mission = null;
		[HideInInspector]
		public MissionUButtonEventHandler OnClick = null;
		[HideInInspector]
		public Image Image = null;

		public MissionUButton(GridBasedRunner.Mission Mission)
		{
			this.Mission = Mission;
		}
		#endregion

        #region Methods - Unity

        protected override void Awake()
        {
            base.Awake();

			// Image is cached here, so MissionIcon can be set only after Awake has run.
			Image = GetComponent<Image>();
        }

        #endregion

        #region Methods - Public

        public Sprite MissionIcon
		{
			set
			{
				Image.sprite = value;
			}
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			base.OnPointerClick(eventData);

			// The handler runs before CurrentMission changes, so it still sees the previously
			// selected mission.
			if (OnClick != null)
			{
				OnClick(this);
			}
			GameManager.Instance.CurrentMission = Mission;
		}
		#endregion

		#region Inners
		public delegate void MissionUButtonEventHandler(MissionUButton missionButton);
		#endregion
	}
}
