/// <summary>
/// Declares an empty internal class with no members, state or behavior.
/// </summary>
internal class CallbackPurchase
{
}
