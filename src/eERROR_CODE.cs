/// <summary>
/// Result code of a gacha reply; 1 is success.
/// </summary>
public enum eERROR_CODE
{
	eERROR_CODE_SUCCESS = 1,
}
