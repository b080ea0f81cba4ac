/*
 * A uGUI Button that also raises an onDown event, assignable in the inspector, as soon as the left
 * pointer button goes down, without waiting for a release over the button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[AddComponentMenu("Aeronauts/AeButton")]
public class AeButton : Button
{
    [Serializable]
    public class ButtonDownEvent : UnityEvent
    {
    }

    [SerializeField]
    private ButtonDownEvent _onDown = new ButtonDownEvent();

    protected AeButton()
    {
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // The base handler runs for every pointer button, so the pressed-state visuals still
        // update even when onDown is not raised.
        base.OnPointerDown(eventData);

        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        _onDown.Invoke();
    }

    public ButtonDownEvent onDown
    {
        get { return _onDown; }
        set { _onDown = value; }
    }
}
