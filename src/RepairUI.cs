/*
 * Repair panel. Start writes the repair cost, initialised from GameValues.REPAIR_COST_INITIAL,
 * into its label. Retry restarts the scene, and show and hide run each item's tween forward or
 * back.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class RepairUI : MonoBehaviour
{
    public MenuTween[] menuItems;
    public SuperTextMesh repairCostLabel;
    ObscuredInt repairCost = GameValues.REPAIR_COST_INITIAL;

    void Start()
    {
        UpdateRepairCost();
    }

    void UpdateRepairCost()
    {
        repairCostLabel.Text = "" + repairCost;
    }

    public void RepairByCoins()
    {

    }

    public void RepairByAd()
    {

    }

    public void Retry()
    {
        Game.singleton.inGameUI.RestartScene();
    }

	public void ShowRepairUI()
    {
        foreach (var t in menuItems) {
            t.startTween();
        }
    }

	public void HideRepairUI()
    {
        foreach (var t in menuItems) {
            t.reverseTween();
        }
    }
}
