/*
 * Implements a dropdown made of a toggle button, a scrolling panel of items and a text field that
 * shows the chosen entry. Each item is cloned from a template under the content object and given
 * the same private selection event, so a click on any item comes back to SelectionDone. That
 * method copies the item's text and hidden value, closes the panel, raises the inspector event and
 * moves the highlight. A static reference to the last opened dropdown lets PopList close it before
 * opening another. Awake must run before items are added, because it caches the content
 * RectTransform that sizing uses.
 */
namespace Framework
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Framework.UI;
    using Framework.Core;
    using UnityEngine.EventSystems;

    public class UDropdown : MonoBehaviour
    {
        [SerializeField]
        bool colorInputOnSelection;

        /// <summary>
        /// True when the latest pick was a different item from the one before it; Reset sets it
        /// back to false.
        /// </summary>
        bool hasChanged;

        [SerializeField]
        bool switchImageOnSelection;

        [SerializeField]
        int itemWidth;

        [SerializeField]
        int itemHeight;

        [SerializeField, Inspect("ColorInputOnSelection")]
        Color activeDropdownInputColor;

        [SerializeField, Inspect("ColorInputOnSelection")]
        Color inactiveDropdownInputColor;

        [SerializeField]
        GameObject scrollObject;

        [SerializeField]
        GameObject contentObject;

        [SerializeField, Inspect("SwitchImageOnSelection")]
        RawImage dropdownButtonImage;

        [SerializeField]
        TextMeshProUGUI input;

        [SerializeField]
        TextMeshProUGUI label;

        [SerializeField]
        TextMeshProUGUI error;

        /// <summary>
        /// Hidden value of the last picked item; it stays null if that item was added without one.
        /// </summary>
        string hiddenValue;

        [SerializeField, Inspect("SwitchImageOnSelection")]
        TextureReference activeDropdownImage;

        [SerializeField, Inspect("SwitchImageOnSelection")]
        TextureReference inactiveDropdownImage;

        [SerializeField]
        UButton button;

        [SerializeField]
        UDropdownItem itemBaseObject;

        int listSize;

        string lastValue;
        UDropdownItem lastSelection;

        /// <summary>
        /// Shared by every dropdown: the one PopList most recently opened, so CloseActiveDropdown
        /// can shut it from anywhere.
        /// </summary>
        static UDropdown lastDropdown;

        Color labelColor;
        Color inputColor;
        GameObject errorGameObject;

        [SerializeField]
        DropdownEvent callOnSelectionDone = new DropdownEvent();
        /// <summary>
        /// Not serialized; every item receives this event so its click reaches SelectionDone, while
        /// callOnSelectionDone is raised afterwards for listeners set in the inspector.
        /// </summary>
        DropdownEvent callOnSelection = new DropdownEvent();

        [SerializeField]
        List<GameObject> scrollBoundObjects = new List<GameObject>();

        RectTransform ContentRectTransform;

        List<UDropdownItem> entries = new List<UDropdownItem>();

        public bool ColorInputOnSelection()
        {
            return colorInputOnSelection;
        }

        public bool HasChanged
        {
            get { return hasChanged; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<UDropdownItem> { }

        public bool SwitchImageOnSelection()
        {
            return switchImageOnSelection;
        }

        public TextMeshProUGUI Input
        {
            get { return input; }
        }

        public TextMeshProUGUI Label
        {
            get { return label; }
        }

        public TextMeshProUGUI Error
        {
            get { return error; }
        }

        public string HiddenValue
        {
            get { return hiddenValue; }
        }

        /// <summary>
        /// Caches the starting input and label colors so ResetColor can restore them after error or
        /// selection tinting; input and contentObject must be assigned, while button, label and
        /// error are optional.
        /// </summary>
        void Awake()
        {
            callOnSelection.AddListener(SelectionDone);

            ContentRectTransform = contentObject.GetComponent<RectTransform>();
            lastValue = string.Empty;
            inputColor = input.color;

            if (button != null)
            {
                button.onClick.AddListener(PopList);
            }

            if (label != null)
            {
                labelColor = label.color;
            }

            if (error != null)
            {
                errorGameObject = error.gameObject;
            }
        }

        /// <summary>
        /// Clones the template, sizes it and parents it under the content object without keeping
        /// world position, then grows the content height for the new count.
        /// </summary>
        public void AddItemToList(string selection, string hiddenValue = null)
        {
            UDropdownItem selectionItem = Instantiate(itemBaseObject);
            selectionItem.Initialize(selection, itemWidth, itemHeight, callOnSelection, hiddenValue);
            selectionItem.transform.SetParent(contentObject.transform, false);
            selectionItem.gameObject.SetActive(true);
            entries.Add(selectionItem);
            listSize++;
            BuildList();
        }

        /// <summary>
        /// Sets only the content height to items times item height, keeping the width; for example,
        /// 4 items at itemHeight 30 give a height of 120.
        /// </summary>
        public void BuildList()
        {
            ContentRectTransform.sizeDelta = new Vector2(ContentRectTransform.sizeDelta.x, listSize * itemHeight);
        }

        public static void CloseActiveDropdown()
        {
            if (lastDropdown != null)
            {
                lastDropdown.Toggle(false);
            }
        }

        /// <summary>
        /// Returns the first entry whose visible text, or hidden value when the flag is set,
        /// matches using a case-insensitive comparison in the current culture. It returns null if
        /// nothing matches, and a null value matches the first entry whose hidden value is null.
        /// </summary>
        public UDropdownItem Find(string value, bool hiddenValue = false)
        {
            UDropdownItem item = null;

            for (int i = 0; i < entries.Count; i++)
            {
                if (string.Equals(value, hiddenValue ? entries[i].HiddenValue : entries[i].Text.text, StringComparison.CurrentCultureIgnoreCase))
                {
                    item = entries[i];
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// If the panel is open, a click closes the last opened dropdown; otherwise it closes
        /// whichever dropdown was open, opens this one and records it as the last opened.
        /// </summary>
        void PopList()
        {
            if (scrollObject.activeSelf)
            {
                CloseActiveDropdown();
            }
            else
            {
                CloseActiveDropdown();
                Toggle(true);
                lastDropdown = this;
            }
        }

        public void ResetColor()
        {
            if (input != null)
            {
                input.color = inputColor;
            }

            if (label != null)
            {
                label.color = labelColor;
            }
        }

        /// <summary>
        /// Clears the shown text, color tint, change flag and error message, but keeps the item
        /// list and the last selection.
        /// </summary>
        public void Reset()
        {
            ResetColor();
            input.text = string.Empty;
            hasChanged = false;
            if (error != null)
            {
                errorGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// hasChanged is computed before lastSelection is replaced, so choosing the same item again
        /// leaves it false. The inspector event still fires in that case, but the highlight only
        /// moves when the item changes.
        /// </summary>
        void SelectionDone(UDropdownItem selection)
        {
            hasChanged = lastSelection != selection;
            hiddenValue = selection.HiddenValue;
            Input.text = selection.Text.text;
            lastValue = selection.Text.text;
            Toggle(false);

            callOnSelectionDone.Invoke(selection);

            if (hasChanged)
            {
                selection.Select();
                if(lastSelection != null)
                {
                    lastSelection.Unselect();
                }
                lastSelection = selection;
            }
        }

        /// <summary>
        /// Turning the error on tints the input and label red; turning it off restores the cached
        /// colors. A non-null overrideError replaces the message text before the error object is
        /// shown or hidden.
        /// </summary>
        public void ShowError(bool toggle, string overrideError = null)
        {
            if (toggle == false)
            {
                ResetColor();
            }
            else
            {
                input.color = Color.red;
                if (label != null)
                {
                    label.color = Color.red;
                }
            }

            if (error != null)
            {
                if (overrideError != null)
                {
                    error.text = overrideError;
                }
                errorGameObject.SetActive(toggle);
            }
        }

        /// <summary>
        /// Opens or closes the panel and its bound objects, and swaps the button texture and input
        /// color when those options are on and their references are set.
        /// </summary>
        void Toggle(bool toggle)
        {
            if (switchImageOnSelection && activeDropdownImage != null && inactiveDropdownImage != null && dropdownButtonImage != null)
            {
                dropdownButtonImage.texture = (Texture)(toggle ? activeDropdownImage.Object : inactiveDropdownImage.Object);
            }

            if (colorInputOnSelection && input != null)
            {
                input.color = toggle ? activeDropdownInputColor : inactiveDropdownInputColor;
            }

            scrollObject.SetActive(toggle);
            for (int i = 0; i < scrollBoundObjects.Count; i++)
            {
                scrollBoundObjects[i].SetActive(toggle);
            }
        }
    }
}
