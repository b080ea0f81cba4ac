namespace FullInspector {
    /// <summary>
    /// Allows types to be notified when certain serialization events occur. For instance, you
    /// may want to remove enumerable values that are null, or initialize values in OnAfterDeserialize
    /// that you did not serialize.
    ///
    /// Note that every serialization/deserialization operation in FullInspector happens frequently,
    /// so you should not do any costly operations in these methods.
    /// </summary>
    public interface ISerializationCallbacks {
        /// <summary>
        /// Called just before serialization of this object occurs.
        /// </summary>
        void OnBeforeSerialize();

        /// <summary>
        /// Called immediately after serialization.
        /// </summary>
        void OnAfterSerialize();

        /// <summary>
        /// Called just before deserialization of this object occurs.
        /// </summary>
        void OnBeforeDeserialize();

        /// <summary>
        /// Called immediately after deserialization.
        /// </summary>
        void OnAfterDeserialize();
    }
}
