using UnityEngine;

using FullSerializer;
using FullInspector.Internal;
using FullInspector;


namespace FullInspector {
    // Wrapper struct around a fiGraphMetadata instance
    public struct fiGraphMetadataChild {
		/// <summary>
		/// A reference field in a struct, so it is null when default-constructed.
		/// </summary>
		public fiGraphMetadata Metadata;
    }
}
