using UnityEngine;

/// <summary>
/// 말단 info class
/// </summary>
public class SubCategoryInfo : MonoBehaviour
{
	/// <summary>
	/// sub 리스트(튜토리얼 면 튜토리얼로 된 부분으로 되도록 
	/// </summary>
	public HelpInfo.Title[] SubCategorysType;
}
