// Stand-in for Stan's Assets Android Native (SA.Android.Social): the namespace only; the game imports it and uses nothing from it. Not the real library.
namespace SA.Android.Social
{
    /// <summary>Holds the namespace (a namespace with no type cannot be imported).</summary>
    internal static class SocialNamespace
    {
    }
}
