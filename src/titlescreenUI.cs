/*
 * Runs the title screen. On start it plays the menu tweens, sets a localised title sprite, slides
 * the transition panel away, and shows a cross-promotion modal once the meta tutorial is done and
 * a promotion is available. Any touch-down while that modal is hidden starts the game once. That
 * start gives light haptic feedback and goes to the player ship scene if the tutorial has moved
 * past its first step, otherwise straight to the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;
using UnityEngine.SceneManagement;

using Facebook.Unity;

public class titlescreenUI : MonoBehaviour
{

    public GameObject productionTestText;

    public MenuTween[] menuItems;

    public TransitionPanel transitionPanel;

    public Image titleScreen;

    public CrossPromoUI promoUI;

    bool started;

    // Use this for initialization
    void Start()
    {
        foreach (var item in menuItems)
        {
            item.startTween();
        }
        titleScreen.sprite = Localisation.TitleScreenSprite();


        transitionPanel.Hide(TransitionDirection.Left);

        if (UserData.MetaTutorialStepProgress == UserData.MetaTutorialStep.Done
            && promoUI.CrossPromoAvailable())
            promoUI.ShowModal();
    }

    private void Update()
    {


        if (HedgehogTeam.EasyTouch.EasyTouch.current.type == EasyTouch.EvtType.On_TouchDown && !promoUI.IsVisible)
        {
            startGame();
        }
    }
    

    void startGame()
    {
        if (started)
            return;

        // A touch during the opening Hide slide is ignored, because transitioning stays set until
        // the panel is disabled. started is not yet set here, so a later touch can still start the
        // game.
        if (transitionPanel.transitioning)
            return;

        started = true;
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
        if (UserData.MetaTutorialStepProgress > UserData.MetaTutorialStep.Start)
        {
            transitionPanel.TransitionTo(R.Scene.PlayerShip);
        }
        else
        {
            transitionPanel.TransitionTo(R.Scene.Game);
        }
    }
}
