// Stand-in for NGUI's Localization (the game's modified 2.x one): "key = value" language files from Resources/Localization/<Language>.txt.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	// The languages the game names, in the order currentIndex counts them (UILocalizeAtlas/UILocalizeFont references[]).
	static readonly string[] languages = { "English", "Russian" };
	const string startingLanguage = "English";

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;
	string mPostfix = string.Empty;

	static public Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent(typeof(Localization)) as Localization;
				}
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null || mInstance == this)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
			if (mLanguage == null) currentLanguage = startingLanguage;
		}
		else Destroy(gameObject);
	}

	// Setting it loads Resources/Localization/<value> and tells every object through OnLocalize(Localization).
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			mLanguage = value;
			mDictionary.Clear();
			if (!string.IsNullOrEmpty(value))
			{
				TextAsset txt = Resources.Load("Localization/" + value) as TextAsset;
				if (txt != null) Read(txt.text);
			}
			Broadcast();
		}
	}

	// The variant of the language chosen on the language button (LocalizationChange.languagePostfix).
	public string currentLanguagePostfix
	{
		get { return mPostfix; }
		set { mPostfix = value ?? string.Empty; }
	}

	// Index of the current language in languages (-1 if not one of them).
	public int currentIndex { get { return System.Array.IndexOf(languages, mLanguage); } }

	// The suffix the game appends to language-dependent sprite names.
	static public string getPostfix() { return instance.currentLanguagePostfix; }

	public string Get(string key)
	{
		string val;
		return (key != null && mDictionary.TryGetValue(key, out val)) ? val : key;
	}

	void Read(string text)
	{
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	void Broadcast()
	{
		Object[] gos = Object.FindObjectsOfType(typeof(GameObject));
		for (int i = 0; i < gos.Length; ++i)
			((GameObject)gos[i]).SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
	}
}
