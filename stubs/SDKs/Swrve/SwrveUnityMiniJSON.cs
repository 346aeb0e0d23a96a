// Stand-in for the SwrveUnityMiniJSON namespace of the Swrve Unity SDK. The game only imports it and calls none of
// its members, so this marker type exists only so that the import resolves.
namespace SwrveUnityMiniJSON
{
	public static class Json
	{
	}
}
