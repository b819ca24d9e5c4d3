/// <summary>
/// Orders found targets (TargetingManager.OrderMethod); no orderer is set yet.
/// </summary>
public interface TargetingOrderer
{
}
