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
			Log.VTrace("fw1 verbose line");
			Log.SetVerbosity(Log.LoggingLevel.INFO);
			string dump = Log.GetLogDump();
			Assert.StartsWith("[BEGIN LOG DUMP : ", dump);
			Assert.Contains("\n[VERBOSE] - fw1 verbose line\n", dump);
			Assert.Contains("[END LOG DUMP : ", dump);
		}

		[Fact]
		public void LevelAndGroupsDecideWhatIsLogged()
		{
			Log.SetVerbosity(Log.LoggingLevel.WARN);
			Log.ITrace("fw1 info");
			Log.WTrace("fw1 warn");
			Log.ETrace("fw1 error");
			Log.ToggleGroup(-9101, false);
			Log.ETrace("fw1 group off", -9101);
			Log.ETrace("fw1 new group", -9102);
			Log.SetVerbosity(Log.LoggingLevel.SUPPRESS);
			Log.ETrace("fw1 suppressed");
			Log.SetVerbosity(Log.LoggingLevel.INFO);
			string dump = Log.GetLogDump();
			Assert.DoesNotContain("fw1 info", dump);
			Assert.Contains("[WARNING] - fw1 warn\n", dump);
			Assert.Contains("[ERROR] - fw1 error\n", dump);
			Assert.DoesNotContain("fw1 group off", dump);
			Assert.Contains("fw1 new group", dump);
			Assert.DoesNotContain("fw1 suppressed", dump);
		}
	}
}
