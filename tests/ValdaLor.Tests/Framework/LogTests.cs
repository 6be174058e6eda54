/*
 * Checks Log. Lines at or above the verbosity go into the text GetLogDump returns, between begin
 * and end markers. Lower levels, switched-off groups and SUPPRESS drop them. Each test ends at
 * INFO.
 */
using Altetia.Util;
using Xunit;

namespace ValdaLor.Tests
{
	public class LogTests
	{
		[Fact]
		public void LoggedLinesGoIntoTheDump()
		{
			Log.SetVerbosity(Log.LoggingLevel.VERBOSE);
			Log.VTrace("test verbose line");
			Log.SetVerbosity(Log.LoggingLevel.INFO);
			string dump = Log.GetLogDump();
			Assert.StartsWith("[BEGIN LOG DUMP : ", dump);
			Assert.Contains("\n[VERBOSE] - test verbose line\n", dump);
			Assert.Contains("[END LOG DUMP : ", dump);
		}

		[Fact]
		public void LevelAndGroupsDecideWhatIsLogged()
		{
			Log.SetVerbosity(Log.LoggingLevel.WARN);
			Log.ITrace("test info");
			Log.WTrace("test warn");
			Log.ETrace("test error");
			// Switching a group off drops even an error in it, while -9102, never toggled, is
			// logged.
			Log.ToggleGroup(-9101, false);
			Log.ETrace("test group off", -9101);
			Log.ETrace("test new group", -9102);
			Log.SetVerbosity(Log.LoggingLevel.SUPPRESS);
			Log.ETrace("test suppressed");
			Log.SetVerbosity(Log.LoggingLevel.INFO);
			string dump = Log.GetLogDump();
			Assert.DoesNotContain("test info", dump);
			Assert.Contains("[WARNING] - test warn\n", dump);
			Assert.Contains("[ERROR] - test error\n", dump);
			Assert.DoesNotContain("test group off", dump);
			Assert.Contains("test new group", dump);
			Assert.DoesNotContain("test suppressed", dump);
		}
	}
}
