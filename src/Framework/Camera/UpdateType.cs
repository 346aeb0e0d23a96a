namespace Framework.Camera
{
	/// <summary>
	/// Unity loop in which a camera is updated.
	/// </summary>
	public enum UpdateType
	{
		Update,
		LateUpdate,
		FixedUpdate
	}
}
