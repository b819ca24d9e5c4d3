/// <summary>
/// Names the NewGuardianBookDetailInfo prefab and its parent path, the contents UI's middle anchor.
/// </summary>
public class NewGuardianBookDetailInfoAttribute : GHSingletonAttribute
{
	public override string OrigianlPath => GHSingletonAttribute.MenuContentsUIMiddleAnchor;

	public override string PrefabName => "NewGuardianBookDetailInfo";
}
