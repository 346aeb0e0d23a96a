// Stand-in for the UnityEngine.EventSystems handler interfaces (Unity engine) that the game implements or calls.
// EngineLoop.Click delivers IPointerDownHandler then IPointerClickHandler; a mouse drag begun with
// EngineLoop.MouseDown(over) delivers the drag handlers; nothing sends submits.
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface ISubmitHandler
	{
		void OnSubmit(BaseEventData eventData);
	}
}
