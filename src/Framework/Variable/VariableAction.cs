namespace Framework.Variable
{
	/// <summary>
	/// The operation VariableContainer.Modify applies. The "To" forms apply the source to the
	/// target's own value.
	/// </summary>
	public enum VariableAction
	{
		Set,
		Addition,
		AdditionTo,
		Substraction,
		SubstractionTo,
		Multiplication,
		MultiplicationTo,
		Division,
		DivisionTo,
	}
}
