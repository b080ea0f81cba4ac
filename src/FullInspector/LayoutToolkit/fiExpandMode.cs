namespace FullInspector.LayoutToolkit {
    /// <summary>
    /// Represents an expansion mode for a control.
    /// </summary>
    public enum fiExpandMode
    {
        /// <summary>
        /// Expand to use all of the available (unused) space.
        /// </summary>
        Expand, // set this to zero so it is the default value

        /// <summary>
        /// Do not expand.
        /// </summary>
        Fixed
    }
}
