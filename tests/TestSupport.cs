using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Base of every test: a fresh engine (EngineLoop.Reset) and a fresh persistent data folder.
	/// </summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string DataPath;

		protected EngineTest()
		{
			DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
			EngineLoop.Reset();
			UnityEngine.Random.InitState(1234);
		}

		/// <summary>Runs n frames of 1/30 s.</summary>
		protected static void Frames(int n, float dt = 1f / 30f)
		{
			EngineLoop.Frames(n, dt);
		}

		public virtual void Dispose()
		{
			EngineLoop.Reset();
			try { Directory.Delete(DataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}
	}

	/// <summary>Waits for the answers of a local server (Servers.ContentServer), which take real time.</summary>
	public static class WebWait
	{
		/// <summary>Runs frames (with real time passing for the requests) until done() holds.</summary>
		public static bool FramesUntil(Func<bool> done)
		{
			for (int i = 0; i < 500 && !done(); i++)
			{
				EngineLoop.Frame(1f / 30f);
				Thread.Sleep(5);
			}
			return done();
		}
	}
}
