using System.Collections.Generic;
using Android.Net;
using Android.Telephony;
using Shared;
using StandIn;
using Xunit;

namespace Shared.Droid.Tests
{
    public class CallsNetworkTests : PhoneTest
    {
        readonly List<int> volumes = new List<int>();

        void Call(CallState state)
        {
            Phone.SetCallState(state);
            Phone.RunUntilIdle();
        }

        void Volume(int volume)
        {
            Phone.SetMusicVolume(volume);
            Phone.RunUntilIdle();
        }

        [Fact]
        public void InitReportsTheVolumeAtLaunch()
        {
            Phone.MusicVolume = 6;
            // The handler is hooked before Launch so that the report made at launch is captured.
            // In the next test it is hooked after Launch, so only the later change shows up.
            com.renveto.on.Volume.VolumeChange = volumes.Add;
            Launch();
            Assert.Equal(new[] { 40 }, volumes);
        }

        [Fact]
        public void VolumeChangesOutsideCallsAreReportedInPercent()
        {
            Launch();
            com.renveto.on.Volume.VolumeChange = volumes.Add;
            Volume(12);
            Assert.Equal(new[] { 80 }, volumes);
        }

        [Fact]
        public void AfterACallTheVolumeFromBeforeIsReportedWhenItDiffers()
        {
            Phone.MusicVolume = 9;
            Launch();
            com.renveto.on.Volume.VolumeChange = volumes.Add;

            // A volume change during a call is not reported. When the call ends, the volume from
            // before the call (9, reported as 60) is reported because it differs from the current
            // 3.
            Call(CallState.Ringing);
            Assert.True(MyBroadcastReceive.IsCalling);
            Volume(3);
            Assert.Empty(volumes);
            Call(CallState.Idle);
            Assert.False(MyBroadcastReceive.IsCalling);
            Assert.Equal(new[] { 60 }, volumes);

            // A call that changes nothing ends with no report.
            volumes.Clear();
            Call(CallState.Ringing);
            Call(CallState.Idle);
            Assert.Empty(volumes);

            // Offhook counts as a call just as Ringing does.
            Volume(9);
            volumes.Clear();
            Call(CallState.Offhook);
            Volume(3);
            Call(CallState.Idle);
            Assert.Equal(new[] { 60 }, volumes);
        }

        [Fact]
        public void ConnectedNetworksSetIsWifiAndReportTheirType()
        {
            var types = new List<int>();
            BaseActivity.NetworkStateChanged = types.Add;
            Launch();

            Phone.SetNetwork(ConnectivityType.Wifi, true);
            Phone.RunUntilIdle();
            Assert.True(Shared.Application.IsWifi);
            Phone.SetNetwork(ConnectivityType.Mobile, true);
            Phone.RunUntilIdle();
            Assert.False(Shared.Application.IsWifi);
            Assert.Equal(new[] { 2, 1 }, types);

            // Losing the wifi connection leaves IsWifi and the reported types unchanged, because
            // only connected networks are reported.
            Shared.Application.IsWifi = true;
            Phone.SetNetwork(ConnectivityType.Wifi, false);
            Phone.RunUntilIdle();
            Assert.True(Shared.Application.IsWifi);
            Assert.Equal(new[] { 2, 1 }, types);
        }
    }
}
