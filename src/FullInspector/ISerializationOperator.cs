using System;
using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// If you want to hook custom behavior that is aware of classes that are inheriting from
    /// MonoBehavior or ScriptableObject or another UnityEngine.Object. FullInspector delegates
    /// storing and retrieving Unity objects to the SerializationOperator class, which implements
    /// this interface.
    /// </summary>
    public interface ISerializationOperator {
        /// <summary>
        /// Retrieves a Unity object that was previously stored with StoreObjectReference, and was assigned
        /// the given id.
        /// </summary>
        /// <param name="storageId">The ID previously returned from a call of StoreObjectReference against
        ///   this object.</param>
        UnityEngine.Object RetrieveObjectReference(int storageId);

        /// <summary>
        /// Store a reference to a Unity object so that it can be retrieved later. This should not
        /// be called outside of the SerializationOperator itself.
        ///
        /// This method must continue to return the same ID for an object that has already been
        /// stored.
        /// </summary>
        /// <param name="obj">The object to store.</param>
        /// <returns>The ID of the stored object</returns>
        int StoreObjectReference(UnityEngine.Object obj);
    }
}
