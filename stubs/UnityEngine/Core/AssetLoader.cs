// Stand-in for Unity's asset deserialization (Unity engine): reads the JSON asset format of the project (see
// shared DESIGN "Assets").
//   ScriptableObject: {"type": "Full.Type.Name", "fields": {...}}  (constructed, fields set, then Awake/OnEnable)
//   Prefab: {"name", "active", "layer", "tag", "components": [{"type", "enabled", "fields"}], "children": [...]}
//     A Transform/RectTransform entry sets its public properties (localPosition, localRotation, localEulerAngles,
//     localScale, sizeDelta, anchorMin ...). Components named by [RequireComponent] are added if missing.
//   Field values: numbers, strings, booleans, enums by name, Vector2/3/4, Quaternion, Color, Rect (and any engine
//   struct with a constructor of that many floats) as number arrays, arrays and List<T> as arrays, serializable
//   classes/structs as objects. References: {"asset": "path"} (a prefab gives its root GameObject, or its component
//   when the field is a component type or "component" names one), {"ref": "Child/Grandchild"} inside the same prefab
//   ("" = root, optional "component"), {"blank": "name"} a blank placeholder of the field's type.
// A loaded prefab is an asset: outside the scene, no messages, not found by Find; Instantiate puts copies in the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class AssetLoader
	{
		private sealed class Context
		{
			internal string File;
			internal GameObject Root;
		}

		private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		private static bool s_AssembliesLoaded;

		internal static Object Load(string file, string name, Action<Object> cache)
		{
			var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			JsonDocument parsed;
			try
			{
				parsed = JsonDocument.Parse(File.ReadAllText(file), options);
			}
			catch (JsonException e)
			{
				throw new InvalidDataException(file + ": " + e.Message);
			}
			using (JsonDocument doc = parsed)
			{
				JsonElement root = doc.RootElement;
				var ctx = new Context { File = file };
				if (root.ValueKind != JsonValueKind.Object)
					throw Error(ctx, "the asset is not a JSON object");
				if (root.TryGetProperty("type", out JsonElement typeName) && !root.TryGetProperty("components", out _))
					return LoadScriptableObject(root, typeName, name, ctx, cache);
				return LoadPrefab(root, name, ctx, cache);
			}
		}

		private static Object LoadScriptableObject(JsonElement root, JsonElement typeName, string name, Context ctx, Action<Object> cache)
		{
			foreach (JsonProperty p in root.EnumerateObject())
				if (p.Name != "type" && p.Name != "fields")
					throw Error(ctx, "unknown key '" + p.Name + "' in a ScriptableObject asset");
			Type type = ResolveType(typeName.GetString(), ctx);
			if (!typeof(ScriptableObject).IsAssignableFrom(type))
				throw Error(ctx, type.FullName + " is not a ScriptableObject");
			ScriptableObject so = ScriptableObject.CreateRaw(type);
			if (so == null)
				throw Error(ctx, "cannot create " + type.FullName);
			so.m_Name = name;
			cache(so);
			if (root.TryGetProperty("fields", out JsonElement fields))
				SetFields(so, fields, ctx);
			ScriptableObject.SendCreated(so);
			return so;
		}

		private static Object LoadPrefab(JsonElement root, string name, Context ctx, Action<Object> cache)
		{
			var pending = new List<KeyValuePair<Component, JsonElement>>();
			GameObject go = Build(root, null, name, ctx, pending);
			ctx.Root = go;
			cache(go);
			foreach (var p in pending)
			{
				if (p.Key is Transform t)
					SetTransform(t, p.Value, ctx);
				else
					SetFields(p.Key, p.Value, ctx);
			}
			SetAssetActivation(go, true);
			return go;
		}

		private static void SetAssetActivation(GameObject go, bool parentActive)
		{
			go.m_ActiveInHierarchy = parentActive && go.m_ActiveSelf;
			foreach (Transform child in go.m_Transform.m_Children)
				SetAssetActivation(child.m_GameObject, go.m_ActiveInHierarchy);
		}

		private static GameObject Build(JsonElement e, Transform parent, string defaultName, Context ctx, List<KeyValuePair<Component, JsonElement>> pending)
		{
			if (e.ValueKind != JsonValueKind.Object)
				throw Error(ctx, "a prefab node is not a JSON object");
			string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
			var go = new GameObject(name, true, false);
			EngineLoop.RegisterAsset(go);
			if ((object)parent != null)
			{
				go.m_Transform.m_Parent = parent;
				parent.m_Children.Add(go.m_Transform);
			}
			foreach (JsonProperty p in e.EnumerateObject())
			{
				switch (p.Name)
				{
					case "name":
						break;
					case "active":
						go.m_ActiveSelf = p.Value.GetBoolean();
						break;
					case "layer":
						go.layer = p.Value.GetInt32();
						break;
					case "tag":
						go.tag = p.Value.GetString();
						break;
					case "components":
						foreach (JsonElement c in p.Value.EnumerateArray())
							AddComponent(go, c, ctx, pending);
						break;
					case "children":
						foreach (JsonElement child in p.Value.EnumerateArray())
							Build(child, go.m_Transform, "GameObject", ctx, pending);
						break;
					default:
						throw Error(ctx, "unknown key '" + p.Name + "' on prefab object '" + name + "'");
				}
			}
			foreach (Component c in go.m_Components.ToArray())
				go.AddRequiredComponents(c.GetType(), false);
			return go;
		}

		private static void AddComponent(GameObject go, JsonElement e, Context ctx, List<KeyValuePair<Component, JsonElement>> pending)
		{
			if (!e.TryGetProperty("type", out JsonElement typeName))
				throw Error(ctx, "a component of '" + go.m_Name + "' has no type");
			Type type = ResolveType(typeName.GetString(), ctx);
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw Error(ctx, type.FullName + " is not a component type");
			Component c = go.AddComponentInternal(type, false);
			if (c == null)
				throw Error(ctx, "cannot add " + type.FullName + " to '" + go.m_Name + "'");
			foreach (JsonProperty p in e.EnumerateObject())
			{
				switch (p.Name)
				{
					case "type":
						break;
					case "enabled":
						SetEnabled(c, p.Value.GetBoolean(), ctx);
						break;
					case "fields":
						pending.Add(new KeyValuePair<Component, JsonElement>(c, p.Value));
						break;
					default:
						throw Error(ctx, "unknown key '" + p.Name + "' on component " + type.FullName + " of '" + go.m_Name + "'");
				}
			}
		}

		private static void SetEnabled(Component c, bool enabled, Context ctx)
		{
			if (c is Behaviour b)
			{
				b.m_Enabled = enabled;
				return;
			}
			PropertyInfo p = c.GetType().GetProperty("enabled", BindingFlags.Instance | BindingFlags.Public);
			if (p == null || !p.CanWrite)
				throw Error(ctx, c.GetType().FullName + " has no 'enabled'");
			p.SetValue(c, enabled);
		}

		private static void SetTransform(Transform t, JsonElement fields, Context ctx)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				PropertyInfo prop = t.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
				if (prop == null || !prop.CanWrite || prop.Name == "parent" || prop.Name == "name" || prop.Name == "tag")
					throw Error(ctx, "unknown field '" + p.Name + "' on " + t.GetType().FullName + " of '" + t.m_GameObject.m_Name + "'");
				prop.SetValue(t, Convert(p.Value, prop.PropertyType, ctx, p.Name));
			}
		}

		private static void SetFields(object target, JsonElement fields, Context ctx)
		{
			if (fields.ValueKind != JsonValueKind.Object)
				throw Error(ctx, "the fields of " + target.GetType().FullName + " are not a JSON object");
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				SerializedField f = Serializer.Find(target.GetType(), p.Name);
				// A name that matches no serialized field throws here. Unity's serializer instead
				// drops stored data that matches no field and goes on loading.
				if (f == null)
					throw Error(ctx, "unknown field '" + p.Name + "' on " + target.GetType().FullName);
				f.Field.SetValue(target, Convert(p.Value, f.Type, ctx, p.Name));
			}
		}

		private static object Convert(JsonElement v, Type t, Context ctx, string field)
		{
			try
			{
				return ConvertValue(v, t, ctx, field);
			}
			catch (Exception e) when (!(e is InvalidDataException))
			{
				throw Error(ctx, "field '" + field + "': cannot read " + v.GetRawText() + " as " + t.FullName + " (" + e.Message + ")");
			}
		}

		private static object ConvertValue(JsonElement v, Type t, Context ctx, string field)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (typeof(Object).IsAssignableFrom(t))
				return ConvertReference(v, t, ctx, field);
			if (t == typeof(string))
				return v.GetString();
			if (t == typeof(bool))
				return v.GetBoolean();
			if (t.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(char))
				return v.GetString()[0];
			if (t.IsPrimitive)
				return v.TryGetInt64(out long l) && t != typeof(float) && t != typeof(double)
					? System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture)
					: System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t.IsArray || Serializer.IsList(t))
			{
				if (v.ValueKind != JsonValueKind.Array)
					throw Error(ctx, "field '" + field + "' expects a JSON array");
				Type e = Serializer.ElementType(t);
				var items = new List<object>();
				foreach (JsonElement item in v.EnumerateArray())
					items.Add(Convert(item, e, ctx, field));
				if (t.IsArray)
				{
					Array array = Array.CreateInstance(e, items.Count);
					for (int i = 0; i < items.Count; i++)
						array.SetValue(items[i], i);
					return array;
				}
				var list = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (object item in items)
					list.Add(item);
				return list;
			}
			if (v.ValueKind == JsonValueKind.Array && t.IsValueType)
				return FromNumbers(v, t, ctx, field);
			if (v.ValueKind == JsonValueKind.Number)
			{
				MethodInfo implicitOp = t.GetMethod("op_Implicit", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(int) }, null);
				if (implicitOp != null && implicitOp.ReturnType == t)
					return implicitOp.Invoke(null, new object[] { v.GetInt32() });
			}
			if (v.ValueKind == JsonValueKind.Object && Serializer.IsSerializable(t))
			{
				object instance = Serializer.Construct(t);
				Serializer.FillDefaults(instance);
				SetFields(instance, v, ctx);
				return instance;
			}
			throw Error(ctx, "field '" + field + "': cannot read " + v.GetRawText() + " as " + t.FullName);
		}

		/// <summary>A struct from a number array: the constructor taking that many floats (a Color may omit alpha).</summary>
		private static object FromNumbers(JsonElement v, Type t, Context ctx, string field)
		{
			var numbers = new List<object>();
			foreach (JsonElement n in v.EnumerateArray())
				numbers.Add((float)n.GetDouble());
			if (t == typeof(Color) && numbers.Count == 3)
				numbers.Add(1f);
			var types = new Type[numbers.Count];
			for (int i = 0; i < types.Length; i++)
				types[i] = typeof(float);
			ConstructorInfo ctor = t.GetConstructor(types);
			if (ctor == null)
				throw Error(ctx, "field '" + field + "': " + t.FullName + " cannot be made from " + numbers.Count + " numbers");
			return ctor.Invoke(numbers.ToArray());
		}

		private static object ConvertReference(JsonElement v, Type t, Context ctx, string field)
		{
			if (v.ValueKind != JsonValueKind.Object)
				throw Error(ctx, "field '" + field + "' expects a reference object ({\"asset\"}, {\"ref\"} or {\"blank\"})");
			string component = v.TryGetProperty("component", out JsonElement c) ? c.GetString() : null;
			if (v.TryGetProperty("asset", out JsonElement asset))
			{
				Object loaded = Resources.LoadAsset(asset.GetString());
				if (loaded == null)
					throw Error(ctx, "field '" + field + "': missing asset '" + asset.GetString() + "'");
				return Pick(loaded, t, component, ctx, field);
			}
			if (v.TryGetProperty("ref", out JsonElement path))
			{
				if ((object)ctx.Root == null)
					throw Error(ctx, "field '" + field + "': {\"ref\"} is only valid inside a prefab");
				Transform target = path.GetString().Length == 0 ? ctx.Root.m_Transform : ctx.Root.m_Transform.Find(path.GetString());
				if ((object)target == null)
					throw Error(ctx, "field '" + field + "': no object at '" + path.GetString() + "' in the prefab");
				return Pick(target.m_GameObject, t, component, ctx, field);
			}
			if (v.TryGetProperty("blank", out JsonElement blank))
				return Blank(t, blank.GetString(), ctx, field);
			throw Error(ctx, "field '" + field + "' expects {\"asset\"}, {\"ref\"} or {\"blank\"}");
		}

		private static Object Pick(Object found, Type t, string component, Context ctx, string field)
		{
			GameObject go = found as GameObject ?? (found as Component)?.m_GameObject;
			if (component != null)
			{
				Type ct = ResolveType(component, ctx);
				Component picked = (object)go == null ? null : go.GetComponent(ct);
				if ((object)picked == null)
					throw Error(ctx, "field '" + field + "': no " + component + " on '" + found.m_Name + "'");
				found = picked;
			}
			if (t.IsInstanceOfType(found))
				return found;
			if ((object)go != null && typeof(Component).IsAssignableFrom(t))
			{
				Component picked = go.GetComponent(t);
				if ((object)picked != null)
					return picked;
			}
			if ((object)go != null && t == typeof(GameObject))
				return go;
			throw Error(ctx, "field '" + field + "': '" + found.name + "' is not a " + t.FullName);
		}

		private static Object Blank(Type t, string name, Context ctx, string field)
		{
			if (t.IsAbstract || typeof(Component).IsAssignableFrom(t))
				throw Error(ctx, "field '" + field + "': cannot make a blank " + t.FullName);
			Object blank;
			if (t == typeof(GameObject))
				blank = new GameObject(name, true, false);
			else if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				ScriptableObject so = ScriptableObject.CreateRaw(t);
				so.m_Name = name;
				ScriptableObject.SendCreated(so);
				blank = so;
			}
			else
				blank = (Object)Serializer.Construct(t);
			blank.m_Name = name;
			return blank;
		}

		/// <summary>A type by full name ("Ns.Outer+Inner"; "Ns.Outer.Inner" also works) over all the program's assemblies.</summary>
		private static Type ResolveType(string name, Context ctx)
		{
			Type t = FindType(name);
			if (t == null)
				throw Error(ctx, "unknown type '" + name + "'");
			return t;
		}

		private static Type FindType(string name)
		{
			if (name == null)
				return null;
			if (s_Types.TryGetValue(name, out Type known))
				return known;
			Type t = Search(name);
			if (t == null && !s_AssembliesLoaded)
			{
				s_AssembliesLoaded = true;
				LoadAssembliesBesideProgram();
				t = Search(name);
			}
			if (t != null)
				s_Types[name] = t;
			return t;
		}

		private static Type Search(string name)
		{
			for (string candidate = name; ;)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = a.GetType(candidate, false);
					if (t != null)
						return t;
				}
				int dot = candidate.LastIndexOf('.');
				if (dot < 0)
					return null;
				candidate = candidate.Substring(0, dot) + "+" + candidate.Substring(dot + 1);
			}
		}

		private static void LoadAssembliesBesideProgram()
		{
			foreach (string dll in Directory.EnumerateFiles(AppContext.BaseDirectory, "*.dll"))
			{
				try
				{
					AssemblyName an = AssemblyName.GetAssemblyName(dll);
					Assembly.Load(an);
				}
				catch (Exception)
				{
					// Not a loadable managed assembly: nothing of ours lives there.
				}
			}
		}

		private static InvalidDataException Error(Context ctx, string message) => new InvalidDataException(ctx.File + ": " + message);
	}
}
