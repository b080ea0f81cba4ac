/*
 * Drives the in-race display: a seven-digit sprite stopwatch, an ordinal position label and a coin
 * counter, each with a short squash animation. It also controls the show and hide tweens for the
 * HUD frames and the pause button, and lets Escape open the pause panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameplayUI : MonoBehaviour {

	public TextMeshProUGUI coinCounter;
	public MenuTween coinCounterTween;
	public MenuTween stopWatchTween;
	public Image coinSprite;
	public MenuTween pauseTween;
	public MenuTween flipCountLabelTween;
	public TextMeshProUGUI flipCountLabel;

	public TextMeshProUGUI positionLabel;
	public Image[] times;
	public Sprite[] numbers;

	int positionCache;

	void Start () {
	
	}

	/// <summary>
	/// The stopwatch updates only in the Game state. For example, 75.4321 s gives minutes 1,
	/// seconds 15 and milliseconds 432, shown as digits 0 1 1 5 4 3 2. Each digit indexes numbers,
	/// so that array needs ten sprites, and indexes stay between 0 and 9 only while minutes are
	/// below 100.
	/// </summary>
	void FixedUpdate () {
		if (Game.singleton.menuState == MenuState.Game) {
			float timeSinceStart = Mathf.Max (0f, Time.time - Game.singleton.startTime);
			int minutes = (int)(timeSinceStart / 60f);
			int seconds = (int)(timeSinceStart % 60f);
			int milliseconds = (int)((timeSinceStart * 1000f) % 1000f);
			times[0].sprite = numbers[minutes/10];
			times[1].sprite = numbers[minutes%10];
			times[2].sprite = numbers[seconds/10];
			times[3].sprite = numbers[seconds%10];
			times[4].sprite = numbers[milliseconds/100];
			times[5].sprite = numbers[(milliseconds/10)%10];
			times[6].sprite = numbers[milliseconds%10];
		}
	}

	public void SetPosition(int position) {
		// The position is cached so the animation restarts only when the place changes. The cache
		// starts at 0, so an initial position of 0 is never drawn.
		if (position != positionCache) {
			positionCache = position;
			positionLabel.text = Localisation.OrdinalForNumber (position);
			positionLabel.transform.localScale = new Vector3 (2,0.4f,1);
			LeanTween.scale (positionLabel.gameObject, Vector3.one, 1.5f).setEase (LeanTweenType.easeOutElastic);
		}
	}

	public void SetCoinCount(int coins) {
		coinCounter.text = coins.ToString ();
		// Any scale tween still running is cancelled so a quick second pickup restarts the squash
		// from 1.2 x 0.7.
		LeanTween.cancel (coinSprite.gameObject);
		coinSprite.gameObject.transform.localScale = new Vector3 (1.2f, 0.7f, 1);
		LeanTween.scale (coinSprite.gameObject, new Vector3 (1f, 1f, 1f), 1f).setEase (LeanTweenType.easeOutElastic);
	}

	public void ShowCoinAndTimeFrame(bool show) {
		if (show) {
			coinCounterTween.startTween ();
			stopWatchTween.startTween ();
		} else {
			coinCounterTween.reverseTween ();
			stopWatchTween.reverseTween ();
		}
	}

	public void ShowPauseButton(bool show) {
		if (show) {
			pauseTween.startTween();
		}
		else {
			pauseTween.reverseTween();
		}
	}

	void Update () {

		if (Input.GetKeyDown(KeyCode.Escape)){
			// Escape pauses only during Game, PreGame, CheckPoint or Start.
			if (Game.singleton.menuState == MenuState.Game || Game.singleton.menuState == MenuState.PreGame || Game.singleton.menuState == MenuState.CheckPoint || Game.singleton.menuState == MenuState.Start){
				Pause();
			}
		}
	}

	public void Pause() {

		Game.singleton.inGameUI.pausePanel.ShowPauzeUI ();
	}
}
