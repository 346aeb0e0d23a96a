using System;
using System.Collections.Generic;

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
	/// (inverted flips the answer); priority orders the members. Editor data only: nothing reads
	/// it while the game runs.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class InspectAttribute : Attribute
	{
		public InspectAttribute() { }

		public InspectAttribute(InspectorLevel level) { }

		public InspectAttribute(int priority)
		{
			Priority = priority;
		}

		public InspectAttribute(string methodName)
		{
			MethodName = methodName;
		}

		public InspectAttribute(string methodName, bool inverted)
		{
			MethodName = methodName;
		}

		public InspectAttribute(string methodName, int priority)
		{
			MethodName = methodName;
			Priority = priority;
		}

		public string MethodName { get; set; }

		public int Priority { get; set; }
	}

	/// <summary>
	/// Name, description and colour shown for a type or a member; LogicBlock.ToString shows the
	/// name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class DescriptorAttribute : Attribute
	{
		public DescriptorAttribute() { }

		public DescriptorAttribute(float r, float g, float b) { }

		public string Name { get; set; }

		public string Description { get; set; }
	}

	/// <summary>
	/// A help box. On a member it names a method returning the HelpAttribute to show (or null);
	/// such methods build it from a type and a message. Editor data only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true)]
	public class HelpAttribute : Attribute
	{
		public HelpAttribute(string methodName) { }

		public HelpAttribute(HelpType type, string message) { }
	}

	/// <summary>
	/// Shows a number as a slider between min and max. Editor data only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class RangeValueAttribute : Attribute, IListAttribute
	{
		public RangeValueAttribute(float min, float max) { }
	}

	/// <summary>
	/// Restricts the choices of a field to the list returned by the named method. Editor data only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class RestrictAttribute : Attribute, IListAttribute
	{
		public RestrictAttribute(string methodName) { }
	}

	/// <summary>
	/// Shows a member without letting it be edited, always or while the named method returns true.
	/// Editor data only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ReadOnlyAttribute : Attribute, IListAttribute
	{
		public ReadOnlyAttribute() { }

		public ReadOnlyAttribute(string methodName) { }
	}

	/// <summary>
	/// Collection display: a fixed size (0 for free) and whether items may be reordered, or one
	/// item per value of an enum. Editor data only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class CollectionAttribute : Attribute
	{
		public CollectionAttribute(int size, bool sortable) { }

		public CollectionAttribute(Type enumType) { }
	}

	/// <summary>
	/// Shows an enum as a mask (flags) when masked is true. Editor data only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class EnumAttribute : Attribute, IListAttribute
	{
		public EnumAttribute(bool masked) { }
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
