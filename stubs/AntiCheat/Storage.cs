// Stand-in for Code Stage Anti-Cheat Toolkit (Storage): the namespace only; the game imports it and uses nothing from it. Not the real library.
namespace CodeStage.AntiCheat.Storage
{
    /// <summary>Holds the namespace (a namespace with no type cannot be imported).</summary>
    internal static class StorageNamespace
    {
    }
}
