using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Shared;
using StandIn;
using Xunit;

namespace Shared.Droid.Tests
{
    public class WebServerTests : PhoneTest
    {
        static string WebRoot => Path.Combine(Phone.ExternalStorage, "WebServer");

        [Fact]
        public void GetRootGivesTheIndexPageThatTheServiceWrote()
        {
            Launch();
            var answer = Get("GET / HTTP/1.1");
            Assert.StartsWith("HTTP/1.1 200 OK", answer);
            Assert.EndsWith(File.ReadAllText(Path.Combine(WebRoot, "index.html")), answer);
            Assert.Contains("Android Webserver", answer);
        }
    }
}
