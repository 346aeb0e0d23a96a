using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A dictionary the inspector and the serializer can keep: its pairs are stored as two
	/// parallel lists of keys and values, in insertion order. Subclass it with concrete types to
	/// serialize it as a field.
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

		public bool IsReadOnly
		{
			get { return false; }
		}

		public ICollection<TKey> Keys
		{
			get { return keys.AsReadOnly(); }
		}

		public ICollection<TValue> Values
		{
			get { return values.AsReadOnly(); }
		}

		public TValue this[TKey key]
		{
			get
			{
				int index = IndexOf(key);
				if (index < 0)
					throw new KeyNotFoundException("The key \"" + key + "\" is not in the dictionary.");
				return values[index];
			}
			set
			{
				int index = IndexOf(key);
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

		private int IndexOf(TKey key)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			return keys.IndexOf(key);
		}

		public void Add(TKey key, TValue value)
		{
			if (IndexOf(key) >= 0)
				throw new ArgumentException("An item with the key \"" + key + "\" has already been added.");
			keys.Add(key);
			values.Add(value);
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public bool ContainsKey(TKey key)
		{
			return IndexOf(key) >= 0;
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			int index = IndexOf(item.Key);
			return index >= 0 && EqualityComparer<TValue>.Default.Equals(values[index], item.Value);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			int index = IndexOf(key);
			value = index >= 0 ? values[index] : default(TValue);
			return index >= 0;
		}

		public bool Remove(TKey key)
		{
			int index = IndexOf(key);
			if (index < 0)
				return false;
			keys.RemoveAt(index);
			values.RemoveAt(index);
			return true;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return Contains(item) && Remove(item.Key);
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

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			for (int i = 0; i < keys.Count; i++)
				array[arrayIndex + i] = new KeyValuePair<TKey, TValue>(keys[i], values[i]);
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
	}
}
