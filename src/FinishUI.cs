/*
 * Plays the race-finish screen. It shows the trophy for the result and the ordinal position, then
 * runs a timed sequence of sound, particles and screen shake. The time is colored by comparing it
 * with the previous best. When allowed, the screen then offers a victory bonus window, and
 * watching an ad pays out that bonus in coins.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FinishUI : MonoBehaviour {
	public IngameUI ingameUI;

	public MenuScaleTween[] menuItems;
	public MenuScaleTween[] bonusItems;
	public TextMeshProUGUI timeText;
	public ParticleSystem trophyParticles;
	public ParticleSystem shineRing;
	public ParticleSystem inverseRing;

	public TextMeshProUGUI positionText;
	public Image trophyImage;
	public DimmerPanel dimmer;

	public AudioSource finishSound;
	public AudioSource bonusSound;

	public TextMeshProUGUI victoryBonusReward;

	public bool bonus = true;
	
	void Awake () {

		// Items start at zero scale so their show tweens grow them from nothing.
		foreach ( MenuScaleTween m in menuItems ) {
			m.transform.localScale = new Vector3(0,0,0);
		}
		foreach ( MenuScaleTween m in bonusItems ) {
			m.transform.localScale = new Vector3(0,0,0);
		}

		victoryBonusReward.text = "+" + GameValues.FIRST_VICTORY_BONUS;

		Disable();
	}

	public void ShowFinish(Trophy trophy, int finishPosition, bool allowVictoryBonus, long oldTime, long newTime) {

		Enable();

		// The trophy value is cast to an int and used as an index into trophyImages, so that array
		// must follow the Trophy order.
		trophyImage.sprite = ResourceSystem.singleton.trophyImages [(int)trophy];
		positionText.text = Localisation.OrdinalForNumber (finishPosition);
		inverseRing.Emit (1);

		// Delays are measured from this call: sound at 0.1 s, particles and shake at 0.5 s, bonus
		// sound at 1.5 s, and the bonus window at 2 s if allowed.
		Utils.DelayedBlock(() => {
			finishSound.Play ();
		},0.1f);

		Utils.DelayedBlock(() => {
			trophyParticles.Emit (30);
			shineRing.Emit (1);
			Shakr.Shake(0.3f, 0.3f, 3f, 0.01f);
		},0.5f);

		Utils.DelayedBlock(() => {
			bonusSound.Play();
		},1.5f);

		dimmer.Dim (0.5f);

		foreach ( MenuScaleTween m in menuItems ) {
			m.startTween();
		}

		// An old time of long.MaxValue means there is no earlier time to compare with, so the text
		// is white. An equal time leaves the color unchanged.
		if (oldTime == long.MaxValue) {
			timeText.color = Color.white;
		} else if (newTime < oldTime) {
			timeText.color = GameValues.STAT_POSITIVE_COLOR;
		} else if (newTime > oldTime) {
			timeText.color = GameValues.STAT_NEGATIVE_COLOR;
		}

		timeText.text = Utils.FormatFloatToTime (Game.singleton.time);

		if (allowVictoryBonus) {
			Utils.DelayedBlock (() => {
				ShowBonusWindow();
			}, 2f);
		}
	}
	
	public void HideFinish() {
		foreach ( MenuScaleTween m in menuItems ) {
			m.reverseTween();
		}

		HideBonusWindow ();
	}

	public void ShowAd() {
		// The callback grants the bonus coins to the piggy bank and closes the bonus window after
		// the ad.
		HeyZapInit.singleton.ShowAd(
			()=>{
				Game.singleton.inGameUI.piggyBankUI.AddGiftCoins((int)GameValues.FIRST_VICTORY_BONUS);
				HideBonusWindow();
			}
		);
	}

	public void ShowBonusWindow() {
		bonusSound.Play ();
		foreach ( MenuScaleTween m in bonusItems ) {
			m.startTween();
		}
	}

	public void HideBonusWindow() {
		foreach ( MenuScaleTween m in bonusItems ) {
			m.reverseTween();
		}
	}

	void Disable () {
		gameObject.SetActive (false);
	}
	
	void Enable () {
		gameObject.SetActive (true);
	}
}
