using UnityEngine;
using System.Collections;

/// <summary>
/// Localises the text or image of its object: a UILabel, TextMesh or UI Text shows
/// GetLoc.Get(key), and a UITexture loads the icon that GetLoc.Get(key) names. The key is taken
/// from the text the object starts with, and setting it applies it at once; the text is applied
/// again whenever the object is enabled or a language is loaded, with any text code wrote over it
/// meanwhile as the key.
/// With dontLocalize set nothing is changed, so code that writes finished text keeps it (callers
/// that do localise themselves also write the finished text as the key, which GetLoc then hands
/// back unchanged).
/// </summary>
public class GHLocalize : MonoBehaviour
{
	public bool dontLocalize;

	private string m_key;
	private string applied;
	private bool makePixelPerfect;
	private bool useColorOnComplete;
	private Color colorOnComplete;

	public string key
	{
		get { return m_key; }
		set
		{
			m_key = value;
			Localize();
		}
	}

	void Awake()
	{
		if (m_key == null)
			m_key = CurrentText();
	}

	void OnEnable()
	{
		// Text that code wrote over the last localised text while the object was off is the new key.
		string text = CurrentText();
		if (applied != null && text != null && text != applied)
			m_key = text;
		Localize();
	}

	/// <summary>
	/// The texture is made pixel perfect each time its icon is loaded.
	/// </summary>
	public void SetMakePixelPerfect()
	{
		makePixelPerfect = true;
		UITexture uiTexture = GetComponent<UITexture>();
		if (uiTexture != null && uiTexture.mainTexture != null)
			uiTexture.MakePixelPerfect();
	}

	/// <summary>
	/// The texture is tinted with this colour each time its icon is loaded.
	/// </summary>
	public void SetUITextureColorOnCompleteLocalize(Color color)
	{
		useColorOnComplete = true;
		colorOnComplete = color;
		UITexture uiTexture = GetComponent<UITexture>();
		if (uiTexture != null && uiTexture.mainTexture != null)
			uiTexture.color = color;
	}

	// Sent by Localization when a language is loaded: the text is applied again in it.
	void OnLocalize(Localization localization)
	{
		OnEnable();
	}

	string CurrentText()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null)
			return label.text;
		TextMesh textMesh = GetComponent<TextMesh>();
		if (textMesh != null)
			return textMesh.text;
		UnityEngine.UI.Text uiText = GetComponent<UnityEngine.UI.Text>();
		if (uiText != null)
			return uiText.text;
		return null;
	}

	void Localize()
	{
		if (dontLocalize || string.IsNullOrEmpty(m_key))
			return;

		string localized = GetLoc.Get(m_key);
		applied = localized;

		UILabel label = GetComponent<UILabel>();
		if (label != null)
			label.text = localized;
		TextMesh textMesh = GetComponent<TextMesh>();
		if (textMesh != null)
			textMesh.text = localized;
		UnityEngine.UI.Text uiText = GetComponent<UnityEngine.UI.Text>();
		if (uiText != null)
			uiText.text = localized;

		UITexture uiTexture = GetComponent<UITexture>();
		if (uiTexture != null && gameObject.activeInHierarchy)
			StartCoroutine(LoadTextureCo(uiTexture, localized));
	}

	IEnumerator LoadTextureCo(UITexture uiTexture, string textureName)
	{
		yield return StartCoroutine(BundleManager.BundleTextureLoad(uiTexture, textureName, null));
		if (uiTexture == null)
			yield break;
		if (makePixelPerfect)
			uiTexture.MakePixelPerfect();
		if (useColorOnComplete)
			uiTexture.color = colorOnComplete;
	}
}
