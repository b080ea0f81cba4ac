namespace FullInspector {
    /// <summary>
    /// Decorate your inspector attributes (tkInspectorAttribute, tkControlProcessorAttribute,
    /// and tkEditorProcessorAttribute) to indicate that the ordering of your attribute within
    /// the inspector. The default ordering is 0.0.
    /// </summary>
    public interface IInspectorAttributeOrder {
        /// <summary>
        /// The order of this attribute which we should run it in
        /// </summary>
        double Order { get; }
    }
}
