using UnityEngine;
using DebugView;

namespace Framework.Logic
{
	/// <summary>
	/// Global manager. Serves as an anchor point for the global actors.
	/// </summary>
	[AdvancedInspector]
	public class GlobalManager : Manager<GlobalManager>
	{
		[Inspect] public LogicActor[] globalActors;

		public static LogicActor[] GlobalActors 
		{ 
			get
			{ 
				// Loads the manager when none exists yet; this throws if loading still leaves no
				// instance.
				if (Instance == null)
					Universe.EditorLoad(typeof(GlobalManager));

				return Instance.globalActors; 
			} 
		}
	}
}
