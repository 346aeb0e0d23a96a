using System.Collections.Generic;

using UnityEngine;
using DebugView;
using Framework;
using Framework.Core;

namespace Framework.Logic
{
	/// <summary>
	/// Logic block. 
	/// Inherited by both <see cref="Framework.Logic.LogicCondition"/> and <see cref="Framework.Logic.LogicAction"/>.
	/// Blocks are expected to behave similarly to Unity MonoBehaviours. They have access to
	/// the full set of Unity API to perform their function.
	/// </summary>
	[AdvancedInspector]
	public abstract class LogicBlock : ComponentMonoBehaviour, ILogicOwner
	{
		/// <summary>
		/// Taken from the owner; null when the owner is not a logic owner.
		/// </summary>
		public LogicActor Actor
		{
			get
			{
				ILogicOwner owner = this.Owner as ILogicOwner;
				if (owner != null)
					return owner.Actor;

				return null;
			}
		}

		public LogicActor[] AvailableActors
		{
			get
			{
				List<LogicActor> actors = new List<LogicActor>();
				// Globals always come first, then the owner's actors.
				actors.AddRange(GlobalManager.GlobalActors);

				if (this.Owner == null)
					return actors.ToArray();

				ILogicOwner owner = this.Owner as ILogicOwner;
				if (owner == null)
					return actors.ToArray();

				actors.AddRange(owner.AvailableActors);

				return actors.ToArray();
			}
		}

		/// <summary>
		/// Init this instance. Called the first time before the first frame update.
		/// </summary>
		public virtual void Init() { }
		/// <summary>
		/// Enable this instance. Called every time the object or its parent's state changes to enabled.
		/// </summary>
		public virtual void Enable() { }
		/// <summary>
		/// Draw this instance. Called on each frame for GUI drawing. Works similarly to OnGUI
		/// </summary>
		public virtual void Draw() { }
		/// <summary>
		/// Disable this instance. Called every time the object or its parent's state changes to disabled.
		/// </summary>
		public virtual void Disable() { }
		/// <summary>
		/// Play this instance.
		/// </summary>
		public abstract bool Play();

		public virtual void Copy()  { }

		public override string ToString()
		{
			// The name from the descriptor is shown if present, else the type name.
			object[] attribs = this.GetType().GetCustomAttributes(typeof(DescriptorAttribute), true);
			if (attribs.Length == 0)
				return base.ToString();

			DescriptorAttribute attrib = attribs[0] as DescriptorAttribute;
			return attrib.Name;
		}
	}
}
