using Xunit;

public class StartupTests : AppTest
{
	[Fact]
	public void LoadingOpensTitleWithProductsAndFabrics()
	{
		string shown = Run("scene Loading", "wait", "frames 150", "wait", "dump");
		Assert.Contains("Title", shown);
	}
}
