/*
 * Declares where a language-picker window prefab is placed and runs it as a singleton popup. While
 * enabled, it pushes a closer keyed by its instance id onto the global UI closer stack and removes
 * that entry when disabled. Each language handler passes one language to the options object and
 * then hides the window. None of the handlers is called from within this file.
 */
using UnityEngine;

public class SelectLanguageWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "SelectLanguageWindow";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0, 0, -292.5022f);
        }
    }

}

public class SelectLanguageWindow : GHSingleton<SelectLanguageWindow, SelectLanguageWindowAttribute>
{
    void OnEnable()
    {
        // The instance id ties this push to the removal in OnDisable, so each enable and disable
        // pair adds and removes exactly this entry.
        GHGlobal.UICloser stackPack = new GHGlobal.UICloser(gameObject.GetInstanceID());
        stackPack.closeFn = MessageClose;
        stackPack.tr = transform;
        
        GHGlobal.PushUiCloserStack(stackPack);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    public void Init()
    {
        StagePropertie.RegisteUnload(this, false);
    }

    /// <summary>
    /// Closing through the stack only hides the window and leaves the language unchanged.
    /// </summary>
    void MessageClose()
    {
		gameObject.SetActive(false);
    }

	void MessageLanguageKorean()
	{
		NewOptionGV.instance.SetLanguage(COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_KOREAN);
		gameObject.SetActive(false);
	}

	void MessageLanguageEnglish()
	{
		NewOptionGV.instance.SetLanguage(COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_ENGLISH);
		gameObject.SetActive(false);
	}

	void MessageLanguageJapaness()
	{
		NewOptionGV.instance.SetLanguage(COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_JAPANESE);
		gameObject.SetActive(false);
	}

	void MessageLanguageChinesesS()
	{
		NewOptionGV.instance.SetLanguage(COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_S);
		gameObject.SetActive(false);
	}

	void MessageLanguageChinesesT()
	{
		NewOptionGV.instance.SetLanguage(COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_T);
		gameObject.SetActive(false);
	}

	void MessageLanguageThai()
	{
		NewOptionGV.instance.SetLanguage(COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_THAI);
		gameObject.SetActive(false);
	}
}
