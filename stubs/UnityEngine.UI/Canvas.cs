// Stand-in for UnityEngine.UI.CanvasScaler, ICanvasElement and CanvasUpdate (Unity engine). CanvasScaler is only
// looked up by type; ICanvasElement is implemented by the game's toggle (nothing here calls it back: the stand-in
// has no canvas rebuild pass).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		protected CanvasScaler()
		{
		}
	}

	/// <summary>The stage of a canvas rebuild; the game names no value.</summary>
	public enum CanvasUpdate
	{
	}

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		void LayoutComplete();
		void GraphicUpdateComplete();
	}
}
