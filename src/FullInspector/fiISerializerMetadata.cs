using System;
using FullSerializer;
using FullInspector.Internal;

namespace FullInspector {
    /// <summary>
    /// Provides metadata information about a serializer for use by FI.
    /// </summary>
    public interface fiISerializerMetadata {
        /// <summary>
        /// An ID that is unique to this serializer across both the system and unity instances.
        ///
        /// FI will not load and/or unload serializers if some serializer is not present in, say,
        /// a new version. When this is the case, the existing deserialization may be done with
        /// data from a serializer that is no longer present. In this case, the old serializer
        /// will not be deserializer and there will be a small warning in the console. When
        /// serializers are properly versioned this should purge away old serializers.
        /// </summary>
        Guid SerializerGuid { get; }

        /// <summary>
        /// The type of the serializer that this object represents.
        /// </summary>
        Type SerializerType { get; }

        /// <summary>
        /// If a property is not within this list, but still matches this serializer, it
        /// cannot be serialized.
        /// </summary>
        Type[] SerializationOptInAnnotationTypes { get; }

        /// <summary>
        /// If a property is within this list, but still matches this serializer, it CAN
        /// NOT BE serialized.
        /// </summary>
        Type[] SerializationOptOutAnnotationTypes { get; }
    }
}
