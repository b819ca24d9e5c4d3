// Stand-in for the Prime31 Play Game Services plug-in (Prime31.PlayGameServices): the player is never signed in; achievements are dropped.
namespace Prime31
{
	public static class PlayGameServices
	{
		public static bool isSignedIn()
		{
			return false;
		}

		public static void authenticate()
		{
		}

		public static void showAchievements()
		{
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
		}
	}
}
