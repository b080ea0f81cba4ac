/*
 * Pause menu. Opening it switches the game to the menu state, sets the time scale to zero, pauses
 * the player car's engine audio, dims the screen and tweens the items in. Closing it, by call or
 * by Escape, restores the previous menu state and time scale, resumes the engine, undims and
 * tweens the items out.
 */
using UnityEngine;

public class PauzeContentUI : MonoBehaviour
{
    public MenuTween[] menuItems;
    public GameObject skipTutorialButton;

    bool pauseMenuActive = false;

    public DimmerPanel dimmerPanel;

    void Awake()
    {
        // The skip-tutorial button appears only during the tutorial in a debug build; using it
        // marks the meta tutorial done and restarts the scene.
        skipTutorialButton.SetActive(Game.singleton.tutorial && Debug.isDebugBuild);
        Disable();
    }

    public void SkipTutorial()
    {
        UserData.MetaTutorialStepProgress = UserData.MetaTutorialStep.Done;
        Game.singleton.inGameUI.RestartScene();
    }

    void Update()
    {
        if (pauseMenuActive && Input.GetKeyDown(KeyCode.Escape)) {
            HidePauzeUI();
        }
    }

    public void ShowPauzeUI()
    {
        if (pauseMenuActive)
            return;
        
        pauseMenuActive = true;

        // this sets the Menu state already
        Game.singleton.SetMenuState(MenuState.Menu, false);

        Game.singleton.SetTimeScale(0f, 0f);
        Game.singleton.playerCar.engineSource.Pause();

        Enable();

        dimmerPanel.Dim(0.5f);

        foreach (MenuTween t in menuItems) {
            t.startTween();
        }
    }

    public void HidePauzeUI()
    {
        if (!pauseMenuActive)
            return;

        pauseMenuActive = false;

        // restore the menu state to it's previous values
        Game.singleton.RestorePreviousMenuState();

        Game.singleton.RestorePreviousTimeScale(2f);
        Game.singleton.playerCar.engineSource.Play();

        dimmerPanel.Dim(0f);

        foreach (MenuTween t in menuItems) {
            t.reverseTween();
        }

        // The object is deactivated when the third item's reverse tween finishes, so menuItems
        // needs at least three entries.
        menuItems[2].reverseTween().setOnComplete(() => {
            Disable();
        });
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
