/*
 * Static front end for HTTP requests through Unity's WWW class, with a singleton instance that
 * supplies the server base address and drives completion. Every Call overload creates a WWW object
 * and queues a WebCall in one static list. Each Update on the instance polls that list through
 * UpdateCalls, invokes the callback of each finished request, then disposes and removes it.
 * Callbacks therefore run during a later Update, never inside Call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Web
{
    [ExecuteInEditMode]
    [AdvancedInspector]
    public class WebService : Manager<WebService> // Manager is a singleton
    {
        [Inspect]
        [SerializeField]
        private string server = string.Empty;

        [Inspect]
        [SerializeField]
        private string localServer = string.Empty;

        //------------------------------------------------------------------
  

        private static List<WebCall> calls = new List<WebCall>();


        //---------------
        // CALL
        //---------------

        public static void Call(string url)
        {
            Call(url, null, null, null, null);
        }

        public static void Call(string url, byte[] data)
        {
            Call(url, null, data, null, null);
        }

        public static void Call(string url, Dictionary<string, string> header, byte[] data)
        {
            Call(url, header, data, null, null);
        }

        public static void Call(string url, WebServiceCallback callback, object tag = null)
        {
            Call(url, null, null, callback, tag);
        }

        public static void Call(string url, byte[] data, WebServiceCallback callback, object tag = null)
        {
            Call(url, null, data, callback, tag);
        }

        public static void Call(string url, Dictionary<string, string> header, WebServiceCallback callback, object tag = null)
        {
            Call(url, header, null, callback, tag);
        }

        public static WWW Call(string url, Dictionary<string, string> header, byte[] data, WebServiceCallback callback, object tag = null)
        {
            // A URL beginning with a slash is treated as relative and prefixed with the server
            // field, so "/items" becomes server followed by "/items"; other URLs pass unchanged.
            if (url.StartsWith("/"))
            {
                url = Instance.server + url;
            }

            // A dictionary supplied by the caller is modified in place: missing Accept and
            // Content-Type entries are added as application/json, and values the caller already
            // set are kept.
            header = header ?? new Dictionary<string, string>();
            if (!header.ContainsKey("Accept"))
            {
                header.Add("Accept", "application/json");
            }
            if (!header.ContainsKey("Content-Type"))
            {
                header.Add("Content-Type", "application/json");
            }
            // With data null WWW sends a GET; with a body it sends a POST.
            var www = new WWW(url, data, header);
            calls.Add(new WebCall(www, callback, tag));
            return www;
        }

        public static WWW Call(string url, WebServiceCallback callback, WWWForm form, object tag)
        {
            if (url.StartsWith("/"))
            {
                url = Instance.server + url;
            }
            Dictionary<string, string> header = form.headers;
            if (!header.ContainsKey("Accept"))
            {
                header.Add("Accept", "application/json");
            }
            if (!header.ContainsKey("Content-Type"))
            {
                header.Add("Content-Type", "application/json");
            }
            var www = new WWW(url, form);
            calls.Add(new WebCall(www, callback, tag));
            return www;
        }


        //---------------
        // CALL CACHE
        //---------------

        public static WWW Call(string url, int version, WebServiceCallback callback, object tag = null)
        {
            if (url.StartsWith("/"))
            {
                url = Instance.server + url;
            }
            // Loads the AssetBundle from Unity's cache when this version is stored there,
            // otherwise downloads and caches it.
            var www = WWW.LoadFromCacheOrDownload(url, version);
            calls.Add(new WebCall(www, callback, tag));
            return www;
        }

        public static WWW Call(string url, int version, uint crc, WebServiceCallback callback, object tag = null)
        {
            if (url.StartsWith("/"))
            {
                url = Instance.server + url;
            }
            // Same, but the downloaded data must also match the given CRC.
            var www = WWW.LoadFromCacheOrDownload(url, version, crc);
            calls.Add(new WebCall(www, callback, tag));
            return www;
        }

        //--------------------------------------------------------------------------------

        void Update()
        {
            // Because of ExecuteInEditMode this polling also runs in the editor, where Unity calls
            // Update only when something in the scene changes.
            UpdateCalls();
        }

        public static void UpdateCalls()
        {
            // Walks backward so that RemoveAt(i) does not shift entries still to be visited.
            for (var i = calls.Count - 1; i >= 0; i--)
            {
                if (calls[i].WWW.isDone)
                {
                    try
                    {
                        if (calls[i].Callback != null)
                        {
                            calls[i].Callback(calls[i]);
                        }
                    }
                    finally
                    {
                        // Runs even if the callback throws, so a failing callback cannot leave its
                        // request queued; the exception still propagates and ends this pass.
                        // Callbacks must read response data before returning, because the WWW is
                        // disposed here.
                        calls[i].WWW.Dispose();
                        calls.RemoveAt(i);
                    }
                }
            }
        }

    }
}
