// Stand-in for NGUI (Localization, with the studio's additions LoadCurrentLanguage, ContainsKey,
// IsInitDictionary and ChangeLanguageNoCoroutine): a scene component that looks keys up in a
// dictionary read from the text asset named after the language (assets/<language>.txt, one
// "key = value" a line, split at the first " = ", or at the first '=' where there is none; lines starting
// with "//" and lines with no '=' are skipped; "\n" in a key or a value becomes a line break); a language
// loaded sends OnLocalize to the active objects.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	const string LanguageKey = "Language";

	static Localization mInstance;

	// Null until a Localization component exists; the game checks for that.
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
			return mInstance;
		}
	}

	Dictionary<string, string> mDictionary;
	string mLanguage;

	// The saved language choice, without needing an instance; "English" until one is saved.
	public static string LoadCurrentLanguage()
	{
		return PlayerPrefs.GetString(LanguageKey, "English");
	}

	// Null until a language is loaded. Setting another language loads it and saves the choice.
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage != value)
				Load(value);
		}
	}

	void Awake()
	{
		if (mInstance != null && mInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		mInstance = this;
		DontDestroyOnLoad(gameObject);
		currentLanguage = LoadCurrentLanguage();
	}

	// A choice saved straight to PlayerPrefs (the first-run language selection does that) takes
	// effect on the next frame.
	void Update()
	{
		string saved = LoadCurrentLanguage();
		if (saved != mLanguage)
			Load(saved);
	}

	void OnDestroy()
	{
		if (mInstance == this)
			mInstance = null;
	}

	// Loads the language again even when it is the current one (after new resources arrive).
	public void ChangeLanguageNoCoroutine(string language)
	{
		Load(language);
	}

	// Whether a language file has been read into the dictionary.
	public bool IsInitDictionary()
	{
		return mDictionary != null;
	}

	public bool ContainsKey(string key)
	{
		return mDictionary != null && key != null && mDictionary.ContainsKey(key);
	}

	// The text for the key, or the key itself when it has none.
	public string Get(string key)
	{
		string value;
		if (mDictionary != null && key != null && mDictionary.TryGetValue(key, out value))
			return value;
		return key;
	}

	void Load(string language)
	{
		mLanguage = language;
		if (string.IsNullOrEmpty(language))
			return;
		PlayerPrefs.SetString(LanguageKey, language);
		TextAsset asset = Resources.Load(language, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("Localization: no text asset for language " + language);
			mDictionary = null;
			return;
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//"))
				continue;
			// Keys may hold '=' (a colour tag), so " = " splits the line where it has one.
			int eq = line.IndexOf(" = ");
			int valueStart = eq + 3;
			if (eq < 0)
			{
				eq = line.IndexOf('=');
				valueStart = eq + 1;
			}
			if (eq <= 0)
				continue;
			// Keys may hold line ends too (written \n, as in values).
			string key = line.Substring(0, eq).Trim().Replace("\\n", "\n");
			dictionary[key] = line.Substring(valueStart).Trim().Replace("\\n", "\n");
		}
		mDictionary = dictionary;
		// As NGUI does when a language is loaded, every active object hears OnLocalize.
		foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
			go.SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
	}
}
