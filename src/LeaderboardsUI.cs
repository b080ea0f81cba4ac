/*
 * Shows a leaderboard panel one second after start. A loader tweens in and out over the first
 * second, and ten entry rows are created at 1.5 s as the list tweens in. The title text follows
 * the chosen board type.
 */
using System;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;


public class LeaderboardsUI : MonoBehaviour
{
    public MenuTween[] menuItems;
    public MenuScaleTween[] menuScaleItems;
	
	public enum LeaderBoardType
	{
		Global,
		Local,
		Friends
	}
	
	/// <summary>
	/// Guards Show and Hide so that repeated calls do nothing.
	/// </summary>
	bool visible = false;

	public GameObject EntryPrefab;

	public RectTransform leaderboardContainer;

	public SuperTextMesh userRankSTM, userNameSTM, userTimeSTM;

	public SuperTextMesh boardTitleSTM;

	public MenuScaleTween loaderImage, leaderboardList;

	public LeaderBoardType boardType;

	void Start()
	{
		Utils.DelayedBlock(()=>ShowLeaderboard(), 1.0f);
	}

	public void SetUserData()
	{
		// Fills the user's rank, name and time with fixed values.
		userRankSTM.Text = "1";
		userNameSTM.Text = "Alex Sample";
		userTimeSTM.Text = "1337";
	}
	
	public void PopulateLeaderBoard()
	{
		#region UI

		// Timeline: the loader shows from 0 to 1 s, and the rows and list appear at 1.5 s.
		loaderImage.startTween();
		
		Utils.DelayedBlock(() =>
		{
			loaderImage.reverseTween();
		},1f);
		
		Utils.DelayedBlock(() =>
		{
			// The rows of an earlier opening are removed, so reopening shows ten again.
			foreach (Transform child in leaderboardContainer)
				Destroy(child.gameObject);
			for (int i = 0; i < 10; i++)
			{
				Instantiate(EntryPrefab, leaderboardContainer);
			}
		},1.5f);

		Utils.DelayedBlock(() =>
		{
			leaderboardList.startTween();
		},1.5f);

		#endregion

	}
	
	public void SwitchLeaderboards(LeaderBoardType boardSelect)
	{
		boardType = boardSelect;

		switch (boardType)
		{
			case LeaderBoardType.Global:
			// The title uses SuperTextMesh colour tags to highlight the board name.
			boardTitleSTM.Text = "RANKINGS <c=yellow>GLOBAL</c>";
			break;

			case LeaderBoardType.Local:
			boardTitleSTM.Text = "RANKINGS <c=yellow>LOCAL</c>";
			break;

			case LeaderBoardType.Friends:
			boardTitleSTM.Text = "RANKINGS <c=yellow>FRIENDS</c>";
			break;
		}

	}

    public void ShowLeaderboard()
    {
        if(visible) return;
        visible = true;

        foreach (var t in menuItems)
            t.startTween();

        foreach (var t in menuScaleItems)
            t.startTween();
		
		PopulateLeaderBoard();
		SetUserData();
    }
    
    public void HideLeaderboard()
    {
        if(!visible) return;
        visible = false;

        foreach (var t in menuItems)
            t.reverseTween();

        foreach (var t in menuScaleItems)
            t.reverseTween();
    }
	
}
