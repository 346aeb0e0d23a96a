namespace CharacterGeneration
{
	public enum Sex
	{
		Male,
		Female
	}

	public enum Race
	{
		Human,
		Alien
	}

	/// <summary>
	/// How the character faces the world; the description text names it ("a cheerful ...").
	/// </summary>
	public enum MindSet
	{
		cheerful,
		grumpy,
		shy
	}

	public enum hairType
	{
		Bald,
		Short,
		Long
	}

	/// <summary>
	/// The character's build; the description text names it.
	/// </summary>
	public enum BodyType
	{
		slim,
		athletic,
		stocky
	}

	public enum ClothingStyle
	{
		Casual,
		Formal,
		Sporty
	}
}
