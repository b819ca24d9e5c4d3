/*
 * Remembers a guardian list's sort type, element filter, grade filter and sort order across
 * sessions in PlayerPrefs. Each value is cached in a field that starts as NotInit. The first get
 * reads it from PlayerPrefs, and each set writes and saves only when the value changes.
 * ChangeOrder toggles the stored order through the Order property.
 */
using Client;

public class SortKeeper
{
    private MyGuardianList.SortType defaultSort;

    private string SortTypeKey;
    private string ElementTypeKey;
    private string GradeTypeKey;
    private string OrderKey;

    /// <summary>
    /// key prefixes every stored name, so lists built with different keys keep separate settings;
    /// key "Arena" gives ArenaDeloyLastSort, ArenaElementLastSort, ArenaGradeLastSort and
    /// ArenaOrder.
    /// </summary>
    public SortKeeper(string key, MyGuardianList.SortType _defaultSort = MyGuardianList.SortType.Level)
    {
        defaultSort = _defaultSort;

        SortTypeKey = key + "DeloyLastSort";
        ElementTypeKey = key + "ElementLastSort";
        GradeTypeKey = key + "GradeLastSort";
        OrderKey = key + "Order";
    }

    /// <summary>
    /// NotInit marks a value not yet read; the first get loads it, falling back to defaultSort when
    /// the key is absent.
    /// </summary>
    private MyGuardianList.SortType mLastSortType = MyGuardianList.SortType.NotInit;
    public MyGuardianList.SortType LastSortType
    {
        get
        {
            if (mLastSortType == MyGuardianList.SortType.NotInit)
            {
                mLastSortType = (MyGuardianList.SortType)UnityEngine.PlayerPrefs.GetInt(SortTypeKey, (int)defaultSort);
            }
            return mLastSortType;
        }

        // Skipping the write for an unchanged value avoids a PlayerPrefs save on every assignment;
        // the cached field is updated either way.
        set
        {
            if (mLastSortType != value)
            {
                UnityEngine.PlayerPrefs.SetInt(SortTypeKey, (int)value);
                UnityEngine.PlayerPrefs.Save();
            }
            mLastSortType = value;
        }
    }

    private MyGuardianList.ElementFilterType mLastElementFilter = MyGuardianList.ElementFilterType.NotInit;
    public MyGuardianList.ElementFilterType LastElementFilter
    {
        get
        {
            if (mLastElementFilter == MyGuardianList.ElementFilterType.NotInit)
            {
                // The element filter defaults to stored 0 when the key is absent, as do the grade
                // filter and order below.
                mLastElementFilter = (MyGuardianList.ElementFilterType)UnityEngine.PlayerPrefs.GetInt(ElementTypeKey, 0);
            }
            return mLastElementFilter;
        }

        set
        {
            if (mLastElementFilter != value)
            {
                UnityEngine.PlayerPrefs.SetInt(ElementTypeKey, (int)value);
                UnityEngine.PlayerPrefs.Save();
            }
            mLastElementFilter = value;
        }
    }

    private GuardianGrade mLastGradeFilter = GuardianGrade.NotInit;
    public GuardianGrade LastGradeFilter
    {
        get
        {
            if (mLastGradeFilter == GuardianGrade.NotInit)
            {
                mLastGradeFilter = (GuardianGrade)UnityEngine.PlayerPrefs.GetInt(GradeTypeKey, 0);
            }
            return mLastGradeFilter;
        }

        set
        {
            if (mLastGradeFilter != value)
            {
                UnityEngine.PlayerPrefs.SetInt(GradeTypeKey, (int)value);
                UnityEngine.PlayerPrefs.Save();
            }
            mLastGradeFilter = value;
        }
    }

    private GuardianSortPopup.ScendingType mOrder = GuardianSortPopup.ScendingType.NotInit;
    public GuardianSortPopup.ScendingType Order
    {
        get
        {
            if (mOrder == GuardianSortPopup.ScendingType.NotInit)
            {
                mOrder = (GuardianSortPopup.ScendingType)UnityEngine.PlayerPrefs.GetInt(OrderKey, 0);
            }
            return mOrder;
        }

        set
        {
            if (mOrder != value)
            {
                UnityEngine.PlayerPrefs.SetInt(OrderKey, (int)value);
                UnityEngine.PlayerPrefs.Save();
            }
            mOrder = value;
        }
    }

    /// <summary>
    /// Swaps Ascending and Descending and returns the new order; any other value is returned
    /// unchanged.
    /// </summary>
    internal GuardianSortPopup.ScendingType ChangeOrder()
    {
        if (Order == GuardianSortPopup.ScendingType.Ascending)
        {
            Order = GuardianSortPopup.ScendingType.Descending;
        }
        else if (Order == GuardianSortPopup.ScendingType.Descending)
        {
            Order = GuardianSortPopup.ScendingType.Ascending;
        }

        return Order;
    }
}
