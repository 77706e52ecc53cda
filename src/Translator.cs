/*
 * Keeps one scene-wide translator that maps the device language to a parser language name and a
 * font slot, loads the translation data, and pushes looked-up text and fonts to registered
 * ParserItems. Awake creates the DataParser from the configured CSV and JSON paths, then applies
 * Application.systemLanguage through SetLanguage, which reloads the data and refreshes every item.
 * Items join through AddItem, which gives them their current text at once, and later language
 * changes reach them through UpdateTexts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Translator : MonoBehaviour 
{
	/// <summary>
	/// Found through the scene object named "Translator", or created on demand by Instance.
	/// </summary>
	private static Translator mInstance;
	
	public string mCSVFile;
	public string mJsonFile;
	public bool mReadCSV = false;
	public bool mReadJson = false;
	public bool mSaveToJson = false;

	[SerializeField]
	private SystemLanguage mLanguage;
	/// <summary>
	/// Indexed by mFontIndex: slot 1 for Dutch, French, German, Italian, Norwegian, Portuguese,
	/// Spanish and Swedish, slot 2 for Polish and Russian, and slot 3 for Chinese and Korean, so
	/// those languages need at least four entries here.
	/// </summary>
	public List<Font> mAvaliableFonts = new List<Font>();
	private int mFontIndex = 0;

	private List<ParserItem> mItems;
	private DataParser mParser;

	/// <summary>
	/// Only some cases set mFontIndex; every other language uses slot 0, the text's own font.
	/// </summary>
	public void SetLanguage(SystemLanguage language)
	{
		mLanguage = language;
		// A SystemLanguage value with no case below leaves mParser.Language set to whatever the
		// previous call chose.
		mFontIndex = 0;
		switch(mLanguage)
		{
		case SystemLanguage.Afrikaans:
			mParser.Language = SystemLanguage.Afrikaans.ToString();			break;
		case SystemLanguage.Arabic:
			mParser.Language = SystemLanguage.Arabic.ToString();			break;
		case SystemLanguage.Basque:
			mParser.Language = SystemLanguage.Basque.ToString();			break;
		case SystemLanguage.Belarusian:
			mParser.Language = SystemLanguage.Belarusian.ToString();		break;
		case SystemLanguage.Bulgarian:
			mParser.Language = SystemLanguage.Bulgarian.ToString();			break;
		case SystemLanguage.Catalan:
			mParser.Language = SystemLanguage.Catalan.ToString();			break;
		case SystemLanguage.Chinese:
			// All three Chinese values share one parser language name and font slot 3.
			mParser.Language = "Chinese Simplified";						
			mFontIndex = 3;													break;
		case SystemLanguage.ChineseSimplified:
			mParser.Language = "Chinese Simplified";						
			mFontIndex = 3;													break;
		case SystemLanguage.ChineseTraditional:
			mParser.Language = "Chinese Simplified";						
			mFontIndex = 3;													break;
		case SystemLanguage.Czech:
			mParser.Language = SystemLanguage.Czech.ToString();				break;
		case SystemLanguage.Danish:
			mParser.Language = SystemLanguage.Danish.ToString();			break;
		case SystemLanguage.Dutch:
			mParser.Language = SystemLanguage.Dutch.ToString();				
			mFontIndex = 1;													break;
		case SystemLanguage.English:
			mParser.Language = SystemLanguage.English.ToString();			
			mFontIndex = 0;													break;
		case SystemLanguage.Estonian:
			mParser.Language = SystemLanguage.Estonian.ToString();			break;
		case SystemLanguage.Faroese:
			mParser.Language = SystemLanguage.Faroese.ToString();			break;
		case SystemLanguage.Finnish:
			mParser.Language = SystemLanguage.Finnish.ToString();			break;
		case SystemLanguage.French:
			mParser.Language = SystemLanguage.French.ToString();			
			mFontIndex = 1;													break;
		case SystemLanguage.German:
			mParser.Language = SystemLanguage.German.ToString();			
			mFontIndex = 1;													break;
		case SystemLanguage.Greek:
			mParser.Language = SystemLanguage.Greek.ToString();				break;
		case SystemLanguage.Hebrew:
			mParser.Language = SystemLanguage.Hebrew.ToString();			break;
		case SystemLanguage.Hungarian:
			mParser.Language = SystemLanguage.Hungarian.ToString();			break;
		case SystemLanguage.Icelandic:
			mParser.Language = SystemLanguage.Icelandic.ToString();			break;
		case SystemLanguage.Indonesian:
			mParser.Language = SystemLanguage.Indonesian.ToString();		break;
		case SystemLanguage.Italian:
			mParser.Language = SystemLanguage.Italian.ToString();			
			mFontIndex = 1;													break;
		case SystemLanguage.Japanese:
			mParser.Language = SystemLanguage.Japanese.ToString();			break;
		case SystemLanguage.Korean:
			mParser.Language = SystemLanguage.Korean.ToString();			
			mFontIndex = 3;													break;
		case SystemLanguage.Latvian:
			mParser.Language = SystemLanguage.Latvian.ToString();			break;
		case SystemLanguage.Lithuanian:
			mParser.Language = SystemLanguage.Lithuanian.ToString();		break;
		case SystemLanguage.Norwegian:
			mParser.Language = SystemLanguage.Norwegian.ToString();			
			mFontIndex = 1;													break;
		case SystemLanguage.Polish:
			mParser.Language = SystemLanguage.Polish.ToString();			
			mFontIndex = 2;													break;
		case SystemLanguage.Portuguese:
			mParser.Language = SystemLanguage.Portuguese.ToString();		
			mFontIndex = 1;													break;
		case SystemLanguage.Romanian:
			mParser.Language = SystemLanguage.Romanian.ToString();			break;
		case SystemLanguage.Russian:
			mParser.Language = SystemLanguage.Russian.ToString();			
			mFontIndex = 2;													break;
		case SystemLanguage.SerboCroatian:
			mParser.Language = SystemLanguage.SerboCroatian.ToString();		break;
		case SystemLanguage.Slovak:
			mParser.Language = SystemLanguage.Slovak.ToString();			break;
		case SystemLanguage.Slovenian:
			mParser.Language = SystemLanguage.Slovenian.ToString();			break;
		case SystemLanguage.Spanish:
			// The variant depends on the whole-hour part of the local UTC offset. UTC-5 gives
			// Hours = -5 and Latin Spanish. UTC+1 gives European Spanish, and so does UTC-0:30,
			// whose Hours is 0.
			System.TimeZone localZone = System.TimeZone.CurrentTimeZone;
			System.TimeSpan time = localZone.GetUtcOffset(System.DateTime.Now);
			if(time.Hours < 0)
			{
				mParser.Language = "Latin Spanish";
			}
			else
			{
				mParser.Language = "European Spanish";
			}
			mFontIndex = 1;													break;
		case SystemLanguage.Swedish:
			mParser.Language = SystemLanguage.Swedish.ToString();			
			mFontIndex = 1;													break;
		case SystemLanguage.Thai:
			mParser.Language = SystemLanguage.Thai.ToString();				break;
		case SystemLanguage.Turkish:
			mParser.Language = SystemLanguage.Turkish.ToString();			break;
		case SystemLanguage.Ukrainian:
			mParser.Language = SystemLanguage.Ukrainian.ToString();			break;
		case SystemLanguage.Vietnamese:
			mParser.Language = SystemLanguage.Vietnamese.ToString();		break;
		case SystemLanguage.Unknown:
			mParser.Language = SystemLanguage.Unknown.ToString();
			Debug.LogWarning("Language Unknown - Will result in errors");		break;
		}

		// CSV wins when both flags are set; with neither set, no data is reloaded before the
		// refresh.
		if(mReadCSV)
		{
			LoadCSVData();
		}
		else if(mReadJson)
		{
			LoadJsonData();
		}

		UpdateTexts();
	}

	public static Translator Instance
	{
		get
		{
			if(mInstance == null)
			{
				// GameObject.Find only returns active objects, so an inactive Translator in the
				// scene is passed over and a new one is created.
				GameObject translate = GameObject.Find("Translator");
				if(translate != null)
				{
					mInstance = translate.GetComponent<Translator>();
				}
				else
				{
					Create();
				}
			}
			return mInstance;
		}
	}

	private static void Create()
	{
		// AddComponent runs Awake at once on the new active object, so the parser exists by the
		// time Instance returns.
		mInstance = new GameObject{name = "Translator"}.AddComponent<Translator>();
	}

	void Awake() 
	{
		// The parser takes the file paths set on this component, and SetLanguage below
		// dereferences it, so it must be created first.
		if(mParser == null)
		{
			mParser = new DataParser(mCSVFile, mJsonFile);
		}

		if(mItems == null)
		{
			mItems = new List<ParserItem>();
		}

		SystemLanguage language = Application.systemLanguage;
		SetLanguage(language);

		// Runs after the chosen language's data has been loaded.
		if(mSaveToJson)
		{
			mParser.SaveToJson();
		}
	}


	/// <summary>
	/// Looks the key up in whichever language data the parser currently holds.
	/// </summary>
	public string Token(string i_key)
	{
		return mParser.TokenFromKey(i_key);
	}

	/// <summary>
	/// Returns null for slot 0. A slot past the end of mAvaliableFonts logs an error and falls back
	/// to the first font, so slot 3 with three fonts returns mAvaliableFonts[0].
	/// </summary>
	public Font GetFont()
	{
		if(mFontIndex == 0)
		{
			return null;
		}
		if(mAvaliableFonts.Count > mFontIndex)
		{
			return mAvaliableFonts[mFontIndex];
		}
		
		Debug.LogError("Tried to pull a font index that isn't in the array. ");
		return mAvaliableFonts[0];
	}

	public void UpdateTexts()
	{
		if(mItems != null)
		{
			for(int i = 0; i < mItems.Count; i ++)
			{
				mItems[i].SetText(mParser.TokenFromKey(mItems[i].mKey));
				// The font comes from the singleton, so every item gets the same slot.
				mItems[i].SetFont(Translator.Instance.GetFont());
			}
		}
	}

	/// <summary>
	/// Adding the same item twice keeps one entry, but its text and font are refreshed on each
	/// call.
	/// </summary>
	public void AddItem(ParserItem i_item)
	{
		if(!mItems.Contains(i_item))
		{
			mItems.Add(i_item);
		}
		
		i_item.SetText(mParser.TokenFromKey(i_item.mKey));
		i_item.SetFont(Translator.Instance.GetFont());
	}

	/// <summary>
	/// A removed item no longer receives updates from UpdateTexts.
	/// </summary>
	public void RemoveItem(ParserItem i_item)
	{
		if(mItems.Contains(i_item))
		{
			mItems.Remove(i_item);
		}
	}

	public void LoadCSVData()
	{
		// A failed load is only logged; SetLanguage still goes on to refresh every item.
		if(!mParser.LoadCSV())
		{
			Debug.LogError("Parser failed CVS");
		}
	}

	public void LoadJsonData()
	{
		if(!mParser.LoadJson())
		{
			Debug.LogError("Parser failed Json");
		}
	}
}
