/*
 * Actor holding a game object assigned at runtime in an unserialized field; its Enable does
 * nothing.
 */
using Framework.Logic;
using UnityEngine;

namespace Framework.Logic
{
	public class GlobalActor : LogicActor 
	{
		protected GameObject instance;

		public override GameObject Instance 
		{ 
			get
			{
				return this.instance;
			}
			set
			{ 
				this.instance = value;
			}
		}

		public override void Enable()
		{
		}
	}
}
