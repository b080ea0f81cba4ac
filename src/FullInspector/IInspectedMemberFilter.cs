namespace FullInspector {
    /// <summary>
    /// Each overload answers for one member kind, either properties or methods, so both must be
    /// implemented.
    /// </summary>
    public interface IInspectedMemberFilter {
        /// <summary>
        /// Whether the given property is of interest to the inspector.
        /// </summary>
        bool IsInterested(InspectedProperty property);

        /// <summary>
        /// Whether the given method is of interest to the inspector.
        /// </summary>
        bool IsInterested(InspectedMethod method);
    }
}
