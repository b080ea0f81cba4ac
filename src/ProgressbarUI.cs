/*
 * Checkpoint progress panel. SetCoinCount stores the coins collected, and ShowProgressBar then
 * scales the items in and shows the race time. When today's race has stored split times, it also
 * shows the difference to this checkpoint's split. If coins were collected, it counts the wallet
 * down while counting the bank up, bursts coin particles and finally banks the round's coins.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SA.Common.Pattern;
public class ProgressBarUI : MonoBehaviour
{
    public MenuScaleTween[] menuItems;

    public GameObject playerIcon;
    public RectTransform barFill;

    public TextMeshProUGUI timePopup;

    float wallet;
    float bank;

    public TextMeshProUGUI tempCoins, bankCoins;
    public GameObject coinPig;
    public ParticleSystem coinTransfer;
    public AudioSource bankingSound;

    int totalCheckPoints;

    public float currentValue;
    float targetValue;

    public MenuScaleTween timeSplitTween;
    public TextMeshProUGUI timeSplitPopup;
    int checkpointIndex;

    void Awake()
    {
        foreach (var t in menuItems) {
            t.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }

        Disable();
    }

	public void ShowProgressBar(int checkpointIndex)
    {
        this.checkpointIndex = checkpointIndex;
        Enable();
        
        foreach (var t in menuItems) {
            t.startTween();
        }

        // for the 0 checkpoint, don't jump the progress
        if (Mathf.Approximately(wallet, 0f)) {
            // startTween has already set item 1 to its start scale, so cancelling leaves it there.
            menuItems[1].CancelTween();
        }

        ProgressSequence();
    }

    public void SetCoinCount(int coins)
    {
        wallet = coins;
    }

    void ProgressSequence()
    {
        timePopup.text = Utils.FormatFloatToTime(Game.singleton.time);

        var raceDayData = RaceManager.singleton.RaceDayDataToday();

        // there is no split time data for the '0' point.
        if (raceDayData.trophy > Trophy.None) {
            
            // Both values are in milliseconds, and the split for checkpoint n sits at index n-1,
            // so checkpointIndex must be at least 1 here. For example, a time of 12.5 s against a
            // stored split of 13000 gives -500, which shows in the positive colour as minus 0.5 s.
            var splitDifference = (long)(Game.singleton.time * 1000f) - raceDayData.splitTimes[checkpointIndex - 1];
            var isNegative = splitDifference < 0;

            timeSplitPopup.color = isNegative ? 
                GameValues.STAT_POSITIVE_COLOR : 
                GameValues.STAT_NEGATIVE_COLOR;
            
            timeSplitPopup.text = (isNegative ? "-" : "+") + Utils.FormatFloatToTime(Mathf.Abs(splitDifference) / 1000f);
            
            timeSplitTween.startTween();
        }

        bank = UserData.Coins;

        if (wallet > 0f) {
            // The wallet counts down over 2 s while the bank counts up by the same amount,
            // starting 0.4 s later; these tweens follow the game's time scale.
            LeanTween.value(gameObject, DumpCoins, wallet, 0f, 2f)
                .setEase(LeanTweenType.easeOutQuad);

            LeanTween.value(gameObject, GetCoins, bank, bank + wallet, 2f)
                .setEase(LeanTweenType.easeOutQuad)
                .setDelay(0.4f);

            // Inner delays are relative to this block: emission starts at 0.5 s, drops at 0.8 s,
            // rises at 1.1 s and stops at 1.3 s, when the coins are banked.
            Utils.DelayedBlock(() => {
                coinTransfer.SetEmissionRate(10f);
                bankingSound.Play();

                Utils.DelayedBlock(() => {
                    coinTransfer.SetEmissionRate(5f);
                }, 0.3f);

                Utils.DelayedBlock(() => {
                    coinTransfer.SetEmissionRate(10f);
                }, 0.6f);

                Utils.DelayedBlock(() => {
                    coinTransfer.SetEmissionRate(0f);
                    Game.singleton.BankRoundCoins();
                }, 0.8f);
            }, 0.5f);
        }
    }

    void DumpCoins(float val, float ratio)
    {
        wallet = Mathf.FloorToInt(val);
        tempCoins.text = wallet + "";
    }

    void GetCoins(float val, float ratio)
    {
        bank = Mathf.FloorToInt(val);
        bankCoins.text = bank + "";
    }

    void SetBarWidth(float val, float ratio)
    {
        barFill.sizeDelta = new Vector2(val, 4.4f);
    }

    public void HideProgressBar()
    {
        foreach (var t in menuItems) {
            // Each item's completion calls Disable, so the object goes inactive as soon as the
            // first reverse tween finishes.
            t.reverseTween().setOnComplete(Disable);
        }

        timeSplitTween.reverseTween();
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
