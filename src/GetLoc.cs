/*
 * Static helpers for localized text that use a cached Localization instance, which they fetch
 * lazily when Init was not called. While no instance exists, Get falls back to
 * StringConverter.Localize.
 */
using UnityEngine;

public class GetLoc
{
    public static Localization loc;

    public static void Init()
    {
        loc = Localization.instance;
    }


    public static bool ContainsKey(string key)
    {
        // Unlike Get, this has no fallback, so it needs Localization.instance to exist.
        if (loc == null)
        {
            loc = Localization.instance;
        }
        return loc.ContainsKey(key);
    }



    public static string Get(string key)
    {

        if (loc == null)
        {
            loc = Localization.instance;
        }

        if (loc != null)
        {
            return loc.Get(key);
        }
        else
        {
            return StringConverter.Localize(key);
        }
    }

    /// <summary>
    /// The localized text of key, with args put into its {0}, {1}, ... places.
    /// </summary>
    public static string Get(string key, params object[] args)
    {
        return string.Format(Get(key), args);
    }

    internal static string GetLableString(string p)
    {
        // Localizes p first, then passes the resulting text to TG.GetLabelString.
        return TG.GetLabelString(GetLoc.Get(p));
    }
}
