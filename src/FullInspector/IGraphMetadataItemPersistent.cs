namespace FullInspector {
    /// <summary>
    /// Once disabled, FullInspector will ask if the property should be serialized or not. If
    /// the property should not be serialized, it will be thrown away.
    ///
    /// For instance, you could do a check to see if a reference is still valid. If it is not valid,
    /// you could throw away the serialized data as you no longer need it.
    ///
    /// FullInspector will not keep the item around any longer than that -- so do not access
    /// the item past the point that you implement this inteface.
    /// </summary>
    public interface IGraphMetadataItemPersistent {
        /// <summary>
        /// Called after the item has been disabled. It is not valid for use after this
        /// point. Return true if you want to save the item, and false if you want to
        /// discard it.
        /// </summary>
        bool ShouldSerialize();
    }
}
