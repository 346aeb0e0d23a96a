namespace Framework.Web
{
	/// <summary>
	/// Called by WebService once a call has finished, with the call that finished.
	/// </summary>
	public delegate void WebServiceCallback(WebCall call);
}
