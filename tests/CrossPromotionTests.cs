using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class CrossPromotionTests
{
	private static void withProxyPort(int port, Action test)
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		try {
			test();
		} finally {
			Environment.SetEnvironmentVariable("http_proxy", null);
		}
	}

	[Fact]
	public void iconsFromTheServersBundleShowAndATapOpensTheirLink()
	{
		using (var server = new PromoServer(0, Path.Combine(AppContext.BaseDirectory, "data"))) {
			withProxyPort(server.port, () => {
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
			});
		}
	}

	[Fact]
	public void noServerLogsTheErrorAndShowsNoIcon()
	{
		var closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		int port = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		withProxyPort(port, () => {
			using (var run = new Run()) {
				Assert.Contains("WWW Error: ", run.log());
				Assert.DoesNotContain("icon", run.screen);
				Assert.DoesNotContain("crossPromotionObj", run.screen);
			}
		});
	}
}
