using Xunit;

namespace Puzzle.Tests
{
	/// <summary>Job P5: the store page for each market.</summary>
	public class MarketTests : EngineTest
	{
		[Fact]
		public void OpenBuildsEachMarketsUrl()
		{
			AppMarket.Open("com.game", AppMarket.MarketType.GooglePlay);
			AppMarket.Open("id42", AppMarket.MarketType.IOS);
			AppMarket.Open("com.game", AppMarket.MarketType.Samsung);
			AppMarket.Open("https://example.com/app", AppMarket.MarketType.FullUrl);
			AppMarket.Open("x", (AppMarket.MarketType)9);
			Assert.Equal(
				"OpenURL: market://details?id=com.game\nOpenURL: http://itunes.apple.com/app/id42\n" +
				"OpenURL: samsungapps://ProductDetail/com.game\nOpenURL: https://example.com/app\n",
				output.ToString());
		}
	}
}
