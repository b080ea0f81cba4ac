/*
 * On Awake, replaces the sibling TextMeshProUGUI text with the string for translationKey.
 */
using TMPro;
using UnityEngine;

public class LocalizeTMP : MonoBehaviour
{
	private void Awake()
	{
		base.GetComponent<TextMeshProUGUI>().text = Localisation.StringForKey(this.translationKey);
	}

	public LocaleKey translationKey;
}
