namespace FullInspector {
    /// <summary>
    /// This interface provides a mechanism to take advantage of the entire full serializer/inspector
    /// API. This allows you to do all levels of preprocessing before serialization/deserization and
    /// should be used, for instance, when you need to set values, add/remove items, etc. from your
    /// inspected objects.
    ///
    /// Do not do any expensive operations in these methods. They are run quite frequently.
    /// </summary>
    public interface fiSettingsProcessor {
        /// <summary>
        /// The function that will be called when the processor should execute. Implementations
        /// of this interface are DI instantiated.
        /// </summary>
        void Process();
    }
}
