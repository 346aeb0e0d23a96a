using UnityEngine;

namespace Framework.Logic
{
	/// <summary>
	/// Self actor.
	/// </summary>
	[AddComponentMenu("")]
	public class SelfActor : LogicActor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Framework.Logic.SelfActor"/> class.
		/// </summary>
		public SelfActor()
		{
			if (string.IsNullOrEmpty(this.name))
				this.name = "Self";
		}

		/// <summary>
		/// Always the game object this actor component sits on.
		/// </summary>
		public override GameObject Instance 
		{ 
			get
			{
				return gameObject;
			}
			// Assigning is ignored so the actor can't be pointed elsewhere.
			set
			{ 
				// Do nothing
			}
		}
	}
}
