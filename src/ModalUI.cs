/*
 * Runs a single modal dialog. SetModalText fills its labels, and ShowModal scales each menu item
 * in and dims the screen. Confirming or dismissing, by button or Escape, runs the matching
 * callback first and then HideModal, which reverses the tweens, undims and clears both callbacks.
 * visible only turns false when the first item's reverse tween finishes, so ShowModal is ignored
 * until then.
 */
using UnityEngine;
using System;
using TMPro;

public class ModalUI : MonoBehaviour
{

    static ModalUI _singleton;

    public MenuScaleTween[] menuItems;
    public GameObject panel;
    [Header("supertext")]
    public TextMeshProUGUI modalTitle, modalBody, confirmLabel;

    bool visible;

    public Action dismissAction;
    public Action confirmAction;

    public DimmerPanel dimmerPanel;

    public static ModalUI singleton {
        get {
            // At play time a missing instance is created from the UI Modal prefab in Resources.
            // Outside play mode it only looks up an existing one, which can be null.
            if (Application.isPlaying) {
				if (!_singleton) {
					GameObject go = Instantiate(Resources.Load<GameObject>("UI Modal"));
					_singleton = go.GetComponent<ModalUI>();
				}
                return _singleton;
            }
            else {
                return FindObjectOfType<ModalUI>();
            }
        }
    }

    public Boolean IsVisible { get { return visible; } }

    void Awake()
    {
        // The panel starts at zero scale, so nothing shows until a tween grows it.
        panel.transform.localScale = Vector3.zero;
    }

    void Update()
    {
        if (visible && Input.GetKeyDown(KeyCode.Escape)) {
            Dismissed();
        }
    }

    public void ShowModal()
    {
        if (visible)
            return;

        visible = true;

        foreach (MenuScaleTween t in menuItems) {
            t.startTween();
        }

        dimmerPanel.Dim(0.4f);
    }

    public void HideModal()
    {
        if (!visible)
            return;

        foreach (MenuScaleTween t in menuItems) {
			t.reverseTween();
        }

        // A second reverse of the first item carries the completion callback that clears visible.
        menuItems[0].reverseTween().setOnComplete(() => {
            visible = false;
        });

        dismissAction = null;
        confirmAction = null;

        dimmerPanel.Dim(0f);
    }

    public void SetModalText(String title, String body, String confirmText)
    {
        modalTitle.text = title;
        modalBody.text = body;
        confirmLabel.text = confirmText;
    }

    public void Dismissed()
    {
        // dismiss hit

        if (dismissAction != null)
            dismissAction();
        
        HideModal();
    }

    public void Confirmed()
    {
        // confirm hit

        if (confirmAction != null)
            confirmAction();

        HideModal();
    }
}
