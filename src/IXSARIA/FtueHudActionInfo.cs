/*
 * Fills an instruction panel with a title, description and icon, and switches on the hand
 * animation for the given action type. Hide deactivates both the panel and that same animation.
 */
using Framework;
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

namespace IXSARIA
{
    public class FtueHudActionInfo : MonoBehaviour
    {
        [SerializeField]
        [Collection(typeof(EFtueActionType))]
        private List<GameObject> handAnimList;

        [SerializeField]
        private TMP_Text title;

        [SerializeField]
        private TMP_Text desc;

        [SerializeField]
        private RawImage icon;

        private int handAnimIndex;

        public void Show(EFtueActionType actionType, string title, string desc, Texture icon)
        {
            this.title.text = title;
            this.desc.text = desc;
            this.icon.texture = icon;

            // The enum value is used directly as a list index, so handAnimList needs one entry per
            // EFtueActionType in declaration order. The index is stored so that Hide turns off the
            // animation Show turned on.
            this.handAnimIndex = (int)actionType;
            this.gameObject.SetActive(true);
            this.handAnimList[this.handAnimIndex].SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
            this.handAnimList[this.handAnimIndex].SetActive(false);
        }
    }
}
