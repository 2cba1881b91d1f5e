/*
 * Checks the currency text and play-time string that Global formats.
 */
using Xunit;

public class GlobalTests : GameTest {
	[Fact]
	public void FormatsCurrencyAndPlayTime() {
		Assert.Equal("12,345 T.", Global.GameCurrency(12345));
		Assert.Equal("0:99:00", Global.GetTimeAsString(6000));
	}
}
