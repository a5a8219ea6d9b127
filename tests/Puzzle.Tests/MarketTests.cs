using Xunit;

namespace Puzzle.Tests
{
	/// <summary>The store page of the markets the host's pay panel does not use.</summary>
	public class MarketTests : EngineTest
	{
		[Fact]
		public void OpenBuildsEachMarketsUrl()
		{
			AppMarket.Open("com.game", AppMarket.MarketType.Samsung);
			AppMarket.Open("https://example.com/app", AppMarket.MarketType.FullUrl);
			AppMarket.Open("x", (AppMarket.MarketType)9);
			Assert.Equal(
				"OpenURL: samsungapps://ProductDetail/com.game\nOpenURL: https://example.com/app\n",
				output.ToString());
		}
	}
}
