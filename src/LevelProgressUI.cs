/*
 * Draws a horizontal progress bar for the current run, whose fill width and player icon follow the
 * player car's x position along the track. Start places one checkpoint knob per checkpoint, starts
 * the object inactive, and after that Update redraws the bar each frame while the object is
 * active. ShowLVLProgress and HideLVLProgress share the visible flag, so repeated calls do
 * nothing. Hiding deactivates the object only when the reverse tweens finish.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using SA.Android.Social;
using EasyMobile;

public class LevelProgressUI : MonoBehaviour {

    public MenuTween[] menuItems;
    public RectTransform barFill;
    public float barWidth;
    public RectTransform playerIcon;
    public GameObject checkpointPrefabKnob;

    private bool visible = false;

    private int trackSize = (int)GameValues.TRACK_SIZE;
    private int checkpointCount = (int)GameValues.CHECKPOINT_COUNT; 

    void Start() {
        // The tutorial uses its own track length and one extra checkpoint, so both fields must be
        // set before the knobs are built below.
        if (Game.singleton.tutorial) {
            trackSize = (int)GameValues.TUTORIAL_TRACK_SIZE;
            checkpointCount = (int)GameValues.CHECKPOINT_COUNT + 1;
        }

        //Checkpoints on Map uses AnimationCurve from the GameTrackGen. so they may not be evenly spaced out.
        for (int i = 0; i < checkpointCount; i++) {
            var checkpoint = Instantiate(checkpointPrefabKnob);
            checkpoint.transform.SetParent(barFill.parent, false);
            checkpoint.GetComponent<RectTransform>().SetSiblingIndex(2);
            // Samples the curve at even fractions that never reach 0 or 1, e.g. 3 checkpoints give
            // 0.25, 0.5 and 0.75.
            float pt = (i + 1f) / (checkpointCount + 1f);
            float xCoord = Game.singleton.gameTrackGen.checkpointCurve.Evaluate(pt);
            // Maps a curve value of 0 to the bar's left edge and 1 to its right edge, e.g.
            // barWidth 400 and xCoord 0.5 give x = 0, the centre.
            checkpoint.GetComponent<RectTransform>().localPosition = new Vector2((-(barWidth / 2f)) + (xCoord * barWidth), 0);
        }

        Disable();
    }

    public void ShowLVLProgress() {
        if (visible) {
            return;
        }
        visible = true;
        Enable();
        foreach (var item in menuItems) {
            item.startTween();
        }
    }

    public void HideLVLProgress() {
        if (!visible) {
            return;
        }
        visible = false;
        foreach (var item in menuItems) {
            item.reverseTween().setOnComplete(Disable);
        }
    }

    void Update() {
        // Fill width is the fraction of track covered times barWidth, e.g. x 250 on a 1000 track
        // with barWidth 400 gives 100; the height stays fixed at 4.4.
        barFill.sizeDelta = new Vector2(Game.singleton.playerCar.position.x / trackSize * barWidth, 4.4f);
        // Keeps the icon just past the end of the fill, offset by a third of its own width.
        playerIcon.localPosition = new Vector3(barFill.sizeDelta.x + playerIcon.sizeDelta.x / 3f, 0f, 0f);
    }

    private void Disable() {
        gameObject.SetActive(false);
    }

    private void Enable() {
        gameObject.SetActive(true);
    }
}
