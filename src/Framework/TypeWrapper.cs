using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A System.Type the serializer can keep, stored by its assembly-qualified name.
	/// </summary>
	[Serializable]
	public class TypeWrapper
	{
		[SerializeField]
		private string typeName = string.Empty;

		public Type Type
		{
			get { return string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName); }
			set { typeName = value != null ? value.AssemblyQualifiedName : string.Empty; }
		}
	}
}
