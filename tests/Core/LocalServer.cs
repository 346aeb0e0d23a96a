using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Game.Tests.Core
{
	/// <summary>
	/// An HTTP server on 127.0.0.1 (a free port) answering fixed texts by path; other paths get 404.
	/// Requests is what it was asked, as "path Accept-header".
	/// </summary>
	public sealed class LocalServer : IDisposable
	{
		public readonly string Url;
		public readonly Dictionary<string, string> Routes = new Dictionary<string, string>();
		public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
		private readonly HttpListener listener = new HttpListener();

		public LocalServer()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				string path = context.Request.Url.AbsolutePath;
				Requests.Enqueue(path + " " + context.Request.Headers["Accept"]);
				string body;
				lock (Routes)
				{
					Routes.TryGetValue(path, out body);
				}
				context.Response.StatusCode = body == null ? 404 : 200;
				byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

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

		public void Dispose()
		{
			listener.Close();
		}
	}
}
