/*
 * Serves canned JSON from a local ContentServer and checks how the game parses the news and comics
 * feeds and the video searches. The server listens on port 8080, the address the WebService prefab
 * calls. The video classes point their apiUrl or YoutubeVideo.BaseUrl at the same server. Network
 * waits use WebWait.FramesUntil, and Dispose resets the static base URL so that later tests do not
 * call this server.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.Serialization.JSon;
using Framework.Web;
using IXSARIA;
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Store
{
	/// <summary>
	/// The content feeds and the YouTube calls, served by a local server on the address that the WebService's setting
	/// names (Core/WebService, as the boot prefab sets it).
	/// </summary>
	public class FeedTests : EngineTest
	{
		/// <summary>
		/// Port 8080 is fixed because WebService calls an address set in its prefab, not one the
		/// test passes in.
		/// </summary>
		private readonly ContentServer server = new ContentServer(null, 8080);

		public override void Dispose()
		{
			server.Dispose();
			// BaseUrl is static, so it would otherwise outlive this test class.
			YoutubeVideo.BaseUrl = null;
			base.Dispose();
		}

		/// <summary>
		/// The news feed uses single quotes and an unknownField, so parsing must accept both.
		/// </summary>
		private const string News = @"{'contentType': 'NewsArticle', 'language': 'en', 'unknownField': 1, 'items': [
			{'id': 7, 'title': 'Joker escapes', 'priority': 2, 'thumbnails': {'small': 'http://127.0.0.1/s.png'}, 'body': 'Gotham alert', 'linkUrl': 'http://127.0.0.1/more'}]}";
		/// <summary>
		/// The second comic has no comicURL, so a missing optional field must still parse.
		/// </summary>
		private const string Comics = "{\"contentType\": \"ComicBook\", \"items\": [{\"id\": 3, \"title\": \"Issue 1\", \"comicURL\": \"http://127.0.0.1/c1\"}, {\"id\": 4, \"title\": \"Issue 2\"}]}";

		private string Fetch(string feed)
		{
			string text = null;
			// text stays null until the callback runs, which is what the wait on the next line
			// checks.
			WebService.Call(feed, call => text = call.WWW.text);
			Assert.True(WebWait.FramesUntil(() => text != null));
			return text;
		}

		/// <summary>J38: the news and comics feeds the screens ask for are parsed into their items.</summary>
		[Fact]
		public void NewsAndComicsFeedsAreParsed()
		{
			// The engine is fresh, so the WebService has to be created from its prefab before any
			// feed call.
			Object.Instantiate(Resources.Load<GameObject>("Core/WebService"));

			server.Routes["/api/getcontent"] = News;
			NewsData news = JSonManager.ToObject<NewsData>(Fetch(NewsScreen.NEWS_FEED));
			NewsItemData item = Assert.Single(news.items);
			Assert.Equal("en", news.language);
			Assert.Equal(7, item.id);
			Assert.Equal("Joker escapes", item.title);
			Assert.Equal("Gotham alert", item.body);
			Assert.Equal("http://127.0.0.1/s.png", item.thumbnails["small"]);

			// The same route is reused for the comics feed, so both feeds are served from
			// /api/getcontent.
			server.Routes["/api/getcontent"] = Comics;
			ComicData comics = JSonManager.ToObject<ComicData>(Fetch(ComicsScreen.COMICS_FEED));
			Assert.Equal(new[] { "Issue 1", "Issue 2" }, comics.items.Select(c => c.title).ToArray());
			Assert.Equal("http://127.0.0.1/c1", comics.items[0].comicURL);
		}

		private string Video(string id, string title)
		{
			// Builds one videos-endpoint item whose thumbnail URL points back at this server under
			// /thumbs/id, with duration PT4M13S and viewCount "12".
			return "{\"items\": [{\"id\": \"" + id + "\", \"snippet\": {\"title\": \"" + title + "\", \"description\": \"d\", \"thumbnails\": {\"high\": {\"url\": \"" + server.Url + "/thumbs/" + id + "\"}}},"
				+ " \"contentDetails\": {\"duration\": \"PT4M13S\"}, \"statistics\": {\"viewCount\": \"12\", \"likeCount\": \"3\", \"dislikeCount\": \"0\", \"favoriteCount\": \"0\", \"commentCount\": \"1\"}}]}";
		}

		/// <summary>J38: the video manager's group search reads each video and its thumbnail, and the player asks for the stream.</summary>
		[Fact]
		public void VideoGroupIsReadWithItsThumbnails()
		{
			server.Routes["/youtube/v3/videos"] = Video("abc", "Trailer");
			server.Routes["/thumbs/abc"] = "png";
			// The /watch route answers with the stream URL that RequestVideo must return.
			server.Routes["/watch"] = server.Url + "/stream.mp4";
			YoutubeVideo.BaseUrl = server.Url + "/";
			VideoManager videos = new GameObject("videos").AddComponent<VideoManager>();
			// The first frame lets VideoManager set up its group search before apiUrl is replaced;
			// the next frame lets the change take effect.
			Frames(1);
			VideoGroupSearch search = videos.GetVideoGroupSearch();
			search.apiUrl = server.Url + "/youtube/v3/";
			Frames(1);
			bool parsed = false;
			List<int> thumbnails = new List<int>();
			search.OnVideoGroupParsed += () => parsed = true;
			search.OnThumbnailLoaded += (sender, index) => thumbnails.Add(index);

			// The same id is asked for twice, so the group must keep both entries and load two
			// thumbnails, indexed 0 and 1.
			search.LoadVideoGroup(new List<string> { "abc", "abc" });
			Assert.True(WebWait.FramesUntil(() => parsed && thumbnails.Count == 2));
			Assert.Equal(new[] { "Trailer", "Trailer" }, search.videoList.Select(v => v.title).ToArray());
			// The parsed duration drops the "PT" of PT4M13S, leaving "4M13S".
			Assert.Equal("4M13S", search.videoList[0].duration);
			// Thumbnails can arrive in any order, so the indices are sorted before they are
			// compared.
			Assert.Equal(new[] { 0, 1 }, thumbnails.OrderBy(i => i).ToArray());
			Assert.NotNull(search.thumbs[1]);
			Assert.Equal(server.Url + "/stream.mp4", search.youtube.RequestVideo("abc", 720));
		}

		private VideoGroupSearch VideoGroupSearch()
		{
			VideoManager videos = new GameObject("videos").AddComponent<VideoManager>();
			Frames(1);
			VideoGroupSearch search = videos.GetVideoGroupSearch();
			search.apiUrl = server.Url + "/youtube/v3/";
			Frames(1);
			return search;
		}

		/// <summary>J38: a lookup that gets an empty answer is left out, and the group is still reported.</summary>
		[Fact]
		public void VideoGroupIsReportedWhenALookupGetsNoAnswer()
		{
			// An empty body stands for a lookup that got no answer.
			server.Routes["/youtube/v3/videos"] = "";
			VideoGroupSearch search = VideoGroupSearch();
			bool parsed = false;
			search.OnVideoGroupParsed += () => parsed = true;

			search.LoadVideoGroup(new List<string> { "abc" });
			Assert.True(WebWait.FramesUntil(() => parsed));
			Assert.Empty(search.videoList);
		}

		/// <summary>J38: a group asked for while another is still loading holds only its own videos.</summary>
		[Fact]
		public void ANewVideoGroupGetsNothingOfTheOneBefore()
		{
			server.Routes["/old/v3/videos"] = Video("abc", "Old");
			server.Routes["/youtube/v3/videos"] = Video("xyz", "New");
			server.Routes["/thumbs/abc"] = "png";
			server.Routes["/thumbs/xyz"] = "png";
			VideoGroupSearch search = VideoGroupSearch();
			int parsed = 0;
			search.OnVideoGroupParsed += () => parsed++;

			string apiUrl = search.apiUrl;
			// The first group goes to the /old/ route, and apiUrl is set back before the second
			// group starts, so each group's answers are easy to tell apart.
			search.apiUrl = server.Url + "/old/v3/";
			search.LoadVideoGroup(new List<string> { "abc", "abc" });
			search.apiUrl = apiUrl;
			search.LoadVideoGroup(new List<string> { "xyz" });
			// The wait covers the new group being parsed and its thumbnail loaded, and both old
			// lookups having reached the server.
			Assert.True(WebWait.FramesUntil(() => parsed > 0 && search.thumbs[0] != null && server.Requests.Count(r => r.StartsWith("/old/")) == 2));
			// Twenty frames with 5 ms sleeps leave time for the old answers to arrive; they must
			// neither join the new list nor fire the parsed event again.
			for (int i = 0; i < 20; i++)
			{
				Frames(1);
				System.Threading.Thread.Sleep(5);
			}

			Assert.Equal(new[] { "New" }, search.videoList.Select(v => v.title).ToArray());
			Assert.Equal(1, parsed);
		}

		/// <summary>J38: the search screen lists what the search finds, with each video's statistics.</summary>
		[Fact]
		public void SearchListsTheVideosFound()
		{
			// The search answer carries only the video id; the views come from the separate videos
			// lookup, so both routes must be served.
			server.Routes["/youtube/v3/search"] = "{\"items\": [{\"id\": {\"videoId\": \"v1\"}, \"snippet\": {\"title\": \"One\", \"description\": \"\", \"thumbnails\": {\"high\": {\"url\": \"" + server.Url + "/thumbs/v1\"}}}}]}";
			server.Routes["/youtube/v3/videos"] = Video("v1", "One");
			server.Routes["/thumbs/v1"] = "png";
			Search search = new GameObject("search").AddComponent<Search>();
			search.apiUrl = server.Url + "/youtube/v3/";
			search.searchString = "league heroes";
			search.maxresults = 5;
			Frames(1);

			search.YoutubeV3Call("video");
			Assert.True(WebWait.FramesUntil(() => search.videos.Count == 1 && search.thumbs[0] != null));
			Assert.Equal("v1", search.videos[0].id);
			// "12" is the viewCount from the videos answer that Video builds.
			Assert.Equal("12", search.videos[0].views);
			Assert.Contains(server.Requests, r => r.StartsWith("/youtube/v3/search"));
		}
	}
}
