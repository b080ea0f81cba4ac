/*
 * Drives a pop-up panel offering Facebook login. Show scales it in where Facebook is supported,
 * and Hide scales it out and deactivates it when the tween ends. Connect wraps
 * FBProxy.PresentLogin in a loading modal.
 */
using UnityEngine;
using TMPro;

public class FacebookConnect : MonoBehaviour
{
    public MenuScaleTween scalePanelTween;
    private bool visible;
    public ParticleSystem coins;

    public AudioSource audioSource;

    public TextMeshProUGUI bonusLabel;

    public LoadingModalUI modalUI;


    void Start ()
    {
        Disable ();

        bonusLabel.text = Localisation.StringForKey(LocaleKey.FacebookConnectBonusLabel) + " +" + GameValues.SOCIAL_CONNECT_BONUS;
    }

    public void Connect ()
    {
        modalUI.ShowLoadingModal();

        FBProxy.singleton.PresentLogin (delegate(bool success) {
            if (success) {
                // Guarded by UserData.FacebookLoginBonusClaimed, set right after granting, so
                // later successful logins only close the panel.
                if (!UserData.FacebookLoginBonusClaimed) {
                    coins.Emit(20);
                    audioSource.Play();
                    UserData.FacebookLoginBonusClaimed = true;
                    UserData.Coins += (int)GameValues.SOCIAL_CONNECT_BONUS;
                }
                scalePanelTween.reverseTween();
            }

            // Hidden for both outcomes so a failed login does not leave the modal up.
            modalUI.HideLoadingModal();
        });
    }

    public void Show ()
    {

        if (visible || !Localisation.singleton.SupportsFacebook)
            return;

        visible = true;
        Enable ();
        scalePanelTween.startTween ();

    }

    public void Hide ()
    {
        if (!visible)
            return;
        visible = false;
        scalePanelTween.reverseTween ().setOnComplete (Disable);
    }

    void Disable ()
    {
        gameObject.SetActive (false);
    }

    void Enable ()
    {
        gameObject.SetActive (true);
    }
}
