/*
 * One carousel entry. It fades its glow in or out, plays its child tweens and shows its upgrade
 * level as stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaragePartButton : MonoBehaviour {

    public Image glow;
    public RectTransform glowRect;
    public Color glowColor;
    public MenuTween[] menuItems;
    public Image partImage;
    public Button button;
    public Image[] stars;
    public Color starEnabledColor;
    public Color starDisabledColor;
    public Image equipButton;
    public Image panelImage;
    public AudioSource buttonSound;

    void Awake()
    {
        // Every button starts inactive, with no glow and its items tweened out.
        DeactivateButton();
    }

    public void ActivateButton()
    {
        // Cancels tweens on this object before starting new ones.
        LeanTween.cancel(gameObject);

        LeanTween.color(glowRect, glowColor, 0.4f).setEase(LeanTweenType.easeOutCubic);

        // Random pitch between 0.8 and 1.2 to vary the sound.
        buttonSound.pitch = Random.Range(0.8f, 1.2f);
        buttonSound.Play();

        foreach (var t in menuItems)
            t.startTween();
    }
    
    public void DeactivateButton()
    {
        LeanTween.cancel(gameObject);
        
        LeanTween.color(glowRect, new Color(0, 0, 0, 0), 0.4f).setEase(LeanTweenType.easeInOutQuart);

        foreach (var t in menuItems)
            t.reverseTween();
    }

    public void SetUpgradeLevel(int currentLevel)
    {
        for (var i = 0; i < stars.Length; i++)
        {
            var star = stars[i];
            // For level 2 with three stars, stars 0 and 1 use the enabled colour and star 2 the
            // disabled colour. A level of -1 hides all stars.
            star.color = i >= currentLevel ? starDisabledColor : starEnabledColor;
            star.enabled = currentLevel > -1;
        }
    }
}
