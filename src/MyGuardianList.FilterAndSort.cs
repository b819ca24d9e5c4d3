using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The element filter and the sort of other guardian lists (sell, arena deck, tower deck), with
/// the same comparers and labels as StartSort.
/// </summary>
public partial class MyGuardianList
{
    /// <summary>
    /// None shows every element; the others match Attackable.MonsterElement by value.
    /// </summary>
    public enum ElementFilterType
    {
        NotInit = -1,
        None = 0,
        Fire = 1,
        Water = 2,
        Nature = 3,
        Light = 4,
        Darkness = 5,
    }

    public static bool IsVisibleElement(ElementFilterType filter, Attackable.MonsterElement element)
    {
        if (filter == ElementFilterType.None || filter == ElementFilterType.NotInit)
            return true;
        return (int)filter == (int)element;
    }

    /// <summary>
    /// GuardianGrade.All (0) shows every grade; any other value shows that star grade only.
    /// </summary>
    public static bool IsVisibleGrade(GuardianGrade filter, int starGrade)
    {
        if (filter == GuardianGrade.All || filter == GuardianGrade.NotInit)
            return true;
        return (int)filter == starGrade;
    }

    /// <summary>
    /// The comparers sort in one order; the callers reverse the list while the up icon shows.
    /// </summary>
    public static void SetScendingIcon(GuardianSortPopup.ScendingType order, UISprite iconUp, UISprite iconDown)
    {
        bool ascending = order == GuardianSortPopup.ScendingType.Ascending;
        if (iconUp != null)
            iconUp.enabled = ascending;
        if (iconDown != null)
            iconDown.enabled = !ascending;
    }

    /// <summary>
    /// Sorts guardianList as StartSort does for sortType and returns the label for the sort
    /// button.
    /// </summary>
    public static string ExecuteSortGuardianList(SortType sortType, List<Client.GuardianInfo> guardianList, bool OnlyNotDeployedGuardian = false)
    {
        switch (sortType)
        {
            case SortType.Level:
                guardianList.Sort(new Level_Comparer());
                return GetLoc.Get("레벨");
            case SortType.Attack:
                guardianList.Sort(new Attack_Comparer());
                return GetLoc.Get("공격력");
            case SortType.Hp:
                guardianList.Sort(new Hp_Comparer());
                return GetLoc.Get("체력");
            case SortType.Name:
                guardianList.Sort(new Name_Comparer());
                return GetLoc.Get("정렬_종류");
            case SortType.Grade:
                guardianList.Sort(new Grade_Comparer());
                return GetLoc.Get("등급");
            case SortType.Date:
                guardianList.Sort(new Date_Comparer());
                return GetLoc.Get("_입수");
            case SortType.Like:
                guardianList.Sort(new Like_Comparer());
                return GetLoc.Get("_좋아요");
            case SortType.Element:
                guardianList.Sort(new Element_Comparer());
                return GetLoc.Get("_Attribute");
            default:
                return GetLoc.Get("_정렬");
        }
    }
}
