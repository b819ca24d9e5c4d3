/// <summary>
/// Placement data for a GHSingleton window (not a System.Attribute): the scene path of the
/// anchor it is created under, its prefab, local position and scale, and whether it starts shown.
/// The constants are the scene paths of the NGUI anchors, "RootObject/Camera/Panel/Anchor".
/// </summary>
public abstract class GHSingletonAttribute
{
	public const string MenuContentsUIMiddleAnchor = "MenuContentsUI/Camera/Panel/MiddleAnchor";
	public const string MenuContentsUI2MiddleAnchor = "MenuContentsUI2/Camera/Panel/MiddleAnchor";
	public const string ContentsUI1_MiddleAnchor = "MenuContentsUI/Camera/Panel/MiddleAnchor";
	public const string ContentsUI1_RightAnchor = "MenuContentsUI/Camera/Panel/RightAnchor";
	public const string ContentsUI2_MiddleAnchor = "MenuContentsUI2/Camera/Panel/MiddleAnchor";
	public const string ContentsUI2_RightAnchor = "MenuContentsUI2/Camera/Panel/RightAnchor";
	public const string ContentsUI2_WideRightAnchor = "MenuContentsUI2/Camera/Panel/WideRightAnchor";
	public const string ContentsUI3_MiddleAnchor = "MenuContentsUI3/Camera/Panel/MiddleAnchor";
	public const string MenuUIMidleAnchor = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
	public const string MenuAttackMonsterPopUpUIPanel = "MenuAttackMonsterPopUpUI/Camera/Panel";
	public const string StageUIRoot = "StageUIRoot/Camera/Panel/MiddleAnchor";

	/// <summary>
	/// Scene path of the object the window is created under.
	/// </summary>
	public abstract string OrigianlPath
	{
		get;
	}

	/// <summary>
	/// With no prefab name, the last segment of OrigianlPath names the object (TG.InstantiateUI).
	/// </summary>
	public virtual string PrefabName
	{
		get { return null; }
	}

	/// <summary>
	/// null places the window at the anchor's origin.
	/// </summary>
	public virtual MessageVector3 LocalPosition
	{
		get { return null; }
	}

	/// <summary>
	/// null keeps scale one.
	/// </summary>
	public virtual MessageVector3 LocalScale
	{
		get { return null; }
	}

	public virtual bool InitActiveState
	{
		get { return false; }
	}
}
