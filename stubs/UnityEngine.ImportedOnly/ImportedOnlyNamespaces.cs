// Stand-in for UnityEngine.iOS, UnityEngine.SocialPlatforms, UnityEngine.Rendering and UnityEngine.Serialization: the game only imports these namespaces, so each holds one internal placeholder type. Not the real library.
namespace UnityEngine.iOS
{
    internal static class ImportedOnlyPlaceholder
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class ImportedOnlyPlaceholder
    {
    }
}

namespace UnityEngine.Rendering
{
    internal static class ImportedOnlyPlaceholder
    {
    }
}

namespace UnityEngine.Serialization
{
    internal static class ImportedOnlyPlaceholder
    {
    }
}
