using System;
using System.IO;
using Framework.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// One game booted for all the tests that need a live UIManager. UIManager keeps its canvas
	/// layers, views and transitions in statics that outlive EngineLoop.Reset, and a second
	/// UIManager cannot start, so the game is booted once per test run, as player/Program.cs does
	/// it (the boot prefab Resources/GameManager.json instantiated as scene 0, then frames), and
	/// kept until the collection ends.
	///
	/// Use: put the test class in the collection and take the fixture in its constructor:
	///   [Collection(BootedGame.Name)]
	///   public class MyTests
	///   {
	///       private readonly BootedGame game;
	///       public MyTests(BootedGame game) { this.game = game; }
	///   }
	/// (With "using Framework;" write [Xunit.Collection(...)]: Framework has a CollectionAttribute.)
	/// Such a class does not derive from EngineTest (its EngineLoop.Reset would drop the booted
	/// game). Every test that boots the game or creates a UIManager belongs in this collection.
	/// A test leaves the views it opened closed (CloseAll) and runs frames with game.Frames.
	/// As the player does, it serves the game's servers on the address its settings name
	/// (127.0.0.1:8080), so the boot goes through its config fetch to the splash and the chapters.
	/// The tutorial is played first, once, from the fresh save (TutorialPlayer); every test starts
	/// from the state that this play, and the tests before it, left.
	/// </summary>
	public sealed class BootedGame : IDisposable
	{
		public const string Name = "BootedGame";
		public const float Step = 1f / 30f;

		public readonly string DataPath;
		public readonly GameObject Boot;
		private readonly Servers.ContentServer server;

		public BootedGame()
		{
			DataPath = Path.Combine(Path.GetTempPath(), "game-tests", "booted-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
			EngineLoop.Reset();
			UnityEngine.Random.InitState(1234);
			server = new Servers.ContentServer(Path.Combine(AppContext.BaseDirectory, "content"), 8080);

			GameObject prefab = Resources.Load<GameObject>("GameManager");
			Boot = UnityEngine.Object.Instantiate(prefab);
			Boot.name = prefab.name;
			for (int i = 0; i < 100 && UIManager.Canvas == null; i++)
			{
				EngineLoop.Frame(Step);
			}
			if (UIManager.Canvas == null)
			{
				throw new InvalidOperationException("the boot prefab brought up no UIManager");
			}
			// Before any test: the tutorial, played from the fresh save through to the chapters.
			Start.TutorialPlayer.Play(this);
		}

		public void Frames(int n)
		{
			EngineLoop.Frames(n, Step);
		}

		/// <summary>Runs frames until done() holds, at most max frames; false if it never did.</summary>
		public bool FramesUntil(Func<bool> done, int max = 300)
		{
			for (int i = 0; i < max; i++)
			{
				if (done())
					return true;
				EngineLoop.Frame(Step);
			}
			return done();
		}

		/// <summary>Force-closes every view of type T (IView: all of them) through UIManager.</summary>
		public void CloseAll<T>() where T : IView
		{
			UIManager.ForceCloseAllViewOfType<T>();
			Frames(1);
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			server.Dispose();
			try { Directory.Delete(DataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}
	}

	[CollectionDefinition(BootedGame.Name)]
	public class BootedGameCollection : ICollectionFixture<BootedGame>
	{
	}
}
