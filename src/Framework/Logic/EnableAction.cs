/*
 * Sets the enabled property on components of a chosen type across the referenced GameObjects,
 * using reflection so any component type with an enabled property works.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Framework.Logic
{
	[DescriptorAttribute(Name="Enable Component")]
	[AdvancedInspector]
	[UnityEngine.AddComponentMenu("")]
	public class EnableAction : LogicAction
	{
		[Inspect]
		[SerializeField]
		private LogicReference[] targets;
		
		[SerializeField]
		[Inspect]
		private bool activate = true;
		
		/// <summary>
		/// Stores the chosen Type in serialized form; the Type property exposes it to the
		/// inspector, limited to the list from ValidComponents.
		/// </summary>
		[SerializeField]
		private TypeWrapper type = new TypeWrapper();
		
		[Inspect]
		[Restrict("ValidComponents")]
		public Type Type
		{
			get { return type.Type; }
			set { type.Type = value; }
		}
		
		/// <summary>
		/// Scans every loaded assembly for concrete Component subclasses, excluding Component
		/// itself, that have a public enabled property, and sorts them by type name.
		/// </summary>
		public IList ValidComponents ()
		{
			List<object> components = new List<object>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type t in a.GetTypes())
				{
					PropertyInfo pInfo = t.GetProperty("enabled");
					if (typeof(Component).IsAssignableFrom(t) && t != typeof(Component) && !t.IsAbstract && pInfo != null)
						components.Add(t);
				}
			}
			
			components.Sort(delegate (object x, object y)
			{
				return string.Compare(x.ToString(), y.ToString());
			});
			
			return components;
		}

		public override bool Play ()
		{
			for (int i = 0; i < targets.Length; ++i)
			{
				GameObject o = targets[i];
				// A null target is skipped; later targets are still set.
				if (o == null)
					continue;
			
				Component[] components = o.GetComponents(type.Type);
				foreach (Component c in components)
				{
					// The property is looked up on each component's runtime type, which may be a
					// subclass of the chosen type.
					PropertyInfo pInfo = ((object)c).GetType().GetProperty("enabled");
					if (pInfo != null)
						pInfo.SetValue(c, activate, new object[]{});
				}
			}
			
			return true;
		}
	}
}
