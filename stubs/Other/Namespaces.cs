// Stand-in for Easy Mobile and SimpleGeneral: their namespaces only; the game imports them and uses nothing from them. Not the real library.
namespace EasyMobile
{
    /// <summary>Holds the namespace (a namespace with no type cannot be imported).</summary>
    internal static class EasyMobileNamespace
    {
    }
}

namespace SimpleGeneral
{
    /// <summary>Holds the namespace (a namespace with no type cannot be imported).</summary>
    internal static class SimpleGeneralNamespace
    {
    }
}
