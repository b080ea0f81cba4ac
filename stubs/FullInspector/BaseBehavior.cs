// Stand-in for Full Inspector: the behaviour and object base classes the game derives from; no inspector and no custom serialization here. Not the real library.
using UnityEngine;

namespace FullInspector
{
    /// <summary>The serializer type argument of the default base classes (it serializes nothing here).</summary>
    public class FullSerializerSerializer
    {
    }

    public abstract class CommonBaseBehavior : MonoBehaviour
    {
    }

    /// <summary>A MonoBehaviour whose Awake the game's subclasses override and call.</summary>
    public abstract class BaseBehavior<TSerializer> : CommonBaseBehavior
    {
        protected virtual void Awake()
        {
        }
    }

    public abstract class BaseBehavior : BaseBehavior<FullSerializerSerializer>
    {
    }

    public abstract class BaseObject<TSerializer>
    {
    }

    public abstract class BaseObject : BaseObject<FullSerializerSerializer>
    {
    }
}
