// Stand-in for the "Better Streaming Assets" package (global static class): it reads the streaming assets from
// inside an Android APK. Here they are a plain folder, so there is nothing to prepare.
public static class BetterStreamingAssets
{
	public static void Initialize()
	{
	}
}
