// Stand-in for the Rewired input package's namespace. The game only imports `Rewired` and calls none of its members,
// so this marker type exists only so that the import resolves.
namespace Rewired
{
	public static class ReInput
	{
	}
}
