using System.Collections.Generic;

namespace FullInspector {
    /// <summary>
    /// Collections/dictionaries/multidimensional arrays do not directly have attribute information
    /// on the collection itself. However, there may be instances where you want to attach some
    /// metadata information to a collection in general. An example of a case where you might want
    /// to do this is when you are implementing a custom collection in the serializer, and would
    /// like to change the behavior of the fiGraphMetadata for the collection.
    /// </summary>
    public interface fiICollectionAttributeProvider {
        /// <summary>
        /// A list of extra attributes to apply to the collection.
        /// </summary>
        IEnumerable<object> GetAttributes();
    }
}
