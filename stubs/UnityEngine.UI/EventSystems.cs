// Stand-in for UnityEngine.EventSystems (uGUI event types): the base behaviour of UI components and pointer event data. No event system runs here. Not the real library.
namespace UnityEngine.EventSystems
{
    // Base of every UI component. It adds nothing to MonoBehaviour but IsActive; it declares no
    // messages (Awake, OnEnable...), so the game's subclasses keep their own.
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        // A touch or a left click unless the caller says otherwise.
        public InputButton button { get; set; } = InputButton.Left;
    }
}
