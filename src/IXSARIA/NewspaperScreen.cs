/*
 * Shows a newspaper page with a title and a sound, all passed in through NewspaperViewInfo. The
 * view closes on the back button or, outside chapter selection, on the close button. If
 * ChapterSelectionScreen is open, the view simply closes; otherwise it opens the mission result
 * screen as it closes.
 */
using Framework;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Framework.Audio;

namespace IXSARIA
{
    public class NewspaperScreen : View
    {
        [SerializeField]
        private RawImage newspaperImage;

        [SerializeField]
        private TextMeshProUGUI title;

        [SerializeField]
        private UButton closeButton;

        [SerializeField]
        private GameObject blocker;

        public NewspaperScreen() : base() { }

        public override void Start()
        {
            base.Start();
            GameManager.Instance.AndroidBackButtonPressed += Close;
        }

        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= Close;
            base.OnDestroy();
        }

        void Close()
        {
            if (UIManager.GetInstance<ChapterSelectionScreen>() != null)
            {
                UIManager.CloseView(this);
            }
            else
            {
                GameManager.Instance.ShowMissionResultScreen();
                UIManager.CloseView(this);
            }
        }

        public override void Init(IViewInfo vInfo)
        {
            base.Init(vInfo);

            NewspaperViewInfo info = vInfo as NewspaperViewInfo;

            // The sound plays once rather than looping.
            AudioManager.Play(info.audio, false);
            newspaperImage.texture = info.newspaperData.NewspaperImage;
            title.text = info.newspaperData.Title.ToString();

            // Over chapter selection the blocker is raised and the close button gets no handler
            // from here; elsewhere the blocker is hidden and the button runs Close.
            if (UIManager.GetInstance<ChapterSelectionScreen>() != null)
            {
                blocker.SetActive(true);
            }
            else
            {
                blocker.SetActive(false);
                closeButton.onClick.AddListener(
                   () =>
                   {
                       Close();
                   });
            }
        }

    }

    public class NewspaperViewInfo : IViewInfo
    {
        public NewspaperData newspaperData;
        public AudioTag audio;

        public NewspaperViewInfo(NewspaperData data, AudioTag audio)
        {
            newspaperData = data;
            this.audio = audio;
        }
    }
}
