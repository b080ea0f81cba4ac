namespace FullSerializer {
    /// <summary>
    /// Controls which members of a type are serialized.
    /// </summary>
    public enum fsMemberSerialization {
        /// <summary>
        /// OptIn is zero, so an unset value defaults to opt-in.
        /// </summary>
        OptIn,
        OptOut,
        Default
    }
}
