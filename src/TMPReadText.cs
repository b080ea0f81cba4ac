/*
 * Reveals a TextMeshPro string one character per tick in FixedUpdate and plays a pitch-varied
 * sound as it goes. ShowText resets the state and turns <d=N> tags into pauses keyed by character
 * index. FixedUpdate consumes those pauses in order.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

/// <summary>
/// A pause of delayDuration seconds that starts when delayIndex characters are visible.
/// </summary>
public struct Delay
{
    public readonly int delayIndex;
    public readonly float delayDuration;

    public Delay(int delayIndex, float delayDuration)
    {
        this.delayIndex = delayIndex;
        this.delayDuration = delayDuration;
    }
}

public class TMPReadText : MonoBehaviour
{
    private List<Delay> delays = new List<Delay>();
        
    public TextMeshProUGUI textMesh;
    private float timeToShowNextText;
    private int visibleCount;

    public AudioSource audioSource;
    private bool done;

    public float tickspeed = 0.01f;

    /// <summary>
    /// N is in hundredths of a second; for example, &lt;d=50&gt; pauses for 0.5 s.
    /// </summary>
    private string delayRegex = "<d=([0-9]*)>";
    /// <summary>
    /// Matches every tag except delay tags. It is stripped only when computing indexes, so that
    /// indexes count visible characters.
    /// </summary>
    private string stripRegex = "<(?!d=)[=#/A-Za-z0-9]*>";

    public bool reading
    {
        get { return !done; }
    }

    public void ShowText(string text)
    {
        done = false;
        timeToShowNextText = 0;
        visibleCount = 0;
        textMesh.maxVisibleCharacters = 0;
        delays.Clear();

        var stripped = Regex.Replace(text, stripRegex, string.Empty);

        var match = Regex.Match(stripped, delayRegex);
        var charactersMatched = 0;
        while (match.Success)
        {
            // The lengths of earlier delay tags are subtracted. For "Hi<d=50>there<d=20>!" the
            // indexes are 2 and 13-6=7.
            delays.Add(new Delay(match.Index - charactersMatched, int.Parse(match.Groups[1].Value) / 100f));
            charactersMatched += match.Value.Length;
            match = match.NextMatch();
        }
            
        if (delays.Count > 0)
        {
            // Only the delay tags are removed from the shown text; other tags stay for TextMeshPro
            // to render.
            text = Regex.Replace(text, delayRegex, string.Empty);
        }
        
        textMesh.text = text;
    }
    
    private void FixedUpdate()
    {
        // characterCount comes from TextMeshPro's last generated text info.
        done = visibleCount >= textMesh.textInfo.characterCount;
        
        if (!done && Time.time > timeToShowNextText)
        {
            if (delays.Count > 0)
            {
                var delay = delays[0];
                // When the next pause's index is reached, the tick waits for the pause instead of
                // revealing a character.
                if (delay.delayIndex == visibleCount)
                {
                    timeToShowNextText = Time.time + delay.delayDuration;
                    delays.RemoveAt(0);
                    return;
                }
            }
            
            timeToShowNextText = Time.time + tickspeed;
            visibleCount++;

            textMesh.maxVisibleCharacters = visibleCount;
            
            if (!audioSource.isPlaying)
            {
                // PerlinNoise gives about 0 to 1, so the pitch varies smoothly between about 0.9
                // and 1.2.
                audioSource.pitch = Mathf.PerlinNoise(Time.time*1f, 0) * 0.3f + 0.9f;
                audioSource.Play();
            }
        }
    }

    public void SkipToEnd()
    {
        // reading turns false on the next FixedUpdate, which recomputes done.
        visibleCount = textMesh.textInfo.characterCount;
        textMesh.maxVisibleCharacters = visibleCount;
    }
}
