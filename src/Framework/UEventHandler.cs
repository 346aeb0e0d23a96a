using System;
using System.Collections.Generic;

namespace Framework
{
	/// <summary>
	/// A list of handlers taking two arguments, added and removed with += and -=, called in
	/// order by Invoke and dropped by Clear.
	/// </summary>
	public class UEventHandler<T1, T2>
	{
		List<Action<T1, T2>> handlers = new List<Action<T1, T2>>();

		public void Invoke(T1 arg1, T2 arg2)
		{
			foreach (Action<T1, T2> handler in handlers.ToArray())
				handler(arg1, arg2);
		}

		public void Clear()
		{
			handlers.Clear();
		}

		public static UEventHandler<T1, T2> operator +(UEventHandler<T1, T2> e, Action<T1, T2> handler)
		{
			if (e == null)
				e = new UEventHandler<T1, T2>();
			e.handlers.Add(handler);
			return e;
		}

		public static UEventHandler<T1, T2> operator -(UEventHandler<T1, T2> e, Action<T1, T2> handler)
		{
			if (e != null)
				e.handlers.Remove(handler);
			return e;
		}
	}
}
