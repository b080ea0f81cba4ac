/*
 * Plays a gift reveal. GiftSequence dims the screen, plays the in and out effects, sparks and a
 * sound, starts the menu tweens, then waits until finished is set. SetGift fills the sprite,
 * material and message before the reveal. DismissGift reverses the tweens, removes the dim after
 * 0.8 s, and at 1.5 s destroys the object and sets finished.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class TrophyGiftUI : MonoBehaviour {

    [Header("menu animations")]
    public DimmerPanel dimmer;

    //animations
    public MenuTween[] menuItems;
    public MenuScaleTween[] menuScaleItems;

    [Header("fx")]
    public ParticleSystem inFX;
    public ParticleSystem outFX;
    public ParticleSystem sparks;
    public AudioSource giftSound;

    [Header("gift specifics")]
    public Image giftSprite;
    public TextMeshProUGUI giftDescriptionSTM;

    bool finished;

    public IEnumerator GiftSequence()
    {
        dimmer.gameObject.SetActive(true);
        dimmer.Dim(1f);
        yield return new WaitForSeconds(0.4f);
        inFX.Emit(1);
        giftSound.Play();
        yield return new WaitForSeconds(0.5f);
        outFX.Emit(1);
        sparks.Emit(30);

        foreach (var item in menuItems)
           {
                          item.startTween();
                }

foreach (var item in menuScaleItems)
           {
                          item.startTween();
                }
        
        // WaitUntil checks the flag each frame, so the sequence only ends once DismissGift's
        // delayed block has run.
        yield return new WaitUntil(() => finished);
    }

    public void SetGift(PartPathData data)
    {
        giftSprite.sprite = Resources.Load<Sprite>(data.imagePath);
        // The material comes from the currently saved paint part rather than from data, so the
        // gift is shown in the player's paint.
        giftSprite.material = Resources.Load<Material>(Unlocked.UnlockedPartForId(PartType.Paint, PartType.Paint.SavedId()).partData.imagePath);
        giftDescriptionSTM.text = Localisation.StringForKey(LocaleKey.LegendaryPartUnlockedMessage);
    }

    public void DismissGift()
    {
        foreach (var item in menuItems)
        {
            item.reverseTween();
        }
        
        foreach (var item in menuScaleItems)
        {
            item.reverseTween();
        }

        Utils.DelayedBlock(delegate
        {
            dimmer.Dim(0f);
        }, 0.8f);

        Utils.DelayedBlock(delegate
        {
            // Destroy takes effect at the end of the frame, so setting finished on the next line
            // still runs.
            Destroy(gameObject);
            finished = true;
        }, 1.5f);
    }
    
}
