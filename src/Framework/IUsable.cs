namespace Framework
{
	/// <summary>
	/// Marks what the player can use (skills, abilities, powers).
	/// </summary>
	public interface IUsable
	{
	}
}
