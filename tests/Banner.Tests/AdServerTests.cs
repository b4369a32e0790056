using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AdServer;
using MidaTia;
using Xunit;

namespace Banner.Tests
{
    /// <summary>
    /// The library's ad access and its show and click reports, against the stand-in ad server.
    /// </summary>
    public sealed class AdServerTests : IDisposable
    {
        readonly Server server;

        public AdServerTests()
        {
            server = new Server(FreePort());
            server.Start();
            // Config.Host is static and one test moves it to a port with nothing listening, so it
            // must be set here again before every test.
            Config.Host = server.Host;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick a free port; the listener is stopped at once, so the
        /// port is left for the Server, or for nobody.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static AdAccessRequest Access(AdType type, string appkey = "demo-appkey", string appsecret = "demo-appsecret")
        {
            return new AdAccessRequest { device = "D1", appkey = appkey, appsecret = appsecret, version = Config.Version, ad_type = (int)type, systemversion = "Windows NT 10.0", devicemodel = "M1", ipaddress = "127.0.0.1" };
        }

        static AdClickRequest Report(string identifier)
        {
            return new AdClickRequest { device = "D1", appkey = "demo-appkey", appsecret = "demo-appsecret", version = Config.Version, ad_type = (int)AdType.TransverseBanner, platform = "windows", identifier = identifier, adresource = (int)AdResource.ThirdPartyAds, systemversion = "Windows NT 10.0", devicemodel = "M1", ipaddress = "127.0.0.1" };
        }

        [Fact]
        public async Task AccessGivesTheAdsOfTheTypeAsked()
        {
            var response = await AdAccessMethod.Request(Access(AdType.TransverseBanner));

            Assert.True(response.RequestOk);
            // These values must match the TransverseBanner entries of inventory.json, in their
            // order there; the second one is the third-party ad.
            Assert.Equal(new[] { "tb-001", "tb-002" }, response.list.Select(ad => ad.identifier));
            Assert.All(response.list, ad => Assert.Equal(AdType.TransverseBanner, ad.ad_type));
            var third = response.list[1];
            Assert.Equal(AdResource.ThirdPartyAds, third.ad_resource);
            Assert.Equal("http://partner.example/banner.html", third.address);
            Assert.Equal("http://partner.example/landing", third.hyperlink);
            Assert.Equal(45, third.next_time);
        }

        [Fact]
        public async Task AccessFailuresAreReportedByKind()
        {
            var unknownKeys = await AdAccessMethod.Request(Access(AdType.TransverseBanner, "demo-appkey", "wrong"));
            Assert.False(unknownKeys.RequestOk);
            Assert.Equal(BannerErrorArgs.AppKeyOrAppSecretError, unknownKeys.ErrorType);

            var noAds = await AdAccessMethod.Request(Access(AdType.VerticalBanner));
            Assert.False(noAds.RequestOk);
            Assert.Equal(BannerErrorArgs.ResponseError, noAds.ErrorType);

            // A fresh port with no listener makes the connection fail, which the library reports
            // as NetworkErrorOrServerError.
            Config.Host = "http://127.0.0.1:" + FreePort();
            var nothingListening = await AdAccessMethod.Request(Access(AdType.TransverseBanner));
            Assert.False(nothingListening.RequestOk);
            Assert.Equal(BannerErrorArgs.NetworkErrorOrServerError, nothingListening.ErrorType);
        }

        [Fact]
        public void ShowReportReachesAdShow()
        {
            AdShowMethod.Request(Report("tb-002"));

            // The Request call is not awaited here, so the test waits up to ten seconds for the
            // server to record the report.
            Assert.True(server.Reports.TryTake(out var report, TimeSpan.FromSeconds(10)));
            Assert.Equal("adshow.php", report.page);
            Assert.Equal("tb-002", report.fields["identifier"]);
            // AdResource.ThirdPartyAds is the enum's second member, so Report sends it as 1.
            Assert.Equal("1", report.fields["adresource"]);
            Assert.Equal("D1", report.fields["device"]);
        }

        [Fact]
        public void ClickReportReachesAdClick()
        {
            AdClickMethod.Request(Report("tb-001"));

            Assert.True(server.Reports.TryTake(out var report, TimeSpan.FromSeconds(10)));
            Assert.Equal("adclick.php", report.page);
            Assert.Equal("tb-001", report.fields["identifier"]);
            Assert.Equal("demo-appkey", report.fields["appkey"]);
        }
    }
}
