/*
 * Draws a stat as a bar on a scale of total = 2 × MAX_UPGRADE points, with zero points at half
 * width, plus a coloured modifier segment. The segment extends right from the bar's end for gains,
 * or back over the bar for losses. SetBar tweens the bar width from its previous target.
 * SetModifier tweens the segment from zero and places it from currentValue, which holds the last
 * SetBar target rather than the animated width.
 */
using UnityEngine;
using TMPro;

public class StatBar : MonoBehaviour {

    public RectTransform barFill;
    public RectTransform modifierBar;

    public float currentValue;

    public float maxWidth;

    Vector3 startPos;

    public Color normalColor;

    public TextMeshProUGUI statValue;

    /// <summary>
    /// Always even because of the doubling, so total / 2 in SetBar divides exactly.
    /// </summary>
    int total = (int)GameValues.MAX_UPGRADE * 2;

    private void Start()
    {
        barFill.sizeDelta = new Vector2(currentValue, 6);
        startPos = barFill.localPosition;
        SetBar(0);
        SetModifier(0);
    }

    public void SetModifier(int modifier)
    {
        
        if (modifier < 0)
        {
            LeanTween.color(modifierBar, GameValues.STAT_NEGATIVE_COLOR, 0.6f);
            statValue.color = GameValues.STAT_NEGATIVE_COLOR;
            statValue.text = modifier.ToString();
        }
        else if (modifier > 0)
        {
            LeanTween.color(modifierBar, GameValues.STAT_POSITIVE_COLOR, 0.6f);
            statValue.color = GameValues.STAT_POSITIVE_COLOR;
            statValue.text = "+" +modifier.ToString();
        }
        else
        {
            statValue.text = " ";
        }
        

        // Here the modifier is not shifted. With total 10 and maxWidth 100, a modifier of 3 gives
        // a 30-unit segment and -3 gives -30.
        float normalized = (float)modifier / total * maxWidth;

        LeanTween.value(gameObject, SetModifierBarWidth, 0f, normalized, 0.5f).setEase(LeanTweenType.easeInOutQuad);

    }

    public void SetBar(int points)
    {
        // Points are shifted by half the scale and only the upper end is clamped. With total 10, 2
        // points gives (2+5)/10 = 0.7 of maxWidth, while 10 points gives 1.5, which is clamped to
        // 1.
        float normalized = Mathf.Min((float)(points + total / 2) / total, 1f);
        LeanTween.color(barFill, normalColor, 0.6f);

        normalized *= maxWidth;

        LeanTween.value(gameObject, SetBarWidth, currentValue, normalized, 0.5f).setEase(LeanTweenType.easeInOutQuad);
        // Set to the target at once, so the tween still in flight does not affect the width that
        // later modifier placements use.
        currentValue = normalized;
    }

    void SetBarWidth(float val, float ratio)
    {
        barFill.sizeDelta = new Vector2(val, 6);
    }

    void SetModifierBarWidth(float val, float ratio)
    {
        Vector3 startPosMod = startPos;
        if (val<0)
        {
            // A negative width places the segment back over the bar. For example, with the bar at
            // 70 and val at -30, it starts at 40 and is 30 wide, covering the last 30 units of the
            // bar.
            startPosMod.x += currentValue + (val);
            modifierBar.sizeDelta = new Vector2(-val, 6);
        }
        else
        {
            startPosMod.x += currentValue;
            modifierBar.sizeDelta = new Vector2(val, 6);
        }
        modifierBar.localPosition = startPosMod;
    }
}
