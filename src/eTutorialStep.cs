/// <summary>
/// Tutorial step index: section 3, step 8x.
/// </summary>
public enum eTutorialStep
{
	Tuto_3_8x = 30800,
}
