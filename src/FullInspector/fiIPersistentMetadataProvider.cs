using System;
using FullInspector.Internal;

namespace FullInspector {
    /// <summary>
    /// Provides access to the metadata attached when the `[InspectorData]` attribute is being used.
    /// </summary>
    public interface fiIPersistentMetadataProvider {
        /// <summary>
        /// Restores the metadta attached to the given target.
        /// </summary>
        void RestoreData(fiUnityObjectReference target);

        /// <summary>
        /// Resets the metadta attached to the given target.
        /// </summary>
        void Reset(fiUnityObjectReference target);

        /// <summary>
        /// The type of metadata that this provider provides access to. In general, this would
        /// be a type that derives from UnityEngine.Object.
        /// </summary>
        Type MetadataType { get; }
    }
}
