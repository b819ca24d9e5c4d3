/// <summary>
/// Resolves the player's current localized language to a language enum and opens a web view on that
/// language's community home page, with English and Thai sharing one page and both Chinese variants
/// sharing another. A language with no case leaves homeUrl unassigned, yet ShowWebView is still
/// called.
/// </summary>
public class NaverCafeManager
{
    public static void ExecuteHome()
    {
        string homeUrl = string.Empty;

        var lange = CommonEnum.GetLanguage(Localization.LoadCurrentLanguage());

        switch (lange)
        {
            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_KOREAN:
                homeUrl = "https://cafe.example/home";
                break;
            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_JAPANESE:
                homeUrl = "https://social.example/page-jp/";
                break;
            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_ENGLISH:
            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_THAI:
                homeUrl = "https://social.example/page-en/";
                break;
            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_S:
            case COUNTRY_LANGUAGE.COUNTRY_LANGUAGE_CHINESE_T:
                homeUrl = "http://microblog.example/p/0000000000";
                break;
        }

        EtceteraUtil.ShowWebView(homeUrl);
    }
}
