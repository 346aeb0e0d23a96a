using System.Collections;
using Framework;
using Framework.AssetBundle;
using Framework.Web;
using IXSARIA;
using Servers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
	/// <summary>
	/// The configuration and the web calls, against a local server on the address that the WebService's setting
	/// names (Core/WebService, as the boot prefab sets it): 127.0.0.1:8080, free outside the booted game's collection.
	/// </summary>
	public class ConfigAndWebTests : EngineTest
	{
		private readonly ContentServer server = new ContentServer(null, 8080);

		public override void Dispose()
		{
			server.Dispose();
			base.Dispose();
		}

		/// <summary>Starts a coroutine that waits on routine, then sets the flag the answer reads.</summary>
		private static System.Func<bool> StartWaitingOn(IEnumerator routine)
		{
			bool done = false;
			new GameObject("host").AddComponent<CoroutineComponent>().StartCoroutine(Then(routine, () => done = true));
			return () => done;
		}

		private bool Run(IEnumerator routine)
		{
			return WebWait.FramesUntil(StartWaitingOn(routine));
		}

		private static IEnumerator Then(IEnumerator routine, System.Action done)
		{
			yield return routine;
			done();
		}

		/// <summary>J7: the key=value text sets the servers and versions; the server's versions file picks the bundle version of this game version.</summary>
		[Fact]
		public void ConfigTextIsParsedAndTheBundleVersionFetched()
		{
			server.Routes["/Linux/versions"] = "0.9.0=old\n1.0.0=ab42\n";
			AppConfig config = new AppConfig("AssetBundleUrl=" + server.Url + "\ndlcurl={streaming}\nversion=1.0.0\nunknown=1\nabversion=ab1");

			Assert.Equal(server.Url, (string)config.AssetBundleServerUrl);
			Assert.Equal(Application.streamingAssetsPath, (string)config.DlcServerUrl);
			Assert.Equal("1.0.0", (string)config.Version);
			Assert.Equal("ab1", config.AssetBundleVersion.VersionName);

			Assert.True(Run(config.FetchAssetbundleVersion()));
			Assert.Equal("ab42", config.AssetBundleVersion.VersionName);
		}

		/// <summary>
		/// A fetch that finds no server throws: as in Unity, the coroutine waiting on it (the boot) never goes on, and
		/// the configured version stays.
		/// </summary>
		[Fact]
		public void FailedFetchStopsTheCoroutineWaitingOnIt()
		{
			string closed;
			using (ContentServer gone = new ContentServer())
			{
				closed = gone.Url;
			}
			AppConfig config = new AppConfig("assetbundleurl=" + closed + "\nversion=1.0.0\nabversion=ab1");
			using (LogCapture log = new LogCapture())
			{
				System.Func<bool> done = StartWaitingOn(config.FetchAssetbundleVersion());
				Assert.True(WebWait.FramesUntil(() => log.Text.Contains("Assetbundle version fetch at " + closed)));
				Frames(5);
				Assert.False(done());
			}
			Assert.Equal("ab1", config.AssetBundleVersion.VersionName);
		}

		private static void AddWebService()
		{
			Object.Instantiate(Resources.Load<GameObject>("Core/WebService"));
		}

		/// <summary>J8: a relative call goes to the configured server with JSON headers and hands the answer to its callback with its tag.</summary>
		[Fact]
		public void WebServiceCallReachesTheServerAndCallsBack()
		{
			AddWebService();
			server.Routes["/hello"] = "hi";
			string answer = null;
			object tag = null;

			WebService.Call("/hello", call => { answer = call.CheckCall() ? call.WWW.text : "error"; tag = call.Tag; }, "mine");

			Assert.True(WebWait.FramesUntil(() => answer != null));
			Assert.Equal("hi", answer);
			Assert.Equal("mine", tag);
			Assert.Contains("/hello application/json", server.Requests);
		}

		/// <summary>J8: the bundle list, each bundle's URL and the bundle itself are fetched in turn and indexed; the list is kept for offline starts.</summary>
		[Fact]
		public void AssetBundleDatabaseDownloadsAndIndexesTheBundles()
		{
			AddWebService();
			string id = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";
			server.Routes["/rest/assets/" + (int)AssetBuildTarget.StandaloneLinuxUniversal] =
				"[{\"errorCode\":0,\"id\":\"" + id + "\",\"name\":\"texts\",\"platform\":3,\"checksum\":0,\"version\":1}]";
			server.Routes["/rest/assets/getUrl/" + id] = "{\"errorCode\":0,\"url\":\"" + server.Url + "/bundles/texts\"}";
			server.Routes["/bundles/texts"] = "{\"Descriptor\": \"Core/Descriptor\"}";
			bool updated = false;
			GenericEventHandler onUpdated = () => updated = true;
			AssetBundleDatabase.OnUpdated += onUpdated;
			try
			{
				AssetBundleDatabase.UpdateBundles();

				Assert.True(WebWait.FramesUntil(() => updated));
			}
			finally
			{
				AssetBundleDatabase.OnUpdated -= onUpdated;
			}
			Assert.NotNull(AssetBundleDatabase.GetBundleByName("texts"));
			AssetBundleDescriptor descriptor = Assert.Single(AssetBundleDatabase.GetDescriptorsByType(AssetBundleType.Localization));
			Assert.Same(AssetBundleDatabase.GetBundleByName("texts"), AssetBundleDatabase.GetBundleByDescriptor(descriptor));
			Assert.Contains("\"texts\"", PlayerPrefs.GetString(AssetBundleDatabase.ASSETS));
		}
	}
}
