/// <summary>
/// Points the guardian compose window singleton at the middle menu anchor and its prefab name.
/// </summary>
public class GuardianComposeAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return MenuContentsUIMiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "GuardianComposeWindow";
        }
    }
}
