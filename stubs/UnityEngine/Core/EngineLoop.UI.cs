// Stand-in host API (not a Unity name), the UI part of EngineLoop: a tap on a named UI object, delivered as Unity's
// event system would after a raycast hit that object. The press goes to the nearest object up the parent chain with
// an IPointerDownHandler (or, failing one, with an IPointerClickHandler); the click goes to the nearest
// IPointerClickHandler owner if that is the pressed object, as Unity requires. Each event reaches every enabled
// handler component of that object; an exception in a handler is logged and the tap goes on, as in Unity.
// On an object with a collider the tap is also a mouse click: its behaviours get OnMouseUpAsButton.
// Drags: the left button pressed with MouseDown(over) picks the nearest IDragHandler owner up from the object under
// the pointer (the host names it: no raycasts); each frame, once the pointer has left the press point, that object
// gets OnBeginDrag, then OnDrag at each move, and OnEndDrag at the release (every enabled handler component of it).
// GUI buttons (GUI.Button in OnGUI) are pressed by their label: ClickGUI.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private static GameObject s_DragOwner;
		private static PointerEventData s_Drag;
		private static bool s_Dragging;

		/// <summary>
		/// Taps the active object found by GameObject.Find (a name or a path "A/B"); with a number, the number-th
		/// of the active objects so named, in creation order.
		/// </summary>
		public static bool Click(string objectName, int number = 1)
		{
			foreach (GameObject target in GameObject.FindAll(objectName))
				if (--number == 0)
					return Click(target);
			return false;
		}

		/// <summary>
		/// Presses the GUI button drawn with that label (its lines joined by spaces) in the last OnGUI pass: the next
		/// pass answers it. False when no such button was drawn.
		/// </summary>
		public static bool ClickGUI(string label)
		{
			if (!GUI.s_Buttons.Contains(label))
				return false;
			GUI.s_Press = label;
			return true;
		}

		/// <summary>The labels of the GUI buttons drawn in the last OnGUI pass.</summary>
		public static IEnumerable<string> GUIButtons => GUI.s_Buttons;

		/// <summary>Presses the left button with the pointer over a UI object; moving the pointer then drags it.</summary>
		public static void MouseDown(GameObject over)
		{
			MouseDown(0);
			s_DragOwner = over != null && over.activeInHierarchy && ReceivesRaycasts(over) ? HandlerOwner<IDragHandler>(over) : null;
			s_Dragging = false;
			s_Drag = new PointerEventData
			{
				button = PointerEventData.InputButton.Left,
				position = Input.s_MousePosition,
				pressPosition = Input.s_MousePosition
			};
		}

		/// <summary>Sends the drag events of this frame, as Unity's event system does from the mouse it reads.</summary>
		private static void SendDragEvents()
		{
			if (s_DragOwner == null)
				return;
			GameObject owner = s_DragOwner;
			bool moved = (Vector2)Input.mousePosition != s_Drag.position;
			s_Drag.position = Input.mousePosition;
			if (moved && !s_Dragging)
			{
				s_Dragging = true;
				Send<IBeginDragHandler>(owner, h => h.OnBeginDrag(s_Drag));
			}
			if (moved)
				Send<IDragHandler>(owner, h => h.OnDrag(s_Drag));
			if (!Input.GetMouseButton(0))
			{
				s_DragOwner = null;
				if (s_Dragging)
					Send<IEndDragHandler>(owner, h => h.OnEndDrag(s_Drag));
			}
		}

		/// <summary>
		/// Taps the object with the left button at its position. False when it is inactive, a CanvasGroup above it
		/// blocks raycasts, or no handler received the press or the click.
		/// </summary>
		public static bool Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy || !ReceivesRaycasts(target))
				return false;
			Vector3 at = target.transform.position;
			PointerEventData data = new PointerEventData
			{
				button = PointerEventData.InputButton.Left,
				position = new Vector2(at.x, at.y),
				pressPosition = new Vector2(at.x, at.y)
			};

			bool handled = false;
			GameObject pressed = HandlerOwner<IPointerDownHandler>(target);
			if (pressed != null)
				handled = Send<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
			else
				pressed = HandlerOwner<IPointerClickHandler>(target);

			// The release is looked up again: the press may have changed what sits under the pointer.
			if (pressed != null && target.activeInHierarchy && HandlerOwner<IPointerClickHandler>(target) == pressed)
				handled |= Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
			if (target.GetComponent<Collider>() != null)
				handled |= Send<MonoBehaviour>(target, MouseUpAsButton);
			return handled;
		}

		private static void MouseUpAsButton(MonoBehaviour behaviour)
		{
			MethodInfo message = behaviour.GetType().GetMethod("OnMouseUpAsButton", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (message != null)
				message.Invoke(behaviour, null);
		}

		private static bool ReceivesRaycasts(GameObject target)
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.blocksRaycasts)
					return false;
			}
			return true;
		}

		private static GameObject HandlerOwner<T>(GameObject target) where T : class
		{
			for (Transform t = target.transform; t != null; t = t.parent)
				foreach (Component component in t.GetComponents<Component>())
					if (component is T && Receives(component))
						return t.gameObject;
			return null;
		}

		private static bool Receives(Component component)
		{
			Behaviour behaviour = component as Behaviour;
			return component != null && (behaviour == null || behaviour.isActiveAndEnabled);
		}

		private static bool Send<T>(GameObject owner, Action<T> call) where T : class
		{
			bool sent = false;
			foreach (Component component in owner.GetComponents<Component>())
			{
				T handler = component as T;
				if (handler == null || !Receives(component))
					continue;
				sent = true;
				try
				{
					call(handler);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return sent;
		}
	}
}
