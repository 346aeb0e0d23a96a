using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Debug graphs: named series of values, each with the range it is drawn in and its colour.
	/// Only the latest value of each series is kept here.
	/// </summary>
	public static class DataDebug
	{
		private class Series
		{
			public float Value;
			public float Range;
			public Color Color;
		}

		private static Dictionary<string, Series> series = new Dictionary<string, Series>();

		public static void PushValue(string name, float value, float range, Color color)
		{
			Series entry;
			if (!series.TryGetValue(name, out entry))
			{
				entry = new Series();
				series[name] = entry;
			}
			entry.Value = value;
			entry.Range = range;
			entry.Color = color;
		}
	}
}
