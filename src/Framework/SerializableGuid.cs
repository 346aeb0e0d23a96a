using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A Guid the serializer can keep, stored as its text ("D" form, lower case). It converts to
	/// and from System.Guid; an empty value is Guid.Empty.
	/// </summary>
	[Serializable]
	public struct SerializableGuid : IEquatable<SerializableGuid>
	{
		[SerializeField]
		private string value;

		public SerializableGuid(Guid guid)
		{
			value = guid.ToString();
		}

		public static implicit operator Guid(SerializableGuid guid)
		{
			return string.IsNullOrEmpty(guid.value) ? Guid.Empty : new Guid(guid.value);
		}

		public static implicit operator SerializableGuid(Guid guid)
		{
			return new SerializableGuid(guid);
		}

		public bool Equals(SerializableGuid other)
		{
			return (Guid)this == (Guid)other;
		}

		public override bool Equals(object obj)
		{
			if (obj is SerializableGuid)
				return Equals((SerializableGuid)obj);
			if (obj is Guid)
				return (Guid)this == (Guid)obj;
			return false;
		}

		public override int GetHashCode()
		{
			return ((Guid)this).GetHashCode();
		}

		public override string ToString()
		{
			return ((Guid)this).ToString();
		}
	}
}
