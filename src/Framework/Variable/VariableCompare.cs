namespace Framework.Variable
{
	/// <summary>
	/// How VariableContainer.Compare tests two values.
	/// </summary>
	public enum VariableCompare
	{
		Equal,
		NotEqual,
		Greater,
		GreaterOrEqual,
		Less,
		LessOrEqual,
	}
}
