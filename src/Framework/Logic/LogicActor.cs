using System;

using UnityEngine;
using DebugView;
using Framework.Core;

namespace Framework.Logic
{
	/// <summary>
	/// Logic actor. Defines a name and an instance.
	/// </summary>
	[AdvancedInspector][Serializable]
	public abstract class LogicActor : ComponentMonoBehaviour
	{
		/// <summary>
		/// Serialized by subclasses that set a default name in their constructors.
		/// </summary>
		[SerializeField]	protected string name = string.Empty;

		[Inspect]
		public virtual string Name 
		{ 
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Each actor decides how its object is found; some ignore assignment.
		/// </summary>
		public abstract GameObject Instance { get; set; }

		/// <summary>
		/// Enable this instance.
		/// </summary>
		public virtual void Enable() { }
		/// <summary>
		/// Disable this instance.
		/// </summary>
		public virtual void Disable() { }
	}
}
