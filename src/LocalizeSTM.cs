/*
 * On Awake, sets the sibling SuperTextMesh text from the localisation table.
 */
using UnityEngine;

public class LocalizeSTM : MonoBehaviour
{
	private void Awake()
	{
		base.GetComponent<SuperTextMesh>().Text = Localisation.StringForKey(this.translationKey);
	}

	public LocaleKey translationKey;
}
