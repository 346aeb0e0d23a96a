// Stand-in for Unity's serialization rules (Unity engine), shared by Instantiate (Cloner.cs) and the JSON asset
// loader (AssetLoader.cs). A field of a game type is serialized when it is public or [SerializeField], not static,
// const, readonly or [NonSerialized], and its type is serializable: primitives, strings, enums, UnityEngine.Object
// references, one-dimensional arrays and List<T> of those, and [Serializable] non-generic classes/structs. The
// engine's own types (this stubs assembly) keep their whole state: every instance field not marked [NonSerialized]
// is serialized, an auto-property's backing field under the property's name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal sealed class SerializedField
	{
		internal string Name;
		internal FieldInfo Field;
		internal Type Type => Field.FieldType;
	}

	internal static class Serializer
	{
		private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
		private static readonly Dictionary<Type, SerializedField[]> s_Fields = new Dictionary<Type, SerializedField[]>();
		private static readonly Dictionary<Type, Dictionary<string, SerializedField>> s_ByName = new Dictionary<Type, Dictionary<string, SerializedField>>();
		private static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();
		private static readonly Dictionary<Type, bool> s_PlainValue = new Dictionary<Type, bool>();

		private static bool IsEngineRoot(Type t)
			=> t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
			|| t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)
			|| t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);

		/// <summary>The serialized fields of a type, base class fields first.</summary>
		internal static SerializedField[] Fields(Type type)
		{
			if (s_Fields.TryGetValue(type, out SerializedField[] found))
				return found;
			var chain = new List<Type>();
			for (Type t = type; t != null && !IsEngineRoot(t); t = t.BaseType)
				chain.Insert(0, t);
			var list = new List<SerializedField>();
			foreach (Type t in chain)
			{
				bool engine = t.Assembly == s_EngineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					string name = f.Name;
					bool backing = name.StartsWith("<", StringComparison.Ordinal) && name.EndsWith(">k__BackingField", StringComparison.Ordinal);
					if (backing)
						name = name.Substring(1, name.IndexOf('>') - 1);
					bool marked = f.IsDefined(typeof(SerializeField), false);
					if (!engine && (f.IsInitOnly || !(marked || (f.IsPublic && !backing))))
						continue;
					if (!IsSerializable(f.FieldType))
						continue;
					list.Add(new SerializedField { Name = name, Field = f });
				}
			}
			return s_Fields[type] = list.ToArray();
		}

		internal static SerializedField Find(Type type, string name)
		{
			if (!s_ByName.TryGetValue(type, out Dictionary<string, SerializedField> map))
			{
				map = new Dictionary<string, SerializedField>();
				foreach (SerializedField f in Fields(type))
					map[f.Name] = f;
				s_ByName[type] = map;
			}
			map.TryGetValue(name, out SerializedField found);
			return found;
		}

		internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

		internal static bool IsSerializable(Type t)
		{
			if (s_Serializable.TryGetValue(t, out bool known))
				return known;
			s_Serializable[t] = false;
			bool result;
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum)
				result = t != typeof(IntPtr) && t != typeof(UIntPtr);
			else if (typeof(Object).IsAssignableFrom(t))
				result = true;
			else if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
			{
				Type e = ElementType(t);
				result = !e.IsArray && !IsList(e) && IsSerializable(e);
			}
			else if (t.IsInterface || t.IsAbstract || t.IsPointer || t.IsArray || typeof(Delegate).IsAssignableFrom(t) || t.ContainsGenericParameters)
				result = false;
			else if (t.Assembly == s_EngineAssembly)
				result = true;
			else
				result = t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly
					&& !(t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal));
			return s_Serializable[t] = result;
		}

		/// <summary>A struct whose serialized state is all plain values (copied as a whole).</summary>
		private static bool IsPlainValue(Type t)
		{
			if (s_PlainValue.TryGetValue(t, out bool known))
				return known;
			s_PlainValue[t] = true;
			bool plain = true;
			foreach (SerializedField f in Fields(t))
			{
				Type ft = f.Type;
				if (!(ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || (ft.IsValueType && IsPlainValue(ft))))
				{
					plain = false;
					break;
				}
			}
			return s_PlainValue[t] = plain;
		}

		/// <summary>A new instance with its field initialisers run where a parameterless constructor exists.</summary>
		internal static object Construct(Type t)
		{
			if (t.IsValueType)
				return Activator.CreateInstance(t);
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
				return ctor.Invoke(null);
			object o = RuntimeHelpers.GetUninitializedObject(t);
			(o as Object)?.AssignNewInstanceID();
			return o;
		}

		/// <summary>
		/// A deep copy of a serialized value of the declared type: Object references are mapped through remap (when
		/// they point inside the copied hierarchy) or kept; arrays, lists and serializable classes are copied.
		/// </summary>
		internal static object Copy(object value, Type declared, Dictionary<Object, Object> remap, int depth)
		{
			if (value == null)
				return null;
			if (value is Object o)
				return remap != null && remap.TryGetValue(o, out Object mapped) ? mapped : o;
			if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string))
				return value;
			if (declared.IsArray)
			{
				var source = (Array)value;
				Type e = declared.GetElementType();
				Array copy = Array.CreateInstance(e, source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(Copy(source.GetValue(i), e, remap, depth), i);
				return copy;
			}
			if (IsList(declared))
			{
				var source = (IList)value;
				Type e = declared.GetGenericArguments()[0];
				var copy = (IList)Activator.CreateInstance(declared);
				foreach (object item in source)
					copy.Add(Copy(item, e, remap, depth));
				return copy;
			}
			if (declared.IsValueType && IsPlainValue(declared))
				return value;
			if (depth > 10)
				return declared.IsValueType ? value : null;
			object target = Construct(declared);
			CopyFields(declared, value, target, remap, depth + 1);
			return target;
		}

		internal static void CopyFields(Type type, object source, object target, Dictionary<Object, Object> remap, int depth)
		{
			foreach (SerializedField f in Fields(type))
				f.Field.SetValue(target, Copy(f.Field.GetValue(source), f.Type, remap, depth));
			FillDefaults(target, depth);
		}

		/// <summary>
		/// Unity's serializer never leaves a serialized field of a game type null: strings become "", arrays and lists
		/// empty, [Serializable] classes new instances (to a limited depth, as Unity does).
		/// </summary>
		internal static void FillDefaults(object target, int depth = 0)
		{
			if (target == null || depth > 7 || target.GetType().Assembly == s_EngineAssembly)
				return;
			foreach (SerializedField f in Fields(target.GetType()))
			{
				if (f.Field.GetValue(target) != null)
					continue;
				Type t = f.Type;
				if (t == typeof(string))
					f.Field.SetValue(target, "");
				else if (t.IsArray)
					f.Field.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (IsList(t))
					f.Field.SetValue(target, Activator.CreateInstance(t));
				else if (!t.IsValueType && !typeof(Object).IsAssignableFrom(t) && t.Assembly != s_EngineAssembly)
				{
					object value = Construct(t);
					FillDefaults(value, depth + 1);
					f.Field.SetValue(target, value);
				}
			}
		}
	}
}
