using Xunit;

namespace Game.Tests
{
	// The login request carries the app version as a code: dots dropped, right-padded to five
	// digits, six kept, unparsable 0.
	public class VersionCodeTests
	{
		[Theory]
		[InlineData("1.2.3", 12300)]
		[InlineData("1.2.34", 12340)]
		[InlineData("1.23.456", 123456)]
		[InlineData("a.b.c", 0)]
		public void GetBundleVersonCodeFromString_PadsToFiveDigits(string version, int code)
		{
			Assert.Equal(code, ServerMessage.GetBundleVersonCodeFromString(version));
		}
	}
}
