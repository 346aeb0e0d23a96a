/*
 * Bundles a pending WWW request with the callback and optional tag to hand back when it finishes;
 * WebService queues these and passes the whole WebCall to the callback.
 */
using UnityEngine;

namespace Framework.Web
{
    public class WebCall
    {
        private WWW www;
        
        private WebServiceCallback callback;
        private object tag;

        public WebCall(WWW www, WebServiceCallback callback) : this(www, callback, null)
        { }

        public WebCall(WWW www, WebServiceCallback callback, object tag)
        {
            this.www = www;
            this.callback = callback;
            this.tag = tag;
        }

        public WWW WWW { get { return this.www; } }
        public WebServiceCallback Callback { get { return this.callback; } }
        public object Tag { get { return this.tag; } }

        public bool CheckCall()
        {
            // True unless the request reported error text.
            if (!string.IsNullOrEmpty(this.www.error))
            {
                return false;
            }
            return true;            
        }

    }
}
