/*
 * Shows or hides an XP circle by running its menu tweens forward or in reverse, with a visible
 * flag that turns a repeated show or hide into a no-op.
 */
using UnityEngine;

public class XPCircleUI : MonoBehaviour
{
    public MenuTween[] menuItems;

    bool visible;

    public void ShowXPCircle()
    {
        if (visible)
            return;

        visible = true;

        foreach (var item in menuItems)
        {
            item.startTween();
        }
    }

    public void HideXPCircle()
    {
        if (!visible)
            return;

        visible = false;

        foreach (var item in menuItems)
        {
            item.reverseTween();
        }
    }
}
