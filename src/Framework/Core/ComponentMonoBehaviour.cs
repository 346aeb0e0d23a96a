using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A behaviour that lives as a part of another one (its Owner) on the same object rather than
	/// on its own: copies are made with Instantiate and it is removed with Erase.
	/// </summary>
	public abstract class ComponentMonoBehaviour : MonoBehaviour
	{
		[SerializeField]
		private MonoBehaviour owner;

		public MonoBehaviour Owner
		{
			get { return owner; }
			set { owner = value; }
		}

		/// <summary>
		/// A copy of this component, with the same owner, added to the same object.
		/// </summary>
		public ComponentMonoBehaviour Instantiate()
		{
			return Instantiate(owner);
		}

		/// <summary>
		/// A copy of this component added to the same object and owned by the given owner. Its
		/// serialized fields are copied; lists and arrays are new ones holding the same items.
		/// </summary>
		public ComponentMonoBehaviour Instantiate(MonoBehaviour owner)
		{
			ComponentMonoBehaviour copy = (ComponentMonoBehaviour)gameObject.AddComponent(GetType());
			for (Type type = GetType(); type != typeof(ComponentMonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
						continue;
					field.SetValue(copy, CopyValue(field.GetValue(this)));
				}
			}
			copy.owner = owner;
			return copy;
		}

		private static object CopyValue(object value)
		{
			Array array = value as Array;
			if (array != null)
				return array.Clone();
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(item);
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Removes this component from its object.
		/// </summary>
		public void Erase()
		{
			Destroy(this);
		}
	}
}
