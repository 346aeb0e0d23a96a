/*
 * Builds the news screen. It requests news articles from the web service, keeps the raw response
 * in PlayerPrefs, and fills a panel with alternating item templates; tapping an item opens
 * NewsDetailScreen with that article. MainBackground's loading state is raised in Init and lowered
 * once the items are built or the network is found unreachable. Once the tutorial is done, a
 * free-tryout card is added to the panel before the news items. NewsItem downloads each thumbnail
 * and applies it on a later frame; NewsDetailScreen turns an item's link text into TextMeshPro
 * links and opens them when tapped.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using Framework;
using Framework.Web;
using Framework.UI;
using Framework.Serialization.JSon;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TryoutNewsItem : MonoBehaviour
{
    public TryoutNewsItem()
    {
    }

    void Start()
    {

    }

    void Update()
    {

    }
}

namespace IXSARIA
{
    public class NewsScreen : Framework.UI.View
    {
        /// <summary>
        /// PlayerPrefs key holding the last raw JSON response.
        /// </summary>
        private const string SAVED_NEWS = "SavedNews";
        public const string NEWS_FEED = "/api/getcontent?contentType=NewsArticle";
        private static NewsScreen instance;

        [SerializeField]
        private GameObject newsPanel;

        [SerializeField]
        private GameObject newsItemTryout;

        [SerializeField]
        private GameObject newsItemTemplate1;

        [SerializeField]
        private GameObject newsItemTemplate2;

        [SerializeField]
        private GameObject loadWrapper;

        List<GameObject> newsList = new List<GameObject>();

        /// <summary>
        /// Parsed form of the latest news response; CreateItems reads its items.
        /// </summary>
        private NewsData sampleNewsData;
        private bool isReady = false;

        public NewsScreen()
            : base()
        {
            instance = this;
        }


        public static NewsScreen Instance
        {
            get { return instance; }
        }

        public override void Init(Framework.UI.IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            // Raised here and lowered either at the end of CreateItems or in the offline branch of
            // Start.
            MainBackground.IsLoading = true;
            if (viewInfo == null)
            {
                return;
            }
        }

        public void Awake()
        {
            // Clear removes any handlers that other screens left on the shared event. OnLoaded is
            // then added as a one-shot handler that removes itself after showing loadWrapper.
            MainBackground.onLoaded.Clear();
            MainBackground.onLoaded += OnLoaded;
        }

        public void OnLoaded()
        {
            loadWrapper.SetActive(true);
            MainBackground.onLoaded -= OnLoaded;
        }

        public override void Start()
        {
            base.Start();

            GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;

            // The tryout card is offered only once the tutorial is finished. It is created before
            // the feed request, whose items arrive later.
            if (Framework.Manager<FtueManager>.Instance.CurrentStep == EFtueStep.DONE)
            {
                CreateTryoutItem();
            }

            // When offline, no request is made: the loading state is dropped and a network alert
            // is shown, leaving the panel with at most the tryout card.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                GetNewsFeed();
            }
            else
            {
                MainBackground.IsLoading = false;
                GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
            }
            // The main screen and background are opened if missing, so this screen can be shown
            // without them already being up.
            if (UIManager.GetInstance<MainScreen>() == null)
            {
                UIManager.ShowView<MainScreen>(ViewLayers.Prompt);
            }
            if (UIManager.GetInstance<MainBackground>() == null)
            {
                UIManager.ShowView<MainBackground>(ViewLayers.Back);
            }
        }

        void OnAndroidBackButtonPressed()
        {
            // Back offers to quit only when AndroidBackButtonListeners is at most 1; on
            // confirmation the application exits.
            if (GameManager.Instance.AndroidBackButtonListeners <= 1)
            {
                GenericAlertScreen.onSelection += (object sender, bool hasConfirmed) =>
                {
                    if (hasConfirmed)
                    {
                        Application.Quit();
                    }
                };
                GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.EXTERNAL_LINK);
            }
        }

        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
            instance = null;
            base.OnDestroy();
        }

        void CreateTryoutItem()
        {
            // Nothing is shown unless the user has a free tryout with an unlockable attached. The
            // card gets its data through a TryoutViewInfo.
            if (Manager<UserManager>.Instance.FreeTryoutUnlockable != null && Manager<UserManager>.Instance.FreeTryoutUnlockable.Unlockable != null)
            {
                GameObject item = GameObject.Instantiate<GameObject>(newsItemTryout);
                item.transform.SetParent(newsPanel.transform);
                item.transform.ResetLocalPosition();
                item.transform.ResetLocalScale();

                TryoutViewInfo info = new TryoutViewInfo();
                info.tryout = Manager<UserManager>.Instance.FreeTryoutUnlockable;
                item.GetComponent<DailyTryoutPanel>().SetData(info);
            }
        }

        void GetNewsFeed()
        {
            Framework.Web.WebService.Call(NEWS_FEED, OnNewsReceived);
        }

        private void GetSavedData()
        {
            string savedNews = PlayerPrefs.GetString(SAVED_NEWS);

            sampleNewsData = JSonManager.ToObject<NewsData>(savedNews);
        }

        void OnNewsReceived(WebCall webcall)
        {
            string news = webcall.WWW.text;

            // The response is parsed and also kept verbatim in PlayerPrefs under SAVED_NEWS,
            // replacing the previous copy.
            sampleNewsData = JSonManager.ToObject<NewsData>(news);
            PlayerPrefs.SetString(SAVED_NEWS, news);

            CreateItems();
        }

        private void CreateItems()
        {
            // In Unity a destroyed object compares equal to null, so a response that arrives after
            // the panel is gone builds nothing.
            if (newsPanel == null)
            {
                return;
            }
            for (int i = 0; i < sampleNewsData.items.Count; i++)
            {
                GameObject item;
                // Templates alternate by position: items 0, 2, 4 use newsItemTemplate1, and items
                // 1, 3, 5 use newsItemTemplate2.
                if (i % 2 == 0)
                {
                    item = newsItemTemplate1;
                }
                else
                {
                    item = newsItemTemplate2;
                }

                GameObject newsItemGO = GameObject.Instantiate<GameObject>(item);
                newsItemGO.transform.SetParent(newsPanel.transform);
                newsItemGO.transform.ResetLocalPosition();
                newsItemGO.transform.ResetLocalScale();
                // itemData is declared inside the loop, so each button's lambda opens its own
                // item.
                NewsItemData itemData = sampleNewsData.items[i];

                NewsItem newsItem = newsItemGO.GetComponent<NewsItem>();
                newsItem.Init(itemData);

                var itemButton = newsItemGO.GetComponent<UButton>();
                itemButton.onClick.AddListener(() =>
                {
                    OpenNewsDetails(itemData);
                });
            }

            // Loading ends only after every item has been created.
            MainBackground.IsLoading = false;
        }

        void OpenNewsDetails(NewsItemData newsItemDetails)
        {
            NewsDetailsViewInfo info = new NewsDetailsViewInfo(newsItemDetails);
            UIManager.ShowView<NewsDetailScreen>(ViewLayers.Prompt, info);
        }

        public override System.Collections.IEnumerator Outro()
        {
            // Without an animator the outro ends immediately.
            if (animator == null)
            {
                yield break;
            }

            // OutroToSkyBG is set when MainScreen is in the BIOS or MISSIONS state, and
            // OutroToWhiteBG for any other state. Either one is set before the Outro trigger.
            if (MainScreen.Instance.State == MainMenuState.BIOS || MainScreen.Instance.State == MainMenuState.MISSIONS)
            {
                animator.SetTrigger("OutroToSkyBG");
            }
            else
            {
                animator.SetTrigger("OutroToWhiteBG");
            }

            animator.SetTrigger("Outro");

            // The wait's yields are passed through, so this coroutine finishes only once the
            // animator reaches the Done state on layer 0.
            foreach (object o in new Framework.Core.WaitForAnimatorState(animator, "Done", 0))
            {
                yield return o;
            }
        }

    }

    /// <summary>
    /// Carries the tapped article from NewsScreen to NewsDetailScreen.Init.
    /// </summary>
    public class NewsDetailsViewInfo : Framework.UI.IViewInfo
    {
        public NewsItemData item;

        public NewsDetailsViewInfo(NewsItemData item)
        {
            this.item = item;
        }
    }

    public class NewsItem : MonoBehaviour
    {
        const string SERVER = "http://stage.newsfeed.example";

        /// <summary>The host of the thumbnails, set in the item's prefab (the local server in runs).</summary>
        [SerializeField]
        private string server = SERVER;

        private NewsItemData newsItem;

        [SerializeField]
        private TextMeshProUGUI title = null;

        [SerializeField]
        private TextMeshProUGUI description = null;

        private Texture2D thumbnailTexture;

        [SerializeField]
        private RawImage thumbnail = null;

        /// <summary>
        /// Filled by the download callback and consumed by Update, which clears it again. A
        /// non-null value means a downloaded image is waiting to be applied.
        /// </summary>
        byte[] thumbData = null;

        /// <summary>
        /// True while a download for this item is in progress. LoadThumbnail waits on it, and
        /// DownloadDataCompleted clears it whether or not the download succeeded.
        /// </summary>
        bool imageLoading = false;

        public NewsItem()
        { }

        public void Init(NewsItemData newsItem)
        {
            this.newsItem = newsItem;

            title.text = newsItem.title;
            description.text = newsItem.description;

            // The thumbnail field is appended to server, so it is a path on that host.
            StartCoroutine(LoadThumbnail(server + newsItem.thumbnail));
        }

        private void Start()
        {
            // A 2×2 placeholder; LoadImage later replaces its size and contents with the decoded
            // image.
            thumbnailTexture = new Texture2D(2, 2);
        }

        private void Update()
        {
            // Texture work happens here rather than in the download callback, which only stores
            // the bytes.
            if (thumbData != null)
            {
                StopCoroutine("LoadThumbnail");
                thumbnailTexture.LoadImage(thumbData);
                thumbnail.texture = thumbnailTexture;
                thumbData = null;
            }
        }

        System.Collections.IEnumerator LoadThumbnail(string url)
        {
            // Polls every 0.1 s, so a second Init on the same item waits for the previous download
            // to finish.
            while (imageLoading)
            {
                yield return new WaitForSeconds(0.1f);
            }

            imageLoading = true;

            using (var client = new WebClient())
            {
                client.DownloadDataCompleted += DownloadDataCompleted;
                var uri = new System.Uri(url);
                client.DownloadDataAsync(uri);
            }
        }


        private void DownloadDataCompleted(object sender, System.Net.DownloadDataCompletedEventArgs e)
        {
            // Only an error-free result is kept. Reading Result can still throw, for instance
            // after a cancellation, and that leaves thumbData null so the thumbnail stays as it
            // was.
            if (e.Error == null)
            {
                try
                {
                    thumbData = e.Result;
                }
                catch (System.Exception)
                {
                }
            }
            imageLoading = false;
        }


    }

    /// <summary>
    /// Shows one article in full. When the article's text contains the item's link text, those
    /// words become tappable links.
    /// </summary>
    public class NewsDetailScreen : Framework.UI.View, UnityEngine.EventSystems.IPointerClickHandler
    {
        private static NewsDetailScreen instance;

        [SerializeField]
        private RawImage header;
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI body;

        public NewsDetailScreen()
            : base()
        {
            instance = this;
        }

        public static NewsDetailScreen Instance
        {
            get { return instance; }
        }

        public override void Start()
        {
            base.Start();

            // The Android back button closes the view; OnDestroy removes the handler.
            GameManager.Instance.AndroidBackButtonPressed += Close;
        }

        public override void Init(Framework.UI.IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            NewsDetailsViewInfo info = viewInfo as NewsDetailsViewInfo;
            // An item without link text shows its title and body as they are.
            if (string.IsNullOrEmpty(info.item.linkText))
            {
                title.text = info.item.title;
                body.text = info.item.body;
                return;
            }
            // Every occurrence of linkText, in the title and the body alike, is wrapped in a
            // TextMeshPro link tag whose ID is linkUrl. With linkText "here", the body "Tap here"
            // becomes "Tap " followed by a link tag around "here".
            title.text = info.item.title.Replace(info.item.linkText, "<link=\"" + info.item.linkUrl + "\">" + info.item.linkText + "</link>");
            body.text = info.item.body.Replace(info.item.linkText, "<link=\"" + info.item.linkUrl + "\">" + info.item.linkText + "</link>");
        }

        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= Close;
            instance = null;
            base.OnDestroy();
        }

        void Close()
        {
            UIManager.CloseView(this);
        }

        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Both texts are hit-tested against the tap. A link found in either is opened through
            // ExternalUtil using its link ID, which Init set to the item's linkUrl.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(title, eventData.position, eventData.pressEventCamera);
            if (linkIndex != -1)
            { // was a link clicked?
                TMP_LinkInfo linkInfo = title.textInfo.linkInfo[linkIndex];
                ExternalUtil.Instance.OpenUrl(linkInfo.linkID.ArrayToString());

                // open the link id as a url, which is the metadata we added in the text field
                Debug.Log("linkInfo : " + linkInfo.linkID.ArrayToString());
            }

            linkIndex = TMP_TextUtilities.FindIntersectingLink(body, eventData.position, eventData.pressEventCamera);
            if (linkIndex != -1)
            { // was a link clicked?
                TMP_LinkInfo linkInfo = body.textInfo.linkInfo[linkIndex];
                ExternalUtil.Instance.OpenUrl(linkInfo.linkID.ArrayToString());

                // open the link id as a url, which is the metadata we added in the text field
                Debug.Log("linkInfo : " + linkInfo.linkID.ArrayToString());
            }

        }
    }
}
