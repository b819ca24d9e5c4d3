using System.Collections.Generic;

/// <summary>
/// A boss-raid guardian deck: a name and its guardian slots (8 in use, front four then back
/// four).
/// </summary>
public class RadeGuardianDeck
{
	public string deckName;
	public List<RadeGuardianInfo> guardians = new List<RadeGuardianInfo>();
}
