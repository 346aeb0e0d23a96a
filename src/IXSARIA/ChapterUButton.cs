/*
 * Button that remembers a chapter and, after the base click handling, passes itself to any
 * subscriber of its own OnClick event; the ChapterIcon setter writes into the Image that Awake
 * fetches, so ChapterIcon must be set after Awake.
 */
namespace IXSARIA
{
    using Framework.UI;
    using GridBasedRunner;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [RequireComponent(typeof(Image))]
    public class ChapterUButton : UButton
    {
        [HideInInspector]
        public Chapter Chapter;

        [HideInInspector]
        public ChapterUButtonEventHandler OnClick;

        public Sprite ChapterIcon
        {
            set
            {
                this.Image.sprite = value;
            }
        }

        [HideInInspector]
        public Image Image;

        public ChapterUButton(Chapter Chapter)
        {
            this.Chapter = Chapter;
        }

        protected override void Awake()
        {
            base.Awake();

            this.Image = GetComponent<Image>();
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);

            // Without a subscriber, a click does only the base handling.
            if (OnClick != null)
            {
                OnClick(this);
            }
        }

        public delegate void ChapterUButtonEventHandler(ChapterUButton chapterButton);
    }
}
