namespace Framework.Variable
{
	/// <summary>
	/// The kind of value a VariableContainer holds.
	/// </summary>
	public enum VariableType
	{
		Bool,
		Integer,
		Float,
		String,
		Vector2,
		Vector3,
		Vector4,
		Color,
		Rect,
		Bounds,
	}
}
