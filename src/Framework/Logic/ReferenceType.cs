namespace Framework.Logic
{
	/// <summary>
	/// How a LogicReference finds its object: through an actor, a saved object id, or a direct
	/// link.
	/// </summary>
	public enum ReferenceType
	{
		Actor,
		Reference,
		Literal
	}
}
