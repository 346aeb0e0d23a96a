using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Level of detail at which the inspector shows a member.
	/// </summary>
	public enum InspectorLevel
	{
		Basic,
		Advanced,
		Debug
	}

	/// <summary>
	/// Kind of message a HelpAttribute shows.
	/// </summary>
	public enum HelpType
	{
		Error,
		Warning
	}

	/// <summary>
	/// Attributes the inspector can list on collection items.
	/// </summary>
	public interface IListAttribute { }

	/// <summary>
	/// Attributes resolved at runtime through delegates found by method name.
	/// </summary>
	public interface IRuntimeAttribute<T>
	{
		string MethodName { get; }
		Type Template { get; }
		List<Delegate> Delegates { get; set; }
		T Invoke(int index);
	}

	/// <summary>
	/// Shows a member in the inspector. A method name, when given, decides whether it is shown
	/// (inverted flips the answer); priority orders the members.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class InspectAttribute : Attribute
	{
		InspectorLevel level = InspectorLevel.Basic;
		string methodName = string.Empty;
		bool inverted;
		int priority;

		public InspectAttribute() { }

		public InspectAttribute(InspectorLevel level)
		{
			this.level = level;
		}

		public InspectAttribute(int priority)
		{
			this.priority = priority;
		}

		public InspectAttribute(string methodName)
		{
			this.methodName = methodName;
		}

		public InspectAttribute(string methodName, bool inverted)
		{
			this.methodName = methodName;
			this.inverted = inverted;
		}

		public InspectAttribute(string methodName, int priority)
		{
			this.methodName = methodName;
			this.priority = priority;
		}

		public InspectorLevel Level
		{
			get { return level; }
			set { level = value; }
		}

		public string MethodName
		{
			get { return methodName; }
			set { methodName = value; }
		}

		public bool Inverted
		{
			get { return inverted; }
			set { inverted = value; }
		}

		public int Priority
		{
			get { return priority; }
			set { priority = value; }
		}
	}

	/// <summary>
	/// Name, description and colour shown for a type or a member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class DescriptorAttribute : Attribute
	{
		string name = string.Empty;
		string description = string.Empty;
		Color color = Color.clear;

		public DescriptorAttribute() { }

		public DescriptorAttribute(float r, float g, float b)
		{
			color = new Color(r, g, b, 1f);
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public Color Color
		{
			get { return color; }
			set { color = value; }
		}
	}

	/// <summary>
	/// A help box. On a member it names a method returning the HelpAttribute to show (or null);
	/// such methods build it from a type and a message.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true)]
	public class HelpAttribute : Attribute
	{
		string methodName = string.Empty;
		HelpType type;
		string message = string.Empty;

		public HelpAttribute(string methodName)
		{
			this.methodName = methodName;
		}

		public HelpAttribute(HelpType type, string message)
		{
			this.type = type;
			this.message = message;
		}

		public string MethodName
		{
			get { return methodName; }
		}

		public HelpType Type
		{
			get { return type; }
		}

		public string Message
		{
			get { return message; }
		}
	}

	/// <summary>
	/// Shows a number as a slider between min and max.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class RangeValueAttribute : Attribute, IListAttribute
	{
		float min;
		float max;

		public RangeValueAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}

		public float Min
		{
			get { return min; }
		}

		public float Max
		{
			get { return max; }
		}
	}

	/// <summary>
	/// Restricts the choices of a field to the list returned by the named method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class RestrictAttribute : Attribute, IListAttribute
	{
		string methodName;

		public RestrictAttribute(string methodName)
		{
			this.methodName = methodName;
		}

		public string MethodName
		{
			get { return methodName; }
		}
	}

	/// <summary>
	/// Shows a member without letting it be edited, always or while the named method returns true.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ReadOnlyAttribute : Attribute, IListAttribute
	{
		string methodName = string.Empty;

		public ReadOnlyAttribute() { }

		public ReadOnlyAttribute(string methodName)
		{
			this.methodName = methodName;
		}

		public string MethodName
		{
			get { return methodName; }
		}
	}

	/// <summary>
	/// Collection display: a fixed size (0 for free) and whether items may be reordered, or one
	/// item per value of an enum.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class CollectionAttribute : Attribute
	{
		int size;
		bool sortable = true;
		Type enumType;

		public CollectionAttribute(int size, bool sortable)
		{
			this.size = size;
			this.sortable = sortable;
		}

		public CollectionAttribute(Type enumType)
		{
			this.enumType = enumType;
		}

		public int Size
		{
			get { return size; }
		}

		public bool Sortable
		{
			get { return sortable; }
		}

		public Type EnumType
		{
			get { return enumType; }
		}
	}

	/// <summary>
	/// Shows an enum as a mask (flags) when masked is true.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class EnumAttribute : Attribute, IListAttribute
	{
		bool masked;

		public EnumAttribute(bool masked)
		{
			this.masked = masked;
		}

		public bool Masked
		{
			get { return masked; }
		}
	}

	/// <summary>
	/// Lets the inspector unfold the object held by a member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
	public class ExpandableAttribute : Attribute, IListAttribute { }

	/// <summary>
	/// Hides the object picker of a reference field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class NoPickerAttribute : Attribute, IListAttribute { }

	/// <summary>
	/// The inspector resolves the member's type from its value at runtime.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class RuntimeResolveAttribute : Attribute, IListAttribute { }
}
