/*
 * Fetches a comics feed from a web service and lays it out as one featured entry, a fixed set of
 * top slots and a list of cloned template buttons. Start requests the feed when the network is
 * reachable; otherwise it hides the slots and shows a network alert. OnComicsDataReceived parses
 * and sorts the items, then CreateOnlineBookList hands each one to the matching builder. Each
 * builder makes its button open the comic reader and, when a "5x4" thumbnail exists, starts a
 * download. The thumbnails dictionary, keyed by file name, matches each download back to its
 * RawImage. MainBackground.IsLoading is raised in Init and cleared once the list is built, found
 * empty, or the network is down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;
using Framework.UI;
using Framework.Web;
using Framework.Localization;
using UnityEngine.UI;
using System;
using Framework.Serialization.JSon;
using UnityEngine.Events;
using TMPro;
using Framework.Serialization;
using Framework.Core;
using GridBasedRunner;

namespace IXSARIA {
  public class ComicsScreen : View {

    public const string COMICS_FEED = "/api/getcontent?contentType=IXSARIAComicBook&product=QuameLiaApp";

    [SerializeField]
    private GameObject featuredComic;

    [SerializeField]
    private List<GameObject> topComics;

    [SerializeField]
    private GameObject comicsPanel;
    
    [SerializeField]
    private GameObject comicTemplate;

    /// <summary>
    /// Assigned in the constructor rather than in Awake, so Instance returns the most recently
    /// constructed screen.
    /// </summary>
    private static ComicsScreen instance;

    private List<GameObject> comicButtonInstances = new List<GameObject>();
    private List<ComicItemData> comicItemDataList;
    /// <summary>
    /// Maps the last path segment of a thumbnail URL to the image that receives it;
    /// OnThumbnailReceived removes the entry once the image is applied.
    /// </summary>
    private Dictionary<string, RawImage> thumbnails;

    [SerializeField]
    private GameObject loadWrapper;

    private bool isReady;

    public ComicsScreen() {

      instance = this;

    }

    public static ComicsScreen Instance {
      get {
        return instance;
      }
    }

    public void Awake() {

      // Clear runs first, dropping any earlier subscribers before OnLoaded is added.
      MainBackground.onLoaded.Clear();
      MainBackground.onLoaded += OnLoaded;

    }

    public void OnLoaded() {

      loadWrapper.SetActive(true);

      // OnLoaded unsubscribes itself, so it runs once per subscription.
      MainBackground.onLoaded -= OnLoaded;

    }

    public override void Init(IViewInfo viewInfo) {

      base.Init(viewInfo);
      
      MainBackground.IsLoading = true;

      // Created here, before Start can trigger any thumbnail download that writes into it.
      thumbnails = new Dictionary<string, RawImage>();

      if (viewInfo == null) {
        return;
      }

    }

    public override void Start() {
      base.Start();

      // Unsubscribed in OnDestroy.
      GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;

      // All top slots start hidden; CreateTopOnlineBook reactivates only the slots that receive an
      // item.
      for (int i = 0; i < topComics.Count; i++) {
        topComics[i].SetActive(false);
      }

      if (Application.internetReachability != NetworkReachability.NotReachable) {
        WebService.Call(COMICS_FEED, OnComicsDataReceived);
      }
      else {
        featuredComic.SetActive(false);
        for (int i = 0; i < topComics.Count; i++) {
          topComics[i].SetActive(false);
        }
        MainBackground.IsLoading = false;

        GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
      }

      // Makes sure the main screen and background views exist, opening them on their layers if
      // they are missing.
      if (UIManager.GetInstance<MainScreen>() == null) {
        UIManager.ShowView<MainScreen>(ViewLayers.Prompt);
      }

      if (UIManager.GetInstance<MainBackground>() == null) {
        UIManager.ShowView<MainBackground>(ViewLayers.Back);
      }

    }

    private void OnAndroidBackButtonPressed() {
      // Acts only when at most one back-button listener is registered; it then asks for
      // confirmation and quits the application if the user confirms.
      if (GameManager.Instance.AndroidBackButtonListeners <= 1) {
        GenericAlertScreen.onSelection += (sender, hasConfirmed) => {
          if (hasConfirmed) {
            Application.Quit();
          }
        };
        GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.EXTERNAL_LINK);
      }
    }

    public override void OnDestroy() {
      GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
      base.OnDestroy();
    }

    private void CreateOfflineBookList() {
      MainBackground.IsLoading = false;
    }

    private void OnComicsDataReceived(WebCall webcall) {

      // Rebuilt on every response, so each call starts from an empty list.
      comicItemDataList = new List<ComicItemData>();

      Debug.Log(webcall.WWW.text);
      string str = webcall.WWW.text;
      ComicData cd = JSonManager.ToObject<ComicData>(str);

      for (int i = 0; i < cd.items.Count; i++) {
        comicItemDataList.Add(cd.items[i]);
      }

      // An empty feed builds nothing and only clears the loading flag.
      if (comicItemDataList.Count < 1) {
        CreateOfflineBookList();
      }
      else {
        // ordenamos por prioridad
        comicItemDataList.Sort(SortBook);

        CreateOnlineBookList();
      }

    }

    /// <summary>
    /// Comparison for List.Sort. Higher priority comes first, and equal priorities put the later
    /// startDate first. For example, priorities 3 and 1 return -1, so the priority-3 book sorts
    /// ahead.
    /// </summary>
    private int SortBook(ComicItemData book1, ComicItemData book2) {

      // Reference equality only; two distinct items with equal fields still go through the
      // priority and date checks.
      if (book1 == book2) {
        return 0;
      }

      if (book1.priority != book2.priority) {
        return book1.priority > book2.priority ? -1 : 1;
      }
      else {
        // si tienen la misma prioridad ordenamos por fecha
        System.DateTime bd1 = DateTime.Parse(book1.startDate);
        System.DateTime bd2 = DateTime.Parse(book2.startDate);
        // For example, a book that started 2 days ago sorts ahead of one that started 5 days ago.
        return bd1 < bd2 ? 1 : -1;
      }

    }

    /// <summary>
    /// Item 0 becomes the featured book, the next topComics.Count items fill the top slots in
    /// order, and the rest are cloned into comicsPanel. For example, with 3 slots and 6 items, item
    /// 0 is featured, items 1 to 3 fill slots 0 to 2, and items 4 and 5 become clones. With 2 items
    /// only slot 0 is filled and no clones are made.
    /// </summary>
    private void CreateOnlineBookList() {

      int baseIndex = 0;
      CreateFeaturedOnlineBook(comicItemDataList[0]);

      baseIndex++;
      for (int i = 0; i < topComics.Count; i++) {
        // Slots without a matching item stay hidden from Start.
        if (i < comicItemDataList.Count - baseIndex) {
          CreateTopOnlineBook(i, comicItemDataList[i + baseIndex]);
        }
      }
      baseIndex += topComics.Count;

      for (int i = baseIndex; i < comicItemDataList.Count; i++) {
        CreateOnlineBook(comicItemDataList[i]);
      }

      MainBackground.IsLoading = false;

    }

    private void CreateFeaturedOnlineBook(ComicItemData book) {

      // With no featured object, item 0 is not shown anywhere.
      if (featuredComic == null) {
        return;
      }

      var title = featuredComic.GetComponentInChildren<TextMeshProUGUI>();
      title.text = book.title;

      UButton comicButton = featuredComic.GetComponent<UButton>();
      comicButton.onClick.AddListener(() => {
        OnReadComicBook(book);
      });

      comicButtonInstances.Add(featuredComic);

      // Only the "5x4" thumbnail key is used; a book without it keeps the button's existing image.
      if (book.thumbnails != null && book.thumbnails.ContainsKey("5x4")) {
        RawImage buttonImage = featuredComic.GetComponentInChildren<RawImage>(true);
        DownloadThumbnail(book.thumbnails["5x4"], buttonImage);
      }

    }

    private void CreateTopOnlineBook(int buttonId, ComicItemData book) {

      topComics[buttonId].SetActive(true);

      var title = topComics[buttonId].GetComponentInChildren<TextMeshProUGUI>();
      title.text = book.title;

      UButton comicButton = topComics[buttonId].GetComponent<UButton>();
      comicButton.onClick.AddListener(() => {
        OnReadComicBook(book);
      });

      comicButtonInstances.Add(topComics[buttonId]);

      if (book.thumbnails != null && book.thumbnails.ContainsKey("5x4")) {
        RawImage buttonImage = topComics[buttonId].GetComponentInChildren<RawImage>(true);
        DownloadThumbnail(book.thumbnails["5x4"], buttonImage);
      }

    }

    private void CreateOnlineBook(ComicItemData book) {

      // Each remaining book gets its own template clone, parented under comicsPanel with its local
      // position and scale reset.
      GameObject g = Instantiate(comicTemplate) as GameObject;
      g.transform.SetParent(comicsPanel.transform);
      g.transform.ResetLocalPosition();
      g.transform.ResetLocalScale();

      var title = g.GetComponentInChildren<TextMeshProUGUI>();
      title.text = book.title;
      UButton comicButton = g.GetComponent<UButton>();
      comicButton.onClick.AddListener(() => {
        OnReadComicBook(book);
      });
      comicButtonInstances.Add(g);

      if (book.thumbnails != null && book.thumbnails.ContainsKey("5x4")) {
        RawImage buttonImage = g.GetComponentInChildren<RawImage>(true);
        DownloadThumbnail(book.thumbnails["5x4"], buttonImage);
      }

    }

    /// <summary>
    /// Sends the analytics event before opening the reader on the Prompt layer with the book's
    /// comic URL.
    /// </summary>
    private void OnReadComicBook(ComicItemData book) {

      SendSwrveEventReadBook(book.id.ToString(), book.title);
      
      ComicReaderInfo info = new ComicReaderInfo(book.comicURL);
      UIManager.ShowView<ComicReader>(ViewLayers.Prompt, info);
    }

    /// <summary>
    /// Sends the book id and title as the payload of the Swrve "article.start" event.
    /// </summary>
    private void SendSwrveEventReadBook(string id, string title) {
      Dictionary<string, string> payload = new Dictionary<string, string>();
      payload["article_id"] = id;
      payload["article_name"] = title;

      Swrve.Instance.SendEvent("article.start", payload);
    }
    
    public void ChangeFilter(int filterValue) {
    }
    
    /// <summary>
    /// Without an animator the outro ends at once. Otherwise it picks the background transition
    /// trigger from the main screen's state, fires "Outro", and yields frames until the animator
    /// reaches "Done".
    /// </summary>
    public override IEnumerator Outro() {
      if (animator == null) {
        yield break;
      }
      if(MainScreen.Instance.State == MainMenuState.BIOS
        || MainScreen.Instance.State == MainMenuState.MISSIONS) {
        animator.SetTrigger("OutroToSkyBG");
      } else {
        animator.SetTrigger("OutroToWhiteBG");
      }
      animator.SetTrigger("Outro");
      foreach(var frame in new WaitForAnimatorState(animator, "Done")) {
        yield return frame;
      }
    }


    /// <summary>
    /// Spaces become %20, and the key is the text after the last '/'. For example, ".../covers/My
    /// Comic.png" gives the key "My%20Comic.png". A later URL with the same file name replaces the
    /// earlier entry.
    /// </summary>
    private void DownloadThumbnail(string url, RawImage imageContainer) {
      url = url.Replace(" ", "%20");
      var cleanedURL = url.Substring(url.LastIndexOf("/") + 1).ToString();
      thumbnails[cleanedURL] = imageContainer;
      WebService.Call(url, OnThumbnailReceived);
    }

    private void OnThumbnailReceived(WebCall webcall) {
      // LoadImageIntoTexture replaces the texture's contents and size with the downloaded image,
      // so the initial 6x4 size does not persist.
      Texture2D texture = new Texture2D(6, 4);
      webcall.WWW.LoadImageIntoTexture(texture);

      // The key is derived from the response URL the same way as in DownloadThumbnail, so both
      // sides must produce the same string.
      var cleanedURL = webcall.WWW.url.Substring(webcall.WWW.url.LastIndexOf("/") + 1).ToString();

      thumbnails[cleanedURL].gameObject.SetActive(true);
      thumbnails[cleanedURL].texture = texture;
      thumbnails.Remove(cleanedURL);
    }

  }
}
