/// <summary>
/// UI tag kind (CUITag.m_TagType).
/// </summary>
public enum ETagType
{
	eTT_NONE,
}
