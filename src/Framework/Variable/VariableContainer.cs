/*
 * Value is the single path to the stored data: Compare, Modify and Operate all read through it and
 * use Convert, so the right operand is always brought to the left container's type first. Modify
 * never changes a or b. It returns a new container, so neither input raises OnValueChanged.
 * Operate treats a bare number on the right of a vector or colour as that number in every
 * component.
 */
using System;
using UnityEngine;

namespace Framework.Variable
{
	/// <summary>
	/// A typed value for the logic blocks. Value reads and writes the field of the current type;
	/// a value of another type is converted to it. Writing a different value raises
	/// OnValueChanged.
	/// </summary>
	[Serializable]
	public class VariableContainer
	{
		/// <summary>
		/// Only selects which backing field Value uses, and changing it later converts nothing: a
		/// container switched from Integer to Float reads floatValue, whatever intValue held.
		/// </summary>
		public VariableType type;

		[SerializeField] private bool boolValue;
		[SerializeField] private int intValue;
		[SerializeField] private float floatValue;
		[SerializeField] private string stringValue = "";
		/// <summary>
		/// Shared by Vector2, Vector3 and Vector4. A written Vector2 or Vector3 leaves the unused
		/// components zero because ToVector pads with zeros.
		/// </summary>
		[SerializeField] private Vector4 vectorValue;
		[SerializeField] private Color colorValue;
		[SerializeField] private Rect rectValue;
		[SerializeField] private Bounds boundsValue;

		public event GenericEventHandler OnValueChanged;

		public VariableContainer()
		{
		}

		public VariableContainer(VariableType type, object value)
		{
			this.type = type;
			Value = value;
		}

		public object Value
		{
			get
			{
				switch (type)
				{
					case VariableType.Bool: return boolValue;
					case VariableType.Integer: return intValue;
					case VariableType.Float: return floatValue;
					case VariableType.String: return stringValue;
					case VariableType.Vector2: return new Vector2(vectorValue.x, vectorValue.y);
					case VariableType.Vector3: return (Vector3)vectorValue;
					case VariableType.Vector4: return vectorValue;
					case VariableType.Color: return colorValue;
					case VariableType.Rect: return rectValue;
					default: return boundsValue;
				}
			}
			set
			{
				object converted = Convert(value, type);
				// Compares after conversion. Writing the int 3 into a Float container that already
				// holds 3f stores nothing and raises no event.
				if (Equals(converted, Value))
					return;

				switch (type)
				{
					case VariableType.Bool: boolValue = (bool)converted; break;
					case VariableType.Integer: intValue = (int)converted; break;
					case VariableType.Float: floatValue = (float)converted; break;
					case VariableType.String: stringValue = (string)converted; break;
					case VariableType.Vector2:
					case VariableType.Vector3:
					case VariableType.Vector4: vectorValue = ToVector(converted); break;
					case VariableType.Color: colorValue = (Color)converted; break;
					case VariableType.Rect: rectValue = (Rect)converted; break;
					default: boundsValue = (Bounds)converted; break;
				}

				if (OnValueChanged != null)
					OnValueChanged();
			}
		}

		/// <summary>
		/// Tests a against b (b converted to a's type). Numbers and strings are ordered; other
		/// types only compare as equal or not.
		/// </summary>
		public static bool Compare(VariableContainer a, VariableContainer b, VariableCompare compare)
		{
			object left = a.Value;
			object right = Convert(b.Value, a.type);

			if (compare == VariableCompare.Equal)
				return Equals(left, right);
			if (compare == VariableCompare.NotEqual)
				return !Equals(left, right);

			int order;
			switch (a.type)
			{
				case VariableType.Integer: order = ((int)left).CompareTo((int)right); break;
				case VariableType.Float: order = ((float)left).CompareTo((float)right); break;
				case VariableType.String: order = string.CompareOrdinal((string)left, (string)right); break;
				// Ordered tests on Bool, vectors, colours, Rect or Bounds always give false.
				default: return false;
			}

			switch (compare)
			{
				case VariableCompare.Greater: return order > 0;
				case VariableCompare.GreaterOrEqual: return order >= 0;
				case VariableCompare.Less: return order < 0;
				default: return order <= 0;
			}
		}

		/// <summary>
		/// A new container of a's type holding a (op) b; Set gives b converted to a's type.
		/// </summary>
		public static VariableContainer Modify(VariableContainer a, VariableContainer b, VariableAction action)
		{
			if (action == VariableAction.Set)
				return new VariableContainer(a.type, b.Value);

			return new VariableContainer(a.type, Operate(a.type, a.Value, b.Value, action));
		}

