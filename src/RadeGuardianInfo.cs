
/// <summary>
/// One guardian slot of a boss-raid deck. eid is the guardian's entity id; 0 means the slot is
/// empty.
/// </summary>
public class RadeGuardianInfo
{
	public long eid;
}
