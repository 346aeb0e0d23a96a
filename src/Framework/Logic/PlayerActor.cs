using UnityEngine;

namespace Framework.Logic
{
	/// <summary>
	/// Player actor.
	/// </summary>
	[AddComponentMenu("")]
	public class PlayerActor : LogicActor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Framework.Logic.PlayerActor"/> class.
		/// </summary>
		public PlayerActor()
		{
			if (string.IsNullOrEmpty(this.name))
				this.name = "Player";
		}

		/// <summary>
		/// Always null, so actions that need an object get nothing from this actor.
		/// </summary>
		public override GameObject Instance 
		{ 
			get
			{
				return null;
			}
			// The value cannot be assigned; the getter ignores any value.
			set
			{ 
				// Nothing
			}
		}
	}
}
