/*
 * Slides a covering panel in and out between scenes, guarded by the public transitioning flag so
 * that only one transition runs at a time. Hide tweens the panel off-screen in a chosen direction
 * and deactivates it half a second after the tween ends, clearing the flag at that point.
 * TransitionTo activates the panel, tweens it back in, and after a 0.8 s realtime wait either
 * loads a scene by name or lets a preloaded async operation activate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class TransitionPanel : MonoBehaviour
{
    public AudioSource wooshIn;
    public AudioSource wooshOut;

    public MenuTween transitionPanel;

    public bool transitioning;

    /// <summary>
    /// An unhandled enum value logs an error and returns zero, so the panel would slide to its
    /// origin.
    /// </summary>
    Vector3 DirectionToVector(TransitionDirection direction)
    {
        switch(direction)
        {
            case TransitionDirection.Up:
                return Vector3.up;
            case TransitionDirection.Down:
                return Vector3.down;
            case TransitionDirection.Left:
                return Vector3.left;
            case TransitionDirection.Right:
                return Vector3.right;
        }

        Debug.LogError("no such direction " + direction);

        return Vector3.zero;
    }

    public LTDescr Hide(TransitionDirection direction)
    {
        // Returns null while busy, so callers that chain on the returned LTDescr need to check for
        // it.
        if (transitioning)
            return null;

        transitioning = true;

        wooshOut.Play();

        // The panel ends 900 units out along the direction; Left gives (-900, 0, 0).
        transitionPanel.endPosition = DirectionToVector(direction) * 900f;
        return transitionPanel.startTween().setOnComplete(Disable);
    }

    /// <summary>
    /// Like the overload that takes an AsyncOperation, this one sets transitioning, so a second
    /// call before the load is ignored.
    /// </summary>
    public void TransitionTo(string scene)
    {
        if (transitioning)
            return;

        transitioning = true;

        Enable();

        wooshIn.Play();

        transitionPanel.reverseTween();
        StartCoroutine(sceneTransition(scene));
    }

    public void TransitionTo(AsyncOperation operation)
    {
        if (transitioning)
            return;

        transitioning = true;

        Enable();

        wooshIn.Play();

        transitionPanel.reverseTween();
        StartCoroutine(sceneTransition(operation));
    }

    public IEnumerator sceneTransition(string sceneName)
    {
        yield return new WaitForSecondsRealtime(0.8f);

        System.GC.Collect();
        // Reset before the next scene loads.
        CarControl.currentzOrder = 0;
        SceneManager.LoadScene(sceneName);
    }

    public IEnumerator sceneTransition(AsyncOperation operation)
    {
        // Realtime wait, as in the overload above, so that a paused timeScale can't hold the load.
        yield return new WaitForSecondsRealtime(0.8f);

        System.GC.Collect();
        CarControl.currentzOrder = 0;
        // Unity activates the scene as soon as its background load is complete, which may be
        // immediately.
        operation.allowSceneActivation = true;
    }

    void Disable()
    {
        // transitioning stays true until the panel is deactivated, half a second after the tween
        // completes.
        Utils.DelayedBlock(delegate
        {
            transitioning = false;
            gameObject.SetActive(false);
        }, 0.5f);
    }

    void Enable()
    {
        gameObject.SetActive(true);
    }
}
