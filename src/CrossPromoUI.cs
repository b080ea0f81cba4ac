/*
 * Shows a modal that promotes one app from a fixed list. A rollover counter persisted in
 * PlayerPrefs picks the promo, moves to the next one after showsPerPromo shows and wraps at the
 * end of the list. Promos for which NativeReviewRequest.CanOpenUrl returns true are skipped; if
 * every one is skipped, the counter becomes -1 and CrossPromoAvailable reports false. The modal
 * loads a localized image from Resources and opens the store page on request.
 */
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;

public class CrossPromoObject
{
	public readonly string id;
	public readonly string appStoreId; 
	public readonly string playStoreId;
	public readonly string scheme;

	public CrossPromoObject(string id, string appStoreId, string playStoreId, string scheme)
	{
		this.id = id;
		this.appStoreId = appStoreId;
		this.playStoreId = playStoreId;
		this.scheme = scheme;
	}
}

public class CrossPromoUI : MonoBehaviour 
{
	public DimmerPanel dimmerPanel;
	public MenuScaleTween[] menuItems;

	private bool visible;

	private List<CrossPromoObject> crossPromos = new List<CrossPromoObject>()
	{
		new CrossPromoObject("combocritters", "1075920778", "com.bravelor.combocritters", "lk03://"),
		new CrossPromoObject("skychasers", "1038866266", "com.bravelor.skychasers", "lk02://"),
		new CrossPromoObject("grumpycat", "1151747316", "com.bravelor.grumpycat", "lk04://"),
		new CrossPromoObject("nomcat", "969934912", "com.beltavex.nomcat", "lk01://")
	};
	
	private CrossPromoObject activeCrossPromoObject;

	/// <summary>
	/// Counts shows across all promos; -1 means no promo is available.
	/// </summary>
	private int rolloverIndex;
	private int showsPerPromo = 3;

	public Image promoImage;
	
	public bool IsVisible
	{
		get { return visible; }
	}
	
	private string locale = "en";

	public bool CrossPromoAvailable()
	{
		return rolloverIndex != -1;
	}

	int DecideTargetPromo()
	{
		// Integer division groups shows by promo. With 3 shows each, counts 0-2 pick promo 0 and
		// 3-5 pick promo 1, while 12 is past the four promos and wraps to 0.
		var targetPromoIndex = Mathf.FloorToInt(rolloverIndex / showsPerPromo);
		
		//loop back to begining
		if (targetPromoIndex > crossPromos.Count -1)
		{
			rolloverIndex = 0;
			targetPromoIndex = 0;
		}

		rolloverIndex++;

		PlayerPrefs.SetInt("cross_promo_rollover_index", rolloverIndex);
		PlayerPrefs.Save();

		return targetPromoIndex;
	}

	void Awake()
	{
		Disable();

		rolloverIndex = PlayerPrefs.GetInt("cross_promo_rollover_index", 0);
		
		// Ignore tutorial players.
		if (UserData.MetaTutorialStepProgress != UserData.MetaTutorialStep.Done)
		{
			return;
		}
		
		var crossPromoIndex = DecideTargetPromo();

		activeCrossPromoObject = crossPromos[crossPromoIndex];

		var loopCount = 0;
		var platformId = activeCrossPromoObject.playStoreId;

		while (NativeReviewRequest.CanOpenUrl(platformId))
		{
			loopCount++;
			// Adding 2 here, plus the ++ in DecideTargetPromo, jumps to the next group: from 1
			// (promo 0) to 3, which gives promo 1 and stores 4.
			rolloverIndex += showsPerPromo - 1; // -1 because the decide function also does a ++

			crossPromoIndex = DecideTargetPromo();
			
			activeCrossPromoObject = crossPromos[crossPromoIndex];
			
			platformId = activeCrossPromoObject.playStoreId;

			// More iterations than there are promos means all of them were skipped; this -1 is not
			// written to PlayerPrefs.
			if (loopCount > crossPromos.Count)
			{
				rolloverIndex = -1;
				break;
			}

		}

		// Languages not listed keep "en", and tutorial players return earlier and keep it too.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Russian:
				locale = "ru";
				break;

			case SystemLanguage.ChineseSimplified:
				locale = "zh";
				break;
					
			case SystemLanguage.ChineseTraditional:
				locale = "zt";
				break;

			case SystemLanguage.Japanese:
				locale = "ja";
				break;

			case SystemLanguage.Korean:
				locale = "ko";
				break;
		}
	}

	private void Update()
	{
		if (visible)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Close();
			}
		}
	}

	public void Close()
	{
		HideModal();
	}
	
	public void OpenURL()
	{
		Singleton<AppstoreHandler>.Instance.openAppInStore(activeCrossPromoObject.playStoreId);
	}

	public void ShowModal()
	{
		if (visible)
		{
			return;
		}
		
		visible = true;
		
		Enable();

		foreach (var menuItem in menuItems)
		{
			menuItem.startTween();
		}

		if (dimmerPanel != null)
		{
			dimmerPanel.Dim(0.4f);
		}

		// Images are looked up under CrossPromo/<id>/<locale>.
		var promoSprite = Resources.Load<Sprite>($"CrossPromo/{activeCrossPromoObject.id}/{locale}")
		                  ?? Resources.Load<Sprite>($"CrossPromo/{activeCrossPromoObject.id}/en"); //fallback on en
		promoImage.sprite = promoSprite;
	}

	public void HideModal()
	{
		if (!visible)
		{
			return;
		}

		foreach (var menuItem in menuItems)
		{
			menuItem.reverseTween().setOnComplete(Disable);
		}
		// visible clears only when the first item finishes hiding, so ShowModal is ignored until
		// then.
		menuItems[0].reverseTween().setOnComplete(()=>visible = false);
		
		if (dimmerPanel != null)
		{
			dimmerPanel.Dim(0);
		}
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
