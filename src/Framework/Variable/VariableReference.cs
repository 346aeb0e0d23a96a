namespace Framework.Variable
{
	/// <summary>
	/// Where an operand comes from: another variable, or a value typed in the block.
	/// </summary>
	public enum VariableReference
	{
		Value,
		Variable,
	}
}
