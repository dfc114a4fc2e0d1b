/*
 * Exercises the file, network, Wi-Fi, app-launch and music helpers against the phone's files and
 * settings. File helpers resolve relative names under Application.RootPath. Image lookup also
 * tries the Phone folder, or the current skin's folder when a skin is set. The network tests build
 * their expected addresses from this machine's own interfaces. The Wi-Fi, app and music tests read
 * their results back from Phone state after Launch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Android.Content;
using Android.Net.Wifi;
using Shared.IO;
using Shared.Net;
using StandIn;
using Xunit;

namespace Shared.Droid.Tests
{
    public class HelperTests : PhoneTest
    {
        [Fact]
        public void FileUtilsWritesReadsAndDeletesUnderRootPath()
        {
            // The name is trimmed before use, so the padded name is read back as bytes.bin. A
            // blank name makes the write fail.
            Assert.True(FileUtils.WriteFileByBytes(" bytes.bin ", new byte[] { 1, 2, 3 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, FileUtils.ReadFile("bytes.bin"));
            Assert.False(FileUtils.WriteFileByBytes("  ", new byte[] { 1 }));

            Assert.True(FileUtils.WriteFileByInputStream("lines.txt", new MemoryStream(Encoding.Unicode.GetBytes("first\nsecond"))));
            Assert.Equal(new[] { "first", "second" }, FileUtils.ReadStringList("lines.txt", Encoding.Unicode));
            // A missing file gives an empty list rather than an error.
            Assert.Empty(FileUtils.ReadStringList("missing.txt", Encoding.UTF8));

            // DeleteFile takes a full path, unlike the read and write calls, which take names
            // under RootPath.
            FileUtils.DeleteFile(Path.Combine(Shared.Application.RootPath, "bytes.bin"));
            // Reading a deleted file gives an empty array.
            Assert.Empty(FileUtils.ReadFile("bytes.bin"));
        }

        [Fact]
        public void ImagesAreFoundAsGivenUnderRootPathAndUnderTheSkin()
        {
            var root = Shared.Application.RootPath;
            Directory.CreateDirectory(Path.Combine(root, "Phone"));
            Directory.CreateDirectory(Path.Combine(root, "Night"));
            File.WriteAllText(Path.Combine(root, "top.png"), "top");
            File.WriteAllText(Path.Combine(root, "Phone", "phone.png"), "phone");
            File.WriteAllText(Path.Combine(root, "Night", "night.png"), "night");
            var given = Path.Combine(Phone.DeviceDir, "given.png");
            File.WriteAllText(given, "given");

            // A path that already exists is returned as given.
            Assert.Equal(given, FileUtils.GetImageFilePath(given));
            Assert.Equal(Path.Combine(root, "top.png"), FileUtils.GetImageFilePath("top.png"));
            // With no skin set, the Phone folder is searched as well. Path.Combine keeps the
            // embedded slash, so the expected string matches.
            Assert.Equal(Path.Combine(root, "Phone/phone.png"), FileUtils.GetImageFilePath("phone.png"));
            Shared.Application.Skin = "Night";
            Assert.Equal(Path.Combine(root, "Night/night.png"), FileUtils.GetImageFilePath("night.png"));
            // Once the skin is Night, the Phone folder is no longer searched, and an image that is
            // not found gives an empty string.
            Assert.Equal("", FileUtils.GetImageFilePath("phone.png"));
            Shared.Application.Skin = null;
            // ReadImage11111 resolves the name as above and returns the raw file bytes.
            Assert.Equal(Encoding.ASCII.GetBytes("top"), FileUtils.ReadImage11111("top.png"));
        }

        [Fact]
        public void AssetStreamsComeFromTheAppsAssets()
        {
            // The asset is written beside the test binaries under Assets. It is deleted in finally
            // so that later tests do not see it.
            var asset = Path.Combine(AppContext.BaseDirectory, "Assets", "readme.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(asset));
            File.WriteAllText(asset, "asset text");
            try
            {
                Launch();
                using var stream = FileUtils.GetStreamFromResource("readme.txt");
                Assert.Equal("asset text", new StreamReader(stream).ReadToEnd());
            }
            finally
            {
                File.Delete(asset);
            }
        }

        [Fact]
        public void IpAddressIsTheWifiAddressElseTheMachines()
        {
            Launch();
            // The Wi-Fi address is an int with the first octet in the low byte: 192 | 168<<8 |
            // 1<<16 | 23<<24 reads as 192.168.1.23.
            Phone.WifiIpAddress = 23 << 24 | 1 << 16 | 168 << 8 | 192;
            Assert.Equal(IPAddress.Parse("192.168.1.23"), new NetWiFi().IpAddress);

            // With no Wi-Fi address, the first non-loopback IPv4 address of this machine is
            // expected, or loopback if there is none.
            Phone.WifiIpAddress = 0;
            var machine = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)) ?? IPAddress.Loopback;
            Assert.Equal(machine, new NetWiFi().IpAddress);
        }

        [Fact]
        public void BroadcastAddressIsEth0sOrWlan0s()
        {
            var expected = IPAddress.Any;
            foreach (var nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Where(n => n.Name == "eth0" || n.Name == "wlan0"))
            {
                var ipv4 = nic.GetIPProperties().UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                if (ipv4 == null) continue;
                var bytes = ipv4.Address.GetAddressBytes();
                var mask = ipv4.IPv4Mask.GetAddressBytes();
                expected = new IPAddress(bytes.Select((b, i) => (byte)(b | ~mask[i])).ToArray());
            }
            Assert.Equal(expected, new NetWiFi().BroadcastIpAddress);
        }

        [Fact]
        public void ConnectToWifiEnablesSavedOrNewNetworks()
        {
            Launch();
            // Saved SSIDs are held in quotes, as WifiConfiguration stores them.
            Phone.SavedNetworks.Add(new WifiConfiguration { Ssid = "\"Home\"", NetworkId = 4 });
            var results = new List<bool>();

            // Connecting to a saved network turns Wi-Fi on and enables that network.
            WifiUtil.Instance.ConnectToWifi(results.Add, "Home");
            Assert.True(Phone.WifiEnabled);
            Assert.Equal(WifiStatus.Enabled, Phone.SavedNetworks[0].StatusField);

            // An unknown SSID with a password is saved as a new WPA-PSK network with a quoted key
            // and enabled, and the other saved network is disabled.
            WifiUtil.Instance.ConnectToWifi(results.Add, "Guest", "secret");
            var guest = Phone.SavedNetworks.Single(n => n.Ssid == "\"Guest\"");
            Assert.Equal("\"secret\"", guest.PreSharedKey);
            Assert.True(guest.AllowedKeyManagement.Get((int)KeyManagementType.WpaPsk));
            Assert.Equal(WifiStatus.Enabled, guest.StatusField);
            Assert.Equal(WifiStatus.Disabled, Phone.SavedNetworks[0].StatusField);

            // An empty SSID reports false. So does a connect once Wi-Fi is off and cannot be
            // turned on.
            WifiUtil.Instance.ConnectToWifi(results.Add, "");
            Phone.WifiEnabled = false;
            Phone.WifiCanEnable = false;
            WifiUtil.Instance.ConnectToWifi(results.Add, "Home");
            Assert.Equal(new[] { true, true, false, false }, results);
        }

        [Fact]
        public void CommonClassOpensInstalledAppsAndHandledActions()
        {
            Launch();
            Phone.Apps.Add(new InstalledApp("com.example.player", "com.example.player.Main", "com.example.PLAY"));
            // isAvilible looks the package up among the installed apps.
            Assert.True(CommonClass.isAvilible(Activity, "com.example.player"));
            Assert.False(CommonClass.isAvilible(Activity, "com.example.none"));

            // An unknown package and a null package both start nothing.
            CommonClass.OpenApp("com.example.none");
            CommonClass.OpenApp(null);
            Assert.Empty(Phone.StartedActivities);
            CommonClass.OpenApp("com.example.player");
            var started = Assert.Single(Phone.StartedActivities);
            Assert.Equal("com.example.player.Main", started.Component.ClassName);
            // The started intent names the app's launch class and carries NewTask.
            Assert.True(started.Flags.HasFlag(ActivityFlags.NewTask));

            // An action no app handles starts nothing, so two activities are started in all.
            CommonClass.OpenAction("com.example.NOTHING");
            CommonClass.OpenAction("com.example.PLAY");
            Assert.Equal("com.example.PLAY", Phone.StartedActivities.Last().Action);
            Assert.Equal(2, Phone.StartedActivities.Count);
        }

        [Fact]
        public void MusicInfoListsTheLocalTracks()
        {
            Launch();
            // The track list fills after Launch rather than during it, so the test runs the phone
            // until both tracks are listed.
            Assert.True(Phone.RunUntil(() => MusicInfo.MusicInfoList.Count == 2));
            var track = MusicInfo.MusicInfoList.Single(m => m.Title == "Song One");
            Assert.Equal(Path.Combine(Phone.ExternalStorage, "Music", "Song One.mp3"), track.Data);
            // Size and ID are strings, and each track gets its own ID.
            Assert.Equal("15", track.Size);
            Assert.Equal("unknown", track.Artist);
            Assert.False(string.IsNullOrEmpty(track.ID));
            Assert.NotEqual(track.ID, MusicInfo.MusicInfoList.Single(m => m.Title == "Song Two").ID);
        }
    }
}
