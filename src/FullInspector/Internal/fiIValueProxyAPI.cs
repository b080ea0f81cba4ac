namespace FullInspector.Internal {
    /// <summary>
    /// Defines the API for a value proxy.
    /// </summary>
    public interface fiIValueProxyAPI {
        /// <summary>
        /// The stored value.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Save the metadata associated with this proxy.
        /// </summary>
        void SaveState();

        /// <summary>
        /// Load the metadata associated with this proxy.
        /// </summary>
        void LoadState();
    }
}
