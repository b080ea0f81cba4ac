/*
 * Runs the boot splash: it loads user data, starts the game service and purchase connections, sets
 * the frame rate, and calls Boo on several singletons. It then plays a timed sequence that ends by
 * loading the main splash scene, and a touch can cut the middle wait short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LuckySplash : MonoBehaviour {
    public MenuScaleTween[] menuItems;
    public GameObject transitionPanel;
    public AudioSource woosh1, mauw, woosh2;

    void Awake() {
        FBProxy.singleton.Boo();
    }

    void Start() {
        UserData.Initialize();
        HeyZapInit.singleton.Boo();
        SetupAudioSession.singleton.Boo();
        GraphicsSwitcher.singleton.Boo();
        FBProxy.singleton.Boo();
        HeyZapInit.TenjinSendEvent("boot_up");
        UM_GameServiceManager.Instance.Connect();
        UM_InAppPurchaseManager.Client.Connect();
        var audioSources = GetComponents<AudioSource>();
        // Overwrites the inspector references with the first two AudioSources on this object, so
        // at least two must exist, in this order.
        woosh1 = audioSources[0];
        mauw = audioSources[1];
        BatterySaver.SetFrameRate();
        Utils.DelayedBlock(() => {
            foreach (var trans in menuItems) {
                trans.startTween();
            }
        }, 0.7f);
        StartCoroutine(sceneChange());
    }

    IEnumerator sceneChange() {
        // 2 s, then sound, then up to 2.5 s or a touch, then a 0.7 s slide-out that the last wait
        // matches before the scene loads.
        yield return new WaitForSeconds(2);
        mauw.Play();
        yield return Utils.WaitUntilTouchOrSeconds(2.5f);
        LeanTween.moveLocal(transitionPanel, new Vector3(0, 400, 0), 0.7f).setEase(LeanTweenType.easeOutQuint);
        woosh1.Play();
        yield return new WaitForSeconds(0.7f);
        SceneManager.LoadScene(R.Scene.SplashScreen);
    }
}
