// Stand-in for Full Inspector: the editor-side types that the game's copied Full Inspector interfaces name; empty, as no editor runs here. Not the real library.
namespace FullInspector
{
    public class InspectedProperty
    {
    }

    public class InspectedMethod
    {
    }

    public class tkControlEditor
    {
    }

    public class fiGraphMetadata
    {
    }
}

namespace FullInspector.Internal
{
    public class fiUnityObjectReference
    {
    }
}
