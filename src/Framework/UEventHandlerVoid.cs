using System.Collections.Generic;

namespace Framework
{
	/// <summary>
	/// A list of handlers without arguments, added and removed with += and -=, called in order by
	/// Invoke and dropped by Clear.
	/// </summary>
	public class UEventHandler
	{
		List<GenericEventHandler> handlers = new List<GenericEventHandler>();

		public void Invoke()
		{
			foreach (GenericEventHandler handler in handlers.ToArray())
				handler();
		}

		public void Clear()
		{
			handlers.Clear();
		}

		public static UEventHandler operator +(UEventHandler e, GenericEventHandler handler)
		{
			if (e == null)
				e = new UEventHandler();
			e.handlers.Add(handler);
			return e;
		}

		public static UEventHandler operator -(UEventHandler e, GenericEventHandler handler)
		{
			if (e != null)
				e.handlers.Remove(handler);
			return e;
		}
	}
}
