/*
 * Defines one entry of the dropdown list: it holds the shown text and a hidden value and sizes
 * itself through its LayoutElement. It forwards its button click to the event the owning dropdown
 * passes in. The dropdown calls Select and Unselect to tint the image and text, depending on two
 * flags.
 */
namespace Framework
{
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
    using Framework.UI;
	using UnityEngine.EventSystems;

	public class UDropdownItem : MonoBehaviour
	{
        [SerializeField]
        private bool colorTextOnSelect;

        [SerializeField]
        private bool colorImageOnSelect;

        string hiddenValue;

        [SerializeField, Inspect("ColorImageOnSelect")]
        Color imageColorOnSelect;

        [SerializeField, Inspect("ColorImageOnSelect")]
        Color imageColorDefault;

        [SerializeField, Inspect("ColorTextOnSelect")]
        Color textColorOnSelect;

        [SerializeField, Inspect("ColorTextOnSelect")]
        Color textColorDefault;

        [SerializeField]
        Image image;

        [SerializeField]
        LayoutElement layoutElement;

        [SerializeField]
        TextMeshProUGUI text;

        [SerializeField]
        UButton button;

        /// <summary>
        /// The owning dropdown's shared selection event, set by Initialize; SelectItem needs it to
        /// be set first.
        /// </summary>
        UDropdown.DropdownEvent onSelect;

        bool ColorTextOnSelect {  get { return colorTextOnSelect; } }
        bool ColorImageOnSelect { get { return colorImageOnSelect; } }
        public string HiddenValue
        {
            get { return hiddenValue; }
        }
        public TextMeshProUGUI Text
        {
            get { return text; }
        }

        /// <summary>
        /// Sets the min and preferred width and height to the same values so the layout gives the
        /// item exactly that size. Each call adds another click listener.
        /// </summary>
        public void Initialize(string text, float width, float height, UDropdown.DropdownEvent selectionEvent, string hiddenValue)
        {
            this.text.text = text;
            this.layoutElement.minWidth = width;
            this.layoutElement.preferredWidth = width;
            this.layoutElement.minHeight = height;
            this.layoutElement.preferredHeight = height;
            this.hiddenValue = hiddenValue;
            onSelect = selectionEvent;
            button.onClick.AddListener(SelectItem);
        }

        /// <summary>
        /// Applies the selected colors only for the features switched on; Unselect restores the
        /// default colors.
        /// </summary>
        public void Select()
        {
            if (image != null && colorImageOnSelect)
            {
                image.color = imageColorOnSelect;
            }

            if (this.name != null && colorTextOnSelect)
            {
                text.color = textColorOnSelect;
            }
        }

        /// <summary>
        /// Passes this item to the shared event, which leads the owning dropdown to handle the
        /// selection.
        /// </summary>
        public void SelectItem()
        {
            onSelect.Invoke(this);
        }

        public void Unselect()
        {
            if (image != null && colorImageOnSelect)
            {
                image.color = imageColorDefault;
            }

            if (this.name != null && colorTextOnSelect)
            {
                text.color = textColorDefault;
            }
        }
	}
}
