/*
 * Checks the menu's cross-promotion icons. The first test points http_proxy, which WWW in the
 * stubs reads, at a PromoServer, then checks that the icons show, that a tap opens a store link,
 * and that a return to the menu makes no second version request. The second test sets up no server
 * and expects only a logged error.
 */
using System;
using System.IO;
using Xunit;

public class CrossPromotionTests
{
	[Fact]
	public void iconsFromTheServersBundleShowAndATapOpensTheirLink()
	{
		using (var server = new PromoServer(0, Path.Combine(AppContext.BaseDirectory, "data"))) {
			// The setting is process-wide, so the finally block clears it; otherwise later
			// downloads in the process would still go to this server's port after it is disposed.
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.port);
			try {
				using (var run = new Run()) {
					Assert.Contains("crossPromotionObj [crossPromotionObj]", run.screen);
					Assert.Contains("sprite1 [icon_1]", run.screen);
					Assert.Contains("sprite3 [icon_3]", run.screen);
					Assert.Contains("PromoServer: GET /pipeconnect/cpversion", run.log());
					run.run("tap icon1");
					Assert.Contains("Sound: click\nOpenURL: market://details?id=org.example.promo.first\n", run.log());

					Assert.Contains("sprite2 [icon_2]", run.run("tap HelpBt", "tap homeBt"));
					Assert.DoesNotContain("cpversion", run.log());
				}
			} finally {
				Environment.SetEnvironmentVariable("http_proxy", null);
			}
		}
	}

	[Fact]
	public void noServerLogsTheErrorAndShowsNoIcon()
	{
		using (var run = new Run()) {
			Assert.Contains("WWW Error: ", run.log());
			Assert.DoesNotContain("icon", run.screen);
			Assert.DoesNotContain("crossPromotionObj", run.screen);
		}
	}
}
