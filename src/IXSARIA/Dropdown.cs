/*
 * Fills a list with one button per name of an enum type. Each button is a copy of a template
 * placed in a container, both its labels get the name, and the first one starts selected. Clicking
 * another button swaps which of its on and off children is shown and raises FilterChanged with
 * that member's integer value. Clicking the selected one does nothing. The background height
 * follows the container on the first Update after each rebuild.
 */
using System;
using System.Collections.Generic;
using Framework;
using Framework.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace IXSARIA
{
    public class Dropdown : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField]
        private GameObject templateButton;
        [SerializeField]
        private GameObject container;
        [SerializeField]
        private RectTransform background;
        #endregion

        private FilterButton currentButton;

        private List<FilterButton> buttons = new List<FilterButton>();
        /// <summary>
        /// False until Update has resized the background; ClearList sets it back so that a rebuilt
        /// list is measured again a frame later.
        /// </summary>
        private bool bgSet = false;

        public IntEventHandler FilterChanged;

        public void ClearList()
        {
            foreach (var button in buttons)
            {
                Destroy(button.gameObject);
            }

            // Destroy takes effect at the end of the frame, so the old buttons may still be in the
            // hierarchy while Init adds the new ones.
            buttons = new List<FilterButton>();
            bgSet = false;
        }

        public void Init(Type enumType)
        {
            ClearList();

            Array values = Enum.GetNames(enumType);
            bool isFirstItem = true;
            foreach (string name in values)
            {
                GameObject go = Instantiate(templateButton);
                go.transform.SetParent(container.transform);
                go.transform.ResetLocalPosition();
                go.transform.ResetLocalScale();

                FilterButton fb = go.GetComponent<FilterButton>();
                // Parsing the name back gives the member, cast to its integer value; e.g. a member
                // declared as Rare = 2 passes 2 to ChangeFilter.
                int enumValue = (int)Enum.Parse(enumType, name);

                UButton button = go.GetComponent<UButton>();
                // The lambda captures this iteration's own enumValue and fb, because both are
                // declared inside the loop body.
                button.onClick.AddListener(() =>
                {
                    ChangeFilter(enumValue, fb);
                });

                TextMeshProUGUI onLabel = fb.positionOn.GetComponentInChildren<TextMeshProUGUI>();
                TextMeshProUGUI offLabel = fb.positionOff.GetComponentInChildren<TextMeshProUGUI>();

                onLabel.text = name;
                offLabel.text = name;

                if (isFirstItem)
                {
                    currentButton = fb;
                    isFirstItem = false;
                    fb.positionOn.SetActive(true);
                    fb.positionOff.SetActive(false);
                }
                else
                {
                    fb.positionOn.SetActive(false);
                    fb.positionOff.SetActive(true);
                }

                buttons.Add(fb);
            }
        }

        private void Update()
        {
            if (!bgSet)
            {
                // Keeps the background width and sets its height to the container's height plus
                // 70.
                background.sizeDelta = new Vector2(background.sizeDelta.x, (container.GetComponent<RectTransform>().sizeDelta.y + 70f));
                bgSet = true;
            }
        }

        private void ChangeFilter(int enumValue, FilterButton selectedButton)
        {
            // Only a different button changes state, so FilterChanged fires only when the
            // selection really changes.
            if (currentButton != selectedButton)
            {
                currentButton.positionOn.SetActive(false);
                currentButton.positionOff.SetActive(true);

                currentButton = selectedButton;

                currentButton.positionOn.SetActive(true);
                currentButton.positionOff.SetActive(false);

                if (FilterChanged != null)
                {
                    FilterChanged(this, enumValue);
                }
            }
        }

        public void CloseDropdown()
        {
            gameObject.SetActive(false);
        }
    }
}
