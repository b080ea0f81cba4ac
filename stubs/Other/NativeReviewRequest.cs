// Stand-in for the NativeReviewRequest bridge: no other app is installed here, so no app URL can be opened. Not the real library.
public static class NativeReviewRequest
{
    /// <summary>Whether an installed app handles the URL (scheme or store id): never, here.</summary>
    public static bool CanOpenUrl(string url)
    {
        return false;
    }
}
