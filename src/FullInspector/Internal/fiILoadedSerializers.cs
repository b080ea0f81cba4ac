using System;

namespace FullInspector.Internal {
    /// <summary>
    /// Provides access to the serializers that are loaded.
    /// </summary>
    public interface fiILoadedSerializers {
        /// <summary>
        /// The serializer provider that is used by default.
        /// </summary>
        Type DefaultSerializerProvider { get; }

        /// <summary>
        /// Every serializer provider that is loaded.
        /// </summary>
        Type[] AllLoadedSerializerProviders { get; }
    }
}
