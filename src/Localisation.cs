/*
 * Lazily created, persistent localisation store. The first access to singleton builds a GameObject
 * that survives scene loads and runs Setup. Setup maps the system language to a Languages value
 * and a CultureInfo, loads the JSON text resource named after that language, and keeps its
 * key/value table and ordinal array. The static helpers then read from that table by enum name, by
 * 1-based position, or by language for the title sprite.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class Localisation : MonoBehaviour
{
	public static Localisation singleton
	{
		get
		{
			// Unity's bool conversion also treats a destroyed instance as missing, so a new one is
			// built.
			if (!Localisation._singleton)
			{
				GameObject localisationObject = new GameObject("Localisation");
				UnityEngine.Object.DontDestroyOnLoad(localisationObject);
				Localisation._singleton = localisationObject.AddComponent<Localisation>();
				// _singleton is assigned before Setup runs, so Setup's own use of singleton
				// returns this instance.
				Localisation._singleton.Setup();
			}
			return Localisation._singleton;
		}
	}

	public Localisation.Languages publicLanguage
	{
		get
		{
			return this.language;
		}
	}

	public bool SupportsFacebook
	{
		get
		{
			// Both Supports properties are false only for ChineseSimplified, which also covers a
			// plain Chinese system language.
			return this.language != Localisation.Languages.ChineseSimplified;
		}
	}

	public bool SupportsLeaderboards
	{
		get
		{
			return this.language != Localisation.Languages.ChineseSimplified;
		}
	}

	private void Setup()
	{
		switch (Application.systemLanguage)
		{
		case SystemLanguage.German:
			this.language = Localisation.Languages.German;
			this.culture = new CultureInfo("de-DE");
			break;
		case SystemLanguage.French:
			this.language = Localisation.Languages.French;
			this.culture = new CultureInfo("fr-FR");
			break;
		case SystemLanguage.Italian:
			this.language = Localisation.Languages.Italian;
			this.culture = new CultureInfo("it-IT");
			break;
		case SystemLanguage.Japanese:
			this.language = Localisation.Languages.Japanese;
			this.culture = new CultureInfo("ja-JP");
			break;
		case SystemLanguage.Korean:
			this.language = Localisation.Languages.Korean;
			this.culture = new CultureInfo("ko-KR");
			break;
		case SystemLanguage.Portuguese:
			this.language = Localisation.Languages.Portuguese;
			this.culture = new CultureInfo("pt-PT");
			break;
		case SystemLanguage.Russian:
			this.language = Localisation.Languages.Russian;
			this.culture = new CultureInfo("ru-RU");
			break;
		case SystemLanguage.Spanish:
			this.language = Localisation.Languages.Spanish;
			this.culture = new CultureInfo("es-ES");
			break;
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
			this.language = Localisation.Languages.ChineseSimplified;
			this.culture = new CultureInfo("zh-CN");
			break;
		case SystemLanguage.ChineseTraditional:
			this.language = Localisation.Languages.ChineseTraditional;
			this.culture = new CultureInfo("zh-TW");
			break;
		// language keeps its field default, English, the first enum member. A Dutch system
		// therefore loads Localisation/English with the en-US culture.
		default:
			this.culture = new CultureInfo("en-US");
			break;
		}
		// Enum ToString gives the member name, so Japanese gives Localisation/Japanese.
		string resourcePath = string.Format("Localisation/{0}", this.language);
		TextAsset textAsset = Resources.Load(resourcePath) as TextAsset;
		// A missing resource leaves textAsset null, and reading its text throws.
		this.localisation = JsonConvert.DeserializeObject<Dictionary<string, object>>(textAsset.text);
		// The PositionNumbers entry must be a JSON array, which Json.NET returns as a JArray. It
		// is converted once into a string array.
		this.ordinalStrings = ((JArray)singleton.localisation[LocaleKey.PositionNumbers.ToString()]).ToObject<string[]>();
	}

	public static Sprite TitleScreenSprite()
	{
		// Only these five languages have their own title sprite. The rest fall back to the English
		// one.
		switch (Localisation.singleton.language)
		{
		case Localisation.Languages.Japanese:
		case Localisation.Languages.Korean:
		case Localisation.Languages.Russian:
		case Localisation.Languages.ChineseSimplified:
		case Localisation.Languages.ChineseTraditional:
			return Resources.Load<Sprite>(string.Format("Localisation/TitleScreens/{0}", Localisation.singleton.language));
		default:
			return Resources.Load<Sprite>("Localisation/TitleScreens/English");
		}
	}

	public static string StringForKey(LocaleKey key)
	{
		string keyName = key.ToString();
		// Keys are LocaleKey member names, and an absent key yields "missing". A non-string JSON
		// value, such as a number or an array, fails the string cast.
		return (!Localisation.singleton.localisation.ContainsKey(keyName)) ? "missing" : ((string)Localisation.singleton.localisation[keyName]);
	}

	public static string OrdinalForNumber(int number)
	{
		// Position is 1-based, so 1 reads index 0. A 0, or a number past the array's length,
		// throws IndexOutOfRangeException.
		return (Localisation.singleton.ordinalStrings != null) ? Localisation.singleton.ordinalStrings[number - 1] : "missingst";
	}

	private static void PoopOutRequiredCharacters()
	{
		string text = string.Empty;
		string pattern = "[{}<>=#/A-Za-z0-9\"]+";
		foreach (object value in Localisation.singleton.localisation.Values)
		{
			text = string.Concat(new object[] { text, value });
		}
		text = Regex.Replace(text, pattern, string.Empty);
		text = Regex.Replace(text, "[✀-➿]|(?:\ud83c[\udde6-\uddff]){2}|[\ud800-\udbff][\udc00-\udfff]|[#-9]\ufe0f?⃣|㊙|㊗|〽|〰|Ⓜ|\ud83c[\udd70-\udd71]|\ud83c[\udd7e-\udd7f]|🆎|\ud83c[\udd91-\udd9a]|\ud83c[\udde6-\uddff]|[\ud83c[\ude01-\ude02]|🈚|🈯|[\ud83c[\ude32-\ude3a]|[\ud83c[\ude50-\ude51]|‼|⁉|[▪-▫]|▶|◀|[◻-◾]|©|®|™|ℹ|🀄|[☀-⛿]|⬅|⬆|⬇|⬛|⬜|⭐|⭕|⌚|⌛|⌨|⏏|[⏩-⏳]|[⏸-⏺]|🃏|⤴|⤵|[←-⇿]", string.Empty);
		string requiredCharacters = new string(Enumerable.ToArray<char>(Enumerable.Distinct<char>(text.ToCharArray())));
		string path = "Assets/Resources/test.txt";
		StreamWriter streamWriter = new StreamWriter(path, true);
		streamWriter.WriteLine(requiredCharacters);
		streamWriter.Close();
	}

	private static Localisation _singleton;

	private Dictionary<string, object> localisation;

	private string[] ordinalStrings;

	public CultureInfo culture;

	private Localisation.Languages language;

	public enum Languages
	{
		English,
		German,
		Spanish,
		French,
		Italian,
		Japanese,
		Korean,
		Portuguese,
		Russian,
		ChineseSimplified,
		ChineseTraditional
	}
}
