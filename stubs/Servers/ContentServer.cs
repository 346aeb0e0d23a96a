// Stand-in for the game's web servers (the asset-bundle server with its versions file, the REST/content server with
// the news and comics feeds): a plain HTTP server on 127.0.0.1. A request's path is first looked up in Routes (fixed
// texts set by the host); else it names a file of the folder, when one is given. The content feeds' `contentType`
// query names a file in the path's folder (/api/getcontent?contentType=NewsArticle → api/getcontent/NewsArticle).
// Anything else answers 404. Requests keeps what was asked, as "path Accept-header".
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
	public sealed class ContentServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly string folder;

		/// <summary>Fixed answers by path (e.g. "/hello"), checked before the folder.</summary>
		public readonly ConcurrentDictionary<string, string> Routes = new ConcurrentDictionary<string, string>();

		/// <summary>Every request, in order, as "path Accept-header".</summary>
		public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

		/// <summary>http://127.0.0.1:port, without a trailing slash.</summary>
		public string Url { get; }

		/// <summary>
		/// Serves the routes, then folder (none when null), on http://127.0.0.1:port/ (a free port when port is 0);
		/// throws when the port is taken.
		/// </summary>
		public ContentServer(string folder = null, int port = 0)
		{
			this.folder = folder == null ? null : Path.GetFullPath(folder);
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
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
				byte[] body = Routes.TryGetValue(path, out string text) ? Encoding.UTF8.GetBytes(text) : ReadFile(path, context.Request.QueryString["contentType"]);
				context.Response.StatusCode = body != null ? 200 : 404;
				if (body != null)
					context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		private byte[] ReadFile(string path, string contentType)
		{
			if (folder == null)
				return null;
			string name = path.TrimStart('/');
			if (!string.IsNullOrEmpty(contentType))
				name += "/" + contentType;
			string file = Path.GetFullPath(Path.Combine(folder, name));
			return file.StartsWith(folder, StringComparison.Ordinal) && File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
