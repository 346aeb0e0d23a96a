using UnityEngine;

namespace Framework.Logic
{
	/// <summary>
	/// Camera actor.
	/// </summary>
	[AddComponentMenu("")]
	public class CameraActor : LogicActor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Framework.Logic.CameraActor"/> class.
		/// </summary>
		public CameraActor()
		{
			// Keeps a name already set, such as one restored from serialized data.
			if (string.IsNullOrEmpty(this.name))
				this.name = "Camera";
		}

		public override GameObject Instance 
		{ 
			get
			{
				// Follows whichever camera is main at the time of reading, and is null when there
				// is none.
				return UnityEngine.Camera.main == null ? null : UnityEngine.Camera.main.gameObject;
			}
			set
			{ 
				// Do nothing
			}
		}
	}
}
