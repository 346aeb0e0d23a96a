using System;
using System.IO;

namespace Game.Tests
{
	/// <summary>Captures what the game logs (the stand-in Debug writes to standard output) until disposed.</summary>
	public sealed class LogCapture : IDisposable
	{
		private readonly TextWriter console = Console.Out;
		private readonly StringWriter log = new StringWriter();

		public LogCapture()
		{
			Console.SetOut(log);
		}

		public string Text
		{
			get { return log.ToString(); }
		}

		public void Dispose()
		{
			Console.SetOut(console);
		}
	}
}
