/*
 * Declares a single hook that restores stored graph metadata onto a target object reference.
 */
using FullInspector.Internal;

namespace FullInspector.Internal {
    public interface fiIGraphMetadataStorage {
        void RestoreData(fiUnityObjectReference target);
    }
}
