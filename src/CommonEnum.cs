/*
 * Maps a language name string to COUNTRY_LANGUAGE and falls back to English for any unrecognised
 * name. It logs the result when debug logging is on.
 */
using UnityEngine;

public class CommonEnum
{
	public static COUNTRY_LANGUAGE GetLanguage(string language)
	{
		// Matching is exact and case-sensitive, so "korean" falls back to English.
		COUNTRY_LANGUAGE retval = COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_ENGLISH;

		switch (language)
		{
			case "Japanese":
				retval = COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_JAPANESE;
				break;
			case "Korean":
				retval = COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_KOREAN;
				break;
			case "English":
				retval = COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_ENGLISH;
				break;
			case "ChineseS":
				retval = COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_S;
				break;
			case "ChineseT":
				retval = COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_T;
				break;
			case "Thai":
				retval = COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_THAI;
				break;
		};

		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(retval);
		}
		return retval;
	}
}
