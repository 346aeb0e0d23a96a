using System;
using UnityEngine;

namespace Framework.Cheat
{
	/// <summary>
	/// Marks a static or instance method (or property) as a debug cheat, with its name and the
	/// key (plus an optional modifier key) bound to it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	public class CheatAttribute : Attribute
	{
		string name;
		KeyCode key;
		KeyCode modifier;

		public CheatAttribute(string name, KeyCode key)
			: this(name, key, KeyCode.None)
		{
		}

		public CheatAttribute(string name, KeyCode key, KeyCode modifier)
		{
			this.name = name;
			this.key = key;
			this.modifier = modifier;
		}

		public string Name
		{
			get { return name; }
		}

		public KeyCode Key
		{
			get { return key; }
		}

		public KeyCode Modifier
		{
			get { return modifier; }
		}
	}
}
