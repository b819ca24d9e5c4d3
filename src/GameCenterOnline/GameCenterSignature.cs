/*
 * Generate always fails here: it invokes OnFailed right away with a fixed iOS-only reason and
 * never calls OnSucceeded.
 */
namespace GameCenterOnline
{
    public class GameCenterSignature
    {
        public delegate void OnSucceeded(string PublicKeyUrl, ulong timestamp, string signature, string salt, string playerID, string bundleID);
        public delegate void OnFailed(string Reason);
        public static void Generate(OnSucceeded OnSucceeded, OnFailed OnFailed)
        {
            OnFailed("GameCenter authentication is only available for iOS");
        }
    }

}
