/*
 * Shows the buy button when the player has coins for a loot crate, and the shop button when they
 * do not.
 */
using UnityEngine;

public class GaragePartBuyButton : MonoBehaviour
{
    public GameObject buyButton;
    public GameObject shopButton;

    private void Awake()
    {
        UpdateButton();
    }

    public void UpdateButton()
    {
        if (UserData.Coins < (int)GameValues.LOOTCRATE_COST)
        {
            shopButton.SetActive(true);
            buyButton.SetActive(false);
        }
        else
        {
            shopButton.SetActive(false);
            buyButton.SetActive(true);
        }
    }
}
