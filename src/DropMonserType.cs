using System.Collections.Generic;
using Server;

/// <summary>
/// Planned guardian drops of one monster id in a stage: dropIndexes pairs a kill index (m_int1)
/// with the guardian id that drops on it (m_int2); currentIndex counts the kills so far.
/// </summary>
public class DropMonserType
{
	public List<IntIntData> dropIndexes = new List<IntIntData>();
	public int currentIndex;
}
