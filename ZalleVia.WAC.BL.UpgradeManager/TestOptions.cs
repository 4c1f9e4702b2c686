/*
 * Holds two static flags for skipping writes; both start false.
 */
namespace ZalleVia.WAC.BL.UpgradeManager
{
	public static class TestOptions
	{
		public static bool SkipHostAppWrites;
		public static bool SkipBasebandWrites;

		static TestOptions()
		{
		}
	}
}
