/*
 * Wraps a single targeting finder. The constructor always creates an in-range finder and calls its
 * Init, so the range is 15, and the other methods forward to it. FindTargets and OrderTargets
 * discard the finder's boolean results, so a caller learns of an empty search only when GetTarget
 * returns null.
 */
using UnityEngine;

public class TargetingManager
{
    public enum FindMethod
    {
        InRange = 0,
    }

    public enum OrderMethod
    {
        InNear = 0,
    }


    public TargetingFinder              TargetingFinder;
    public TargetingOrderer             TargetingOrderer;

    public FindMethod                   findMethod;
    public OrderMethod                  orderMethod;

    public int MaxTargetCount = 1;

    public TargetingManager()
    {
        findMethod = FindMethod.InRange;
        TargetingFinder = new TargetingFinderInRange();

        ((TargetingFinderInRange)TargetingFinder).Init();
    }

    public void SetBaseObjectInfo(Component p_objInfo)
    {
        TargetingFinder.SetBaseComponentInfo(p_objInfo);
    }

    public void SetFindOptionInfo(Component p_objInfo)
    {

    }

    public Component GetTarget()
    {
        return TargetingFinder.GetTarget();
    }

    public void FindTargets()
    {
        TargetingFinder.FindTargets();
    }

    public void OrderTargets()
    {
        TargetingFinder.OrderTargets();
    }

}
