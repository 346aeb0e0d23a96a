// Stand-in for Unity's Object.Instantiate (Unity engine). A GameObject is copied with its whole hierarchy: each
// component is constructed anew (field initialisers run) and gets deep copies of its serialized fields
// (Serialization.cs); references to objects inside the copied hierarchy are remapped to the copies. The copy is
// named "<name>(Clone)", placed in the scene, and its behaviours get Awake/OnEnable (if active) and later Start.
// Instantiating a component copies its GameObject and returns the matching component; a ScriptableObject is copied
// and gets Awake/OnEnable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.m_Destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			switch (original)
			{
				case GameObject go:
					return CloneHierarchy(go, setPose, position, rotation, out _);
				case Component c:
					CloneHierarchy(c.m_GameObject, setPose, position, rotation, out Dictionary<Object, Object> map);
					return map[c];
				case ScriptableObject so:
					ScriptableObject copy = ScriptableObject.CreateRaw(so.GetType());
					Serializer.CopyFields(so.GetType(), so, copy, null, 0);
					copy.m_Name = so.m_Name + "(Clone)";
					ScriptableObject.SendCreated(copy);
					return copy;
				default:
					Object clone = original.ShallowCopy();
					Serializer.CopyFields(original.GetType(), original, clone, null, 0);
					clone.m_Name = original.m_Name + "(Clone)";
					return clone;
			}
		}

		private static GameObject CloneHierarchy(GameObject original, bool setPose, Vector3 position, Quaternion rotation, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = Build(original, null, map, pairs);
			foreach (var pair in pairs)
				Serializer.CopyFields(pair.Key.GetType(), pair.Key, pair.Value, map, 0);
			root.m_Name = original.m_Name + "(Clone)";
			Transform t = root.m_Transform;
			if (setPose)
			{
				t.m_LocalPosition = position;
				t.m_LocalRotation = rotation;
			}
			else
			{
				t.m_LocalPosition = original.m_Transform.position;
				t.m_LocalRotation = original.m_Transform.rotation;
			}
			Register(root);
			Lifecycle.ActivateNewTree(root);
			return root;
		}

		private static GameObject Build(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.m_Name, false, false)
			{
				layer = source.layer,
				tag = source.tag,
				hideFlags = source.hideFlags,
				m_ActiveSelf = source.m_ActiveSelf,
			};
			map[source] = go;
			Transform st = source.m_Transform;
			if (st is RectTransform srt)
			{
				var rt = (RectTransform)go.AddComponentInternal(typeof(RectTransform), false);
				rt.m_AnchorMin = srt.m_AnchorMin;
				rt.m_AnchorMax = srt.m_AnchorMax;
				rt.m_AnchoredPosition = srt.m_AnchoredPosition;
				rt.m_SizeDelta = srt.m_SizeDelta;
				rt.m_Pivot = srt.m_Pivot;
			}
			Transform ct = go.m_Transform;
			ct.m_LocalPosition = st.m_LocalPosition;
			ct.m_LocalRotation = st.m_LocalRotation;
			ct.m_LocalScale = st.m_LocalScale;
			map[st] = ct;
			if ((object)parent != null)
			{
				ct.m_Parent = parent;
				parent.m_Children.Add(ct);
			}
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component copy;
				try
				{
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
				}
				catch (System.Reflection.TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
					continue;
				}
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				if (c is Behaviour b)
					((Behaviour)copy).m_Enabled = b.m_Enabled;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_Children)
				if (!child.m_GameObject.m_Destroyed)
					Build(child.m_GameObject, ct, map, pairs);
			return go;
		}

		private static void Register(GameObject go)
		{
			EngineLoop.Register(go);
			foreach (Transform child in go.m_Transform.m_Children)
				Register(child.m_GameObject);
		}
	}
}
