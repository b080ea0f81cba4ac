/*
 * Shows a warning panel that starts inactive. ShowWarning activates it, runs the menu tweens
 * forward and plays a sound. HideWarning reverses the tweens and deactivates the object when they
 * complete. The visible flag turns a repeated show or hide into a no-op.
 */
using UnityEngine;
using TMPro;

public class WarningUI : MonoBehaviour
{
    public MenuTween[] menuItems;

    bool visible;

    public AudioSource audioSource;

    public SuperTextMesh superTextMesh;

    private void Awake()
    {
        Disable();
    }

    public void ShowWarning()
    {
        if (visible)
            return;

        visible = true;
        Enable();

        foreach (var item in menuItems)
        {
            item.startTween();
        }

        audioSource.Play();

    }

    public void HideWarning()
    {
        if (!visible)
            return;

        visible = false;

        foreach (var item in menuItems)
        {
            item.reverseTween().setOnComplete(Disable);
        }
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }

    void Enable()
    {
        gameObject.SetActive(true);
    }

	
}
