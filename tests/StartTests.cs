using Xunit;

public class StartTests
{
	[Fact]
	public void FreshStartRegistersScreensMeasuresDeviceSetsUpLevelAndReachesTheHud()
	{
		using (GameRun run = new GameRun())
		{
			string where = run.Do("wait 20", "where");
			Assert.Contains("[ScreenBase] Registered ScreenInRoom", run.Log);
			Assert.Contains("[DeviceInfoFacade] Mobile screen size", run.Log);
			Assert.Contains("[ControllerLevel] Level 1", run.Log);
			Assert.Contains("All 3 steps finished", run.Log);
			Assert.Contains("location=ScreenInRoom screen=ScreenInRoom level=1", where);
			Assert.DoesNotContain("Exception", run.Log);
		}
	}
}