		private static object Operate(VariableType type, object left, object right, VariableAction action)
		{
			// Each To variant computes exactly like its plain form, with a always the left
			// operand.
			bool add = action == VariableAction.Addition || action == VariableAction.AdditionTo;
			bool sub = action == VariableAction.Substraction || action == VariableAction.SubstractionTo;
			bool mul = action == VariableAction.Multiplication || action == VariableAction.MultiplicationTo;

			switch (type)
			{
				case VariableType.Integer:
				{
					int l = (int)left, r = (int)Convert(right, type);
					// Any action that is not add, subtract or multiply divides. 7 by 2 gives 3,
					// and 0 on the right throws DivideByZeroException.
					return add ? l + r : sub ? l - r : mul ? l * r : l / r;
				}
				case VariableType.Float:
				{
					float l = (float)left, r = (float)Convert(right, type);
					return add ? l + r : sub ? l - r : mul ? l * r : l / r;
				}
				case VariableType.String:
					// Strings only append; every other action returns the left string unchanged.
					return add ? (string)left + Convert(right, type) : left;
				case VariableType.Vector2:
				case VariableType.Vector3:
				case VariableType.Vector4:
				{
					Vector4 l = (Vector4)Convert(left, VariableType.Vector4);
					// A bare number n becomes (n, n, n, n), so multiplying Vector3 (1, 2, 3) by 2
					// gives (2, 4, 6).
					Vector4 r = IsNumber(right) ? Vector4.one * System.Convert.ToSingle(right) : (Vector4)Convert(right, VariableType.Vector4);
					// For a Vector3 divided by a vector, the unused w is 0 on both sides and
					// becomes NaN, which the final Convert back to Vector3 drops.
					Vector4 result = add ? l + r : sub ? l - r : mul ? new Vector4(l.x * r.x, l.y * r.y, l.z * r.z, l.w * r.w) : new Vector4(l.x / r.x, l.y / r.y, l.z / r.z, l.w / r.w);
					return Convert(result, type);
				}
				case VariableType.Color:
				{
					Color l = (Color)left;
					Color r = IsNumber(right) ? Color.white * System.Convert.ToSingle(right) : (Color)Convert(right, type);
					return add ? l + r : sub ? l - r : mul ? l * r : new Color(l.r / r.r, l.g / r.g, l.b / r.b, l.a / r.a);
				}
				default:
					return left;
			}
		}

		private static bool IsNumber(object value)
		{
			// A numeric string is not counted here. It goes through Convert instead, which gives a
			// zero vector for vector types.
			return value is int || value is float || value is double;
		}

		/// <summary>
		/// The value as the given type; numbers and strings convert, vectors convert between
		/// their sizes and to and from colours.
		/// </summary>
		private static object Convert(object value, VariableType type)
		{
			switch (type)
			{
				// A string must read as true or false, ignoring case, or ToBoolean throws
				// FormatException. Any non-zero number gives true.
				case VariableType.Bool: return value != null && System.Convert.ToBoolean(value);
				// Going through double lets a numeric string with a fraction parse in the current
				// culture; the cast then truncates it, so 2.9 gives 2.
				case VariableType.Integer: return value == null ? 0 : (int)System.Convert.ToDouble(value);
				case VariableType.Float: return value == null ? 0f : System.Convert.ToSingle(value);
				case VariableType.String: return value == null ? "" : value.ToString();
				case VariableType.Vector2:
				{
					Vector4 v = ToVector(value);
					return new Vector2(v.x, v.y);
				}
				case VariableType.Vector3: return (Vector3)ToVector(value);
				case VariableType.Vector4: return ToVector(value);
				case VariableType.Color:
				{
					if (value is Color)
						return value;
					Vector4 v = ToVector(value);
					// A Vector3 has w 0, so (1, 0, 0) becomes Color(1, 0, 0, 0), which is fully
					// transparent.
					return new Color(v.x, v.y, v.z, v.w);
				}
				// Rect and Bounds come only from their own type; anything else gives an empty one.
				case VariableType.Rect: return value is Rect ? value : new Rect();
				default: return value is Bounds ? value : new Bounds();
			}
		}

		private static Vector4 ToVector(object value)
		{
			if (value is Vector2)
			{
				Vector2 v = (Vector2)value;
				return new Vector4(v.x, v.y, 0, 0);
			}
			if (value is Vector3)
				return (Vector3)value;
			if (value is Vector4)
				return (Vector4)value;
			if (value is Color)
			{
				return (Color)value;
			}
			return Vector4.zero;
		}
	}
}
