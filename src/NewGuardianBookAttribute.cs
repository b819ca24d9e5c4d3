/// <summary>
/// Names the NewGuardianBook prefab and its parent path, the contents UI's middle anchor.
/// </summary>
public class NewGuardianBookAttribute : GHSingletonAttribute
{
	public override string OrigianlPath => GHSingletonAttribute.MenuContentsUIMiddleAnchor;

	public override string PrefabName => "NewGuardianBook";
}
