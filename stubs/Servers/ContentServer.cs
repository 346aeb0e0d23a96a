// Stand-in for the game's web servers (the asset-bundle server with its versions file, the REST/content server with
// the news and comics feeds): a plain HTTP server on 127.0.0.1 answering GET requests with the files of a folder.
// The URL path names the file; the content feeds' `contentType` query names a file in the path's folder
// (/api/getcontent?contentType=NewsArticle → api/getcontent/NewsArticle). A missing file answers 404.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Servers
{
	public sealed class ContentServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly string folder;

		/// <summary>Serves folder on http://127.0.0.1:port/; throws when the port is taken.</summary>
		public ContentServer(string folder, int port)
		{
			this.folder = Path.GetFullPath(folder);
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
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
				string name = context.Request.Url.AbsolutePath.TrimStart('/');
				string contentType = context.Request.QueryString["contentType"];
				if (!string.IsNullOrEmpty(contentType))
					name += "/" + contentType;
				string file = Path.GetFullPath(Path.Combine(folder, name));
				bool found = file.StartsWith(folder, StringComparison.Ordinal) && File.Exists(file);
				context.Response.StatusCode = found ? 200 : 404;
				if (found)
				{
					byte[] bytes = File.ReadAllBytes(file);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				}
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
