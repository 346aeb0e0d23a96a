using Framework.UI;
using IXSARIA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Screens
{
	/// <summary>
	/// The news and comics screens on the feeds that the game's settings point at: the booted game's content server
	/// (127.0.0.1:8080) serves stubs/Servers/content.
	/// </summary>
	[Collection(BootedGame.Name)]
	public class ContentTests : System.IDisposable
	{
		private readonly BootedGame game;

		public ContentTests(BootedGame game)
		{
			this.game = game;
			Reset(game);
		}

		public void Dispose()
		{
			Reset(game);
		}

		/// <summary>Opens a menu section from the main screen's bar, as the player does.</summary>
		private void OpenFromMenu(string button)
		{
			Show<ChapterSelectionScreen>(game, ViewLayers.Main);
			WaitFor<MainScreen>(game);
			Tap(button);
		}

		[Fact]
		public void News_ListsTheFeedWithTheTryoutCard_AndAnItemOpensItsDetailWithTheLink()
		{
			// The tutorial's end started a daily tryout: the list leads with its card.
			OpenFromMenu("MenuNews");
			NewsScreen news = WaitFor<NewsScreen>(game);
			Transform panel = news.transform.Find("NewsPanel");
			Assert.True(WebWait.FramesUntil(() => panel.childCount == 2));

			Assert.NotNull(panel.GetChild(0).GetComponent<DailyTryoutPanel>());
			Transform item = panel.GetChild(1);
			Assert.Equal("Joker spotted downtown", item.Find("NewsTitle").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal(MainMenuState.NEWS, MainScreen.Instance.State);
			// The thumbnail comes from the host that the item's prefab names.
			Assert.True(WebWait.FramesUntil(() => item.Find("NewsThumbnail").GetComponent<RawImage>().texture != null), "no thumbnail");

			Tap(item);
			NewsDetailScreen detail = WaitFor<NewsDetailScreen>(game);
			Assert.Equal("Citizens report laughing gas near the docks. Read the <link=\"http://127.0.0.1:8080/news/joker\">full story</link>.", detail.transform.Find("DetailBody").GetComponent<TextMeshProUGUI>().text);
			using (LogCapture log = new LogCapture())
			{
				Tap(detail.transform.Find("DetailTitle"));
				Assert.DoesNotContain("OpenURL", log.Text);
				Tap(detail.transform.Find("DetailBody"));
				Assert.Contains("OpenURL: http://127.0.0.1:8080/news/joker", log.Text);
			}
		}

		[Fact]
		public void Comics_TheFeedsComicIsFeatured_AndOpensTheReaderOnItsUrl()
		{
			OpenFromMenu("MenuComics");
			ComicsScreen comics = WaitFor<ComicsScreen>(game);
			Transform featured = comics.transform.Find("FeaturedComic");
			Assert.True(WebWait.FramesUntil(() => featured.GetComponentInChildren<TextMeshProUGUI>().text == "Issue 1"), "the feed's comic was not featured");
			Assert.False(comics.transform.Find("TopComics/TopComic1").gameObject.activeSelf);
			Assert.Equal(0, comics.transform.Find("ComicsPanel").childCount);

			Tap(featured);
			WaitFor<ComicReader>(game);
			WebViewObject web = Object.FindObjectOfType<WebViewObject>();
			Assert.Equal("http://127.0.0.1:8080/comics/1", web.Url);
			Assert.True(web.Visible);

			// Back closes the reader, and its web view goes with it.
			EngineLoop.PressKey(KeyCode.Escape);
			Assert.True(game.FramesUntil(() => UIManager.GetInstance<ComicReader>() == null));
			Assert.True(web == null, "the web view outlived the reader");
		}

		/// <summary>A news item without link text: its detail shows its title and body as they are.</summary>
		[Fact]
		public void NewsDetail_OfAnItemWithoutALink_ShowsItsText()
		{
			NewsItemData item = new NewsItemData { title = "City quiet", body = "No villain seen today." };
			NewsDetailScreen detail = Show<NewsDetailScreen>(game, ViewLayers.Prompt, new NewsDetailsViewInfo(item));
			Assert.Equal("City quiet", detail.transform.Find("DetailTitle").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal("No villain seen today.", detail.transform.Find("DetailBody").GetComponent<TextMeshProUGUI>().text);
		}

		/// <summary>The device reports no network (as the engine's Application.internetReachability does on a device offline).</summary>
		[Fact]
		public void News_WithoutANetwork_SaysSo_AndAsksForNoFeed()
		{
			EngineLoop.InternetReachability = NetworkReachability.NotReachable;
			try
			{
				OpenFromMenu("MenuNews");
				GenericAlertScreen alert = WaitFor<GenericAlertScreen>(game);
				Assert.Equal("No connection", alert.transform.Find("AlertTitle").GetComponent<TextMeshProUGUI>().text);
				Assert.False(alert.transform.Find("AlertCancel").gameObject.activeSelf);
				Transform panel = UIManager.GetInstance<NewsScreen>().transform.Find("NewsPanel");
				Assert.False(WebWait.FramesUntil(() => panel.GetComponentInChildren<NewsItem>() != null), "a feed was fetched");
			}
			finally
			{
				EngineLoop.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}
	}
}
