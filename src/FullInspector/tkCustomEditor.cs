namespace FullInspector {
    /// <summary>
    /// Implement this interface for a serializable type to change the editor used to edit it.
    /// You can use this instead of designing a `[CustomInspector(...)]` if you would prefer that.
    /// </summary>
    public interface tkCustomEditor {
        /// <summary>
        /// Provides the editor that this object uses.
        /// </summary>
        tkControlEditor GetEditor();
    }
}
