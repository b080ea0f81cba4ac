/*
 * Forwards each 2D trigger entry to a UnityEvent set in the inspector, passing the entering
 * collider.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TriggerFunction : MonoBehaviour, IEventSystemHandler {
    [System.Serializable]
    public class TriggerEvent : UnityEvent<Collider2D> {}
    
    [SerializeField]
    private TriggerEvent trigger = new TriggerEvent();

    private void OnTriggerEnter2D(Collider2D other)
    {
        trigger.Invoke(other);
    }
}
