// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData (Unity engine): the data handed to the
// UI event handlers. EngineLoop.Click builds one per tap (left button, position = the tapped object's position), a
// drag one per drag (press position and the mouse's current position).
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		/// <summary>Only the left button is named by the game (and sent by EngineLoop.Click).</summary>
		public enum InputButton
		{
			Left = 0
		}

		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public Camera pressEventCamera { get; set; }
	}
}
