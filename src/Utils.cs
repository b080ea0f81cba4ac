/*
 * Static helpers run their coroutines on one lazily created Utils object that survives scene
 * loads, so callers need no MonoBehaviour of their own. Any delayed block or touch wait still
 * pending when a scene loads is stopped then. The other helpers format seconds as text and measure
 * a point's distance to rect edges.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using HedgehogTeam.EasyTouch;
using System.Collections;
using System;

public class WebViewHandler {
    public static void OpenURL(string url) {
        if (Application.isEditor) {
            Debug.Log("WebViewHandler:: Cannot open WebView in Editor.");
            return;
        }
    }
}

public class Utils : MonoBehaviour {
    static Utils _singleton;
    void Awake() {
        // AddComponent in the singleton getter runs Awake, so this subscription is in place before
        // the first coroutine starts.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        StopAllCoroutines();
    }

    public static Utils singleton {
        get {

            // Unity's overloaded bool check also treats a destroyed instance as missing, so a
            // fresh one is made.
            if (!_singleton) {
                GameObject go = new GameObject("Utils");
                DontDestroyOnLoad(go);
                _singleton = go.AddComponent<Utils>();
            }
            return _singleton;
        }
    }
    public delegate void DelayedFunction();
    public static void StopDelayedBlock(Coroutine c) {
        singleton.StopCoroutine(c);
    }

    static IEnumerator DelayedExecution(DelayedFunction delayedFunction, float delay, Boolean realtime = false) {
        if (realtime)
            yield return new WaitForSecondsRealtime(delay);
        else
            yield return new WaitForSeconds(delay);
        delayedFunction();
    }

    public static Coroutine DelayedBlock(DelayedFunction delayedFunc, float delay) {
        return singleton.StartCoroutine(DelayedExecution(delayedFunc, delay));
    }
    public static Coroutine DelayedBlockRealtime(DelayedFunction delayedFunc, float delay) {
        return singleton.StartCoroutine(DelayedExecution(delayedFunc, delay, true));
    }
    public static string FormatFloatToTime(float toConvert) {
        // For 75.5 this gives 1, 15 and 500, formatted "01:15,500"; minutes widen past two digits
        // instead of wrapping.
        return string.Format("{0:00}:{1:00},{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 1000 % 1000));
    }

    public static IEnumerator WaitUntilTouchOrSeconds(float seconds) {
        float time = 0;
        yield return new WaitUntil(() => {
            // Each check, once a frame, adds that frame's unscaled time.
            time += Time.unscaledDeltaTime;
            if (time > seconds)
                return true;
            // Before the timeout, the wait ends only on a frame whose current EasyTouch event is a
            // touch release.
            return EasyTouch.current.type == EasyTouch.EvtType.On_TouchUp;
        });
    }

    public static float ClosestDistanceFromWithinRect(Rect rect, Vector2 p) {
        // For a rect spanning x 0 to 10 and p.x of 3, this is min(7, 3) = 3; it goes negative once
        // p leaves that span.
        float horizontal = Mathf.Min(rect.xMax - p.x, p.x - rect.xMin);
        float vertical = Mathf.Min(rect.yMax - p.y, p.y - rect.yMin);

        return Mathf.Min(horizontal, vertical);
    }

    public static float ClosestDistanceTopBottom(Rect rect, Vector2 p) {
        return Mathf.Min(rect.yMax - p.y, p.y - rect.yMin);
    }
}
