namespace IXSARIA
{
	/// <summary>
	/// The move a tutorial track trigger asks for.
	/// </summary>
	public enum EFtueActionType
	{
		JUMP,
		SLIDE,
		CHANGE_LANE,
		SWAP,
		ABILITY,
		POWER,
		FURY,
		FLY,
		FLY_SWAP_LEFT,
		FLY_SWAP_RIGHT,
		BOSS
	}
}
