/*
 * Shows a next button as a coroutine that callers can yield on. After an optional delay it
 * activates the object, tweens the button in, then waits until ButtonHit is called. ButtonHit
 * tweens it out and deactivates the object once that reverse tween completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NextButtonUI : MonoBehaviour
{
	public MenuTween buttonTween;
    public Button button;
    bool hittedButton = false;

    public void ButtonHit()
    {
        hittedButton = true;
        Hide();
    }

	public IEnumerator Show(float delay = 0f)
    {
        if (delay > 0f) {
            yield return new WaitForSeconds(delay);
        }

        hittedButton = false;

        Enable();

        buttonTween.startTween();

        yield return new WaitUntil(() => {
            return hittedButton;
        });
    }

    public void Hide()
    {
        buttonTween.reverseTween().setOnComplete(Disable);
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
