/*
 * Shows one reward on the trophy timeline: a silhouette loaded from the part's image path and the
 * trophy count it needs. SetReward must run before Start for its stored delay to stagger the
 * pop-in. A reward already reached is painted at once, while RevealPart and PopOut play the unlock
 * for a newly reached one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;

public class TrophyRewardPanel : MonoBehaviour {
	public TextMeshProUGUI requiredTrophies;
	public Image rewardSilhouette;

	public MenuScaleTween menuItem;

	public Material paintMaterial;
	public ParticleSystem spark;

	public AudioSource rewardSound;
	float delay;

	public bool revealed;
	
	void Start() 
	{
		menuItem = GetComponent<MenuScaleTween>();
		menuItem.startTween().setDelay(delay);
	}

	public void SetReward(Vector2 pos, PartPathData part, int trophies, int fromTrophies, float delay) 
	{
		this.delay = delay;

		gameObject.transform.localPosition = pos;
		rewardSilhouette.sprite = Resources.Load<Sprite>(part.imagePath);
		requiredTrophies.text = trophies.ToString();

		// Reaching the requirement before this showing paints the part at once; e.g. 12 trophies
		// against 10 required.
		if (fromTrophies >= trophies) {
			RevealPart();
		}
	}

	public void RevealPart()
	{
		revealed = true;
		LeanTween.color(rewardSilhouette.rectTransform, Color.white, 1f);
		rewardSilhouette.material = paintMaterial;
	}

	public void PopOut()
	{
		rewardSound.Play();
		// The panel snaps to 0.8 and springs out to 1.1, finishing slightly larger than normal.
		transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		spark.Emit(10);
		LeanTween.scale(gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.8f).setEase(LeanTweenType.easeOutElastic);
	}
}
