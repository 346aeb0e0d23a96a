using DebugView;

namespace Framework.Logic
{
	/// <summary>
	/// Logic owner. Used when blocks are combined in more complex structure.
	/// </summary>
	public interface ILogicOwner
	{
		/// <summary>
		/// Gets the owner's actor.
		/// </summary>
		LogicActor Actor { get; }
		/// <summary>
		/// Gets the context actors.
		/// </summary>
		LogicActor[] AvailableActors { get; }
	}
}
