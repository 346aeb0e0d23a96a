using System;

/// <summary>
/// A cell of the runner's grid seen from the front: X the lane, Y the height.
/// </summary>
[Serializable]
public struct IntVector2
{
	public int X;
	public int Y;

	public IntVector2(int x, int y)
	{
		X = x;
		Y = y;
	}
}
