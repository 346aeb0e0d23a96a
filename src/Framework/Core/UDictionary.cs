using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A dictionary the inspector and the serializer can keep: its pairs are stored as two
	/// parallel lists of keys and values, in insertion order. Subclass it with concrete types to
	/// serialize it as a field. It is an IDictionary so that the profile (Preference) saves and
	/// reads it as a JSON object; the interface members no caller uses are explicit.
	/// </summary>
	[Serializable]
	public class UDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		[SerializeField]
		private List<TKey> keys = new List<TKey>();
		[SerializeField]
		private List<TValue> values = new List<TValue>();

		public int Count
		{
			get { return keys.Count; }
		}

		public TValue this[TKey key]
		{
			get
			{
				int index = keys.IndexOf(key);
				if (index < 0)
					throw new KeyNotFoundException("The key \"" + key + "\" is not in the dictionary.");
				return values[index];
			}
			set
			{
				int index = keys.IndexOf(key);
				if (index < 0)
				{
					keys.Add(key);
					values.Add(value);
				}
				else
				{
					values[index] = value;
				}
			}
		}

		public void Add(TKey key, TValue value)
		{
			if (keys.Contains(key))
				throw new ArgumentException("An item with the key \"" + key + "\" has already been added.");
			keys.Add(key);
			values.Add(value);
		}

		public bool ContainsKey(TKey key)
		{
			return keys.Contains(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			int index = keys.IndexOf(key);
			value = index >= 0 ? values[index] : default(TValue);
			return index >= 0;
		}

		public bool Remove(TKey key)
		{
			int index = keys.IndexOf(key);
			if (index < 0)
				return false;
			keys.RemoveAt(index);
			values.RemoveAt(index);
			return true;
		}

		public void Clear()
		{
			keys.Clear();
			values.Clear();
		}

		/// <summary>
		/// Orders the pairs by key.
		/// </summary>
		public void SortKeys()
		{
			TKey[] sortedKeys = keys.ToArray();
			TValue[] sortedValues = values.ToArray();
			Array.Sort(sortedKeys, sortedValues);
			keys = new List<TKey>(sortedKeys);
			values = new List<TValue>(sortedValues);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			for (int i = 0; i < keys.Count; i++)
				yield return new KeyValuePair<TKey, TValue>(keys[i], values[i]);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		ICollection<TKey> IDictionary<TKey, TValue>.Keys
		{
			get { return keys.AsReadOnly(); }
		}

		ICollection<TValue> IDictionary<TKey, TValue>.Values
		{
			get { return values.AsReadOnly(); }
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
		{
			get { return false; }
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
		{
			int index = keys.IndexOf(item.Key);
			return index >= 0 && EqualityComparer<TValue>.Default.Equals(values[index], item.Value);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
		{
			return ((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item) && Remove(item.Key);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			for (int i = 0; i < keys.Count; i++)
				array[arrayIndex + i] = new KeyValuePair<TKey, TValue>(keys[i], values[i]);
		}
	}
}
