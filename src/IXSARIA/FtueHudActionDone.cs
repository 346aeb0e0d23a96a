/*
 * Fills a completion panel with a localized "done" title and the given description and icon, and
 * fires its Show trigger. It then starts a coroutine that fires the Hide trigger two seconds
 * later.
 */
using UnityEngine;
using System.Collections;
using Framework.Localization;
using TMPro;
using UnityEngine.UI;

namespace IXSARIA
{
    public class FtueHudActionDone : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text title;

        [SerializeField]
        private TMP_Text desc;

        [SerializeField]
        private RawImage icon;

        [SerializeField]
        private Animator animator;
      

        public void Show(string desc, Texture icon)
        {
            this.title.text = LocalizationManager.GetText("FTUE", "Done_Title");
            this.desc.text = desc;
            this.icon.texture = icon;
            animator.SetTrigger("Show");
            StartCoroutine(Hide());
        }

        public IEnumerator Hide()
        {
            // WaitForSeconds counts scaled time, so a time scale of zero delays the hide.
            yield return new WaitForSeconds(2);
            animator.SetTrigger("Hide");
        }
    }
}
