using System.Collections.Generic;

namespace FullInspector {
    /// <summary>
    /// **NOTE: You probably do not want to use this interface. It has very narrow cases where it's useful,
    ///         and you will probably not need it.**
    ///
    /// This interface provides very low-level serialization services on a per `BaseBehavior` basis. This
    /// means that you have full control over the serialization process for an inspected type. This makes
    /// it very exciting and possible to do some innovative things, such as getting your inspected types
    /// to actually be C# types (instead of UnityEngine.MonoBehavior/ScriptableObject), which would mean
    /// that the storage backend would be actual C# classes instead of Unity's `Object` dervived classes.
    ///
    /// ISerializedObject may change slightly in the future, so your code will be fragile if you choose
    /// to use this interface.
    /// </summary>
    public interface ISerializedObject {
        /// <summary>
        /// <para>
        /// This method is called after SaveState. RestoreState guarantees that there will be a full
        /// roundtrip serialization (serialize followed by deserialize) performed on the data in this
        /// ISerializedObject instance. This is different from OnAfterDeserialize, as that method is
        /// also run on the first deserialization event, which may not be behavior that you expect.
        /// </para>
        ///
        ///
        /// <para>
        /// This will not be called unless the data in this object has been previously invalidated by
        /// a call to SaveState. Furthermore, it is guaranteed to be called after the next call to
        /// SaveState, after creation of this object, or after a call to RestoreState.
        /// </para>
        /// </summary>
        void RestoreState();

        /// <summary>
        /// This method exposes a two way serialization chain with the backing data store. A typical
        /// usage of the call involved serializing the object in Awake and then deserializing it later
        /// (such as in the Editor -- where an inspector is attached and then must load the underlying
        /// object's data).
        ///
        /// If you change the state of the serialized object, you *MUST* invalidate your internal
        /// storage, which can be done by a call to SaveState.
        /// </summary>
        void SaveState();

        /// <summary>
        /// Is the data in memory this instance of ISerializedObject one and the same as the underlying
        /// storage backend? This may be true even if the value is not a serialization roundtrip value.
        /// </summary>
        bool IsRestored { get; set; }

        /// <summary>
        /// A list of Unity objects that the underlying storage backend stores. This may be references
        /// to prefabs, scene objects, materials, etc... This collection is essentially a collection
        /// of ID=>Unity.Object key-value mappings. This accessor must be both readable and writable.
        ///
        /// You are allowed to mutate the contents of the collection and still have the object saved.
        /// However, if you assign to this property you must then save your state with a call to
        /// SaveState.
        /// </summary>
        List<UnityEngine.Object> SerializedObjectReferences { get; set; }

        /// <summary>
        /// A list of key/value pairs that the underlying storage backend stores. This may be values
        /// that are string data. This accessor must be both readable and writable.
        ///
        /// You are allowed to mutate the contents of the collection and still have the object saved.
        /// However, if you assign to this property you must then save your state with a call to
        /// SaveState.
        /// </summary>
        List<string> SerializedStateKeys { get; set; }

        /// <summary>
        /// A list of key/value pairs that the underlying storage backend stores. This may be values
        /// that are string data. This accessor must be both readable and writable.
        ///
        /// You are allowed to mutate the contents of the collection and still have the object saved.
        /// However, if you assign to this property you must then save your state with a call to
        /// SaveState.
        /// </summary>
        List<string> SerializedStateValues { get; set; }
    }
}
