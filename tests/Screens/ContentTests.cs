using System.Linq;
using System.Reflection;
using Framework.UI;
using Framework.Web;
using IXSARIA;
using Servers;
using TMPro;
using UnityEngine;
using Xunit;
using static Game.Tests.Screens.ScreenDriver;

namespace Game.Tests.Screens
{
	[Collection(BootedGame.Name)]
	public class ContentTests : System.IDisposable
	{
		private readonly BootedGame game;
		private readonly ContentServer server = new ContentServer();
		private readonly string oldServer;

		public ContentTests(BootedGame game)
		{
			this.game = game;
			Reset(game);
			FieldInfo field = typeof(WebService).GetField("server", BindingFlags.Instance | BindingFlags.NonPublic);
			oldServer = (string)field.GetValue(WebService.Instance);
			field.SetValue(WebService.Instance, server.Url);
			// The news items' thumbnail host is a setting of their prefabs.
			foreach (string item in new[] { "NewsItem1", "NewsItem2" })
				typeof(NewsItem).GetField("server", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Resources.Load<GameObject>("UI/NewsScreen/" + item).GetComponent<NewsItem>(), server.Url);
		}

		public void Dispose()
		{
			typeof(WebService).GetField("server", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(WebService.Instance, oldServer);
			Reset(game);
			server.Dispose();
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
			server.Routes["/api/getcontent"] = "{\"items\": [" +
				"{\"id\": 1, \"title\": \"Joker escapes\", \"description\": \"Again\", \"thumbnail\": \"/t1.png\", \"body\": \"Read the full story\", \"linkText\": \"full story\", \"linkUrl\": \"http://127.0.0.1/story\"}," +
				"{\"id\": 2, \"title\": \"Lex buys the city\", \"description\": \"Deal\", \"thumbnail\": \"/t2.png\", \"body\": \"No link\", \"linkText\": \"none\", \"linkUrl\": \"\"}]}";
			UserManager.Instance.UpdateTryout();
			OpenFromMenu("MenuNews");
			NewsScreen news = WaitFor<NewsScreen>(game);
			Transform panel = news.transform.Find("NewsPanel");
			Assert.True(WebWait.FramesUntil(() => panel.childCount == 3));

			Assert.NotNull(panel.GetChild(0).GetComponent<DailyTryoutPanel>());
			Assert.Equal("Joker escapes", panel.GetChild(1).Find("NewsTitle").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal(MainMenuState.NEWS, MainScreen.Instance.State);
			Assert.Contains("/api/getcontent ", string.Join("|", server.Requests));

			Assert.True(WebWait.FramesUntil(() => server.Requests.Contains("/t1.png ") && server.Requests.Contains("/t2.png ")));

			Tap(panel.GetChild(1));
			NewsDetailScreen detail = WaitFor<NewsDetailScreen>(game);
			Assert.Equal("Read the <link=\"http://127.0.0.1/story\">full story</link>", detail.transform.Find("DetailBody").GetComponent<TextMeshProUGUI>().text);
			using (LogCapture log = new LogCapture())
			{
				Tap(detail.transform.Find("DetailTitle"));
				Assert.DoesNotContain("OpenURL", log.Text);
				Tap(detail.transform.Find("DetailBody"));
				Assert.Contains("OpenURL: http://127.0.0.1/story", log.Text);
			}
		}

		[Fact]
		public void Comics_FeaturedAndTopSlotsComeFirstByPriority_AndAComicOpensTheReaderOnItsUrl()
		{
			server.Routes["/api/getcontent"] = "{\"items\": [" +
				"{\"id\": 1, \"title\": \"Low\", \"priority\": 1, \"startDate\": \"2017-01-01\", \"comicURL\": \"http://127.0.0.1/c/low\"}," +
				"{\"id\": 2, \"title\": \"Top new\", \"priority\": 5, \"startDate\": \"2017-03-01\", \"comicURL\": \"http://127.0.0.1/c/issue 2\"}," +
				"{\"id\": 3, \"title\": \"Top old\", \"priority\": 5, \"startDate\": \"2017-02-01\", \"comicURL\": \"http://127.0.0.1/c/old\"}," +
				"{\"id\": 4, \"title\": \"Mid\", \"priority\": 3, \"startDate\": \"2017-01-01\", \"comicURL\": \"http://127.0.0.1/c/mid\"}," +
				"{\"id\": 5, \"title\": \"Lowest\", \"priority\": 0, \"startDate\": \"2017-01-01\", \"comicURL\": \"http://127.0.0.1/c/lowest\"}]}";
			OpenFromMenu("MenuComics");
			ComicsScreen comics = WaitFor<ComicsScreen>(game);
			Transform rest = comics.transform.Find("ComicsPanel");
			Assert.True(WebWait.FramesUntil(() => rest.childCount == 1));

			Assert.Equal("Top new", Title(comics.transform.Find("FeaturedComic")));
			Assert.Equal("Top old", Title(comics.transform.Find("TopComics/TopComic1")));
			Assert.Equal("Mid", Title(comics.transform.Find("TopComics/TopComic2")));
			Assert.Equal("Low", Title(comics.transform.Find("TopComics/TopComic3")));
			Assert.Equal("Lowest", Title(rest.GetChild(0)));

			Tap("FeaturedComic");
			WaitFor<ComicReader>(game);
			WebViewObject web = Object.FindObjectOfType<WebViewObject>();
			Assert.Equal("http://127.0.0.1/c/issue%202", web.Url);
			Assert.True(web.Visible);
			Object.Destroy(web.gameObject);
		}

		private static string Title(Transform comic)
		{
			return comic.GetComponentInChildren<TextMeshProUGUI>().text;
		}

		[Fact]
		public void News_WithoutANetwork_SaysSo()
		{
			EngineLoop.InternetReachability = NetworkReachability.NotReachable;
			try
			{
				OpenFromMenu("MenuNews");
				GenericAlertScreen alert = WaitFor<GenericAlertScreen>(game);
				Assert.Equal("No connection", alert.transform.Find("AlertTitle").GetComponent<TextMeshProUGUI>().text);
				Assert.False(alert.transform.Find("AlertCancel").gameObject.activeSelf);
				Assert.Empty(server.Requests);
			}
			finally
			{
				EngineLoop.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}
	}
}
