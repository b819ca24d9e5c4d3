/// <summary>
/// Marks a field as shown but not editable in the inspector; it has no effect at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class ReadOnlyAttribute : System.Attribute
{
}
