/*
 * Checks the camera SDK bridge. Callbacks raised through Account and CommonList reach the hooks
 * set on BaseActivity. Devices come back paged only after EzvizLogin, and CommonList's static
 * fields read back what was written to them. xUnit builds a new instance for each test, so the
 * constructor empties Account.Devices and clears SignedIn before every test; that state is static
 * and would otherwise carry over from an earlier test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.Renveto.ON;
using Shared;
using System.Linq;
using Account = StandIn.RenvetoOn.Account;
using Xunit;

namespace Shared.Droid.Tests
{
    public class CameraSdkTests : PhoneTest
    {
        public CameraSdkTests()
        {
            Account.Devices.Clear();
            Account.SignedIn = false;
        }

        [Fact]
        public void TheSdkCallsBackIntoTheLaunchedActivity()
        {
            var pushes = new List<(string, string)>();
            var scenes = new List<Com.Renveto.ON.MonitorData>();
            // The hooks are set before Launch. Both scene hooks add to one list, so the asserts
            // below can compare entries across the two kinds of scene call.
            BaseActivity.MonitorMessagePushAction = (title, message) => pushes.Add((title, message));
            BaseActivity.ControlMonitorSceneAction = scenes.Add;
            BaseActivity.MonitorSceneDataAction = scenes.Add;
            Launch();

            CommonList.MonitorPushMessage("Door", "Motion at 10:02");
            Assert.Equal(new[] { ("Door", "Motion at 10:02") }, pushes);

            var front = new StandIn.RenvetoOn.MonitorData("front");
            Account.ControlMonitorScene(front);
            Account.MonitorSceneData(front);
            Account.ControlMonitorScene(new StandIn.RenvetoOn.MonitorData("back"));
            Assert.Equal(3, scenes.Count);
            // The front object passed to both scene calls arrives as one instance both times,
            // while back arrives as a different one.
            Assert.Same(scenes[0], scenes[1]);
            Assert.NotSame(scenes[0], scenes[2]);
        }

        [Fact]
        public void DevicesArePagedAfterSignIn()
        {
            Launch();
            CommonList.InitSDK(Activity);
            Assert.Same(Activity, StandIn.RenvetoOn.CommonList.Activity);
            for (int i = 0; i < 3; i++) Account.Devices.Add(new StandIn.RenvetoOn.DeviceInfo("C" + i, 1));
            // Before EzvizLogin the three added devices are not returned at all, so the listing
            // depends on the signed-in state.
            Assert.Empty(CommonList.GetDeviceList(0, 2));

            CommonList.EzvizLogin();
            Assert.Equal(2, CommonList.GetDeviceList(0, 2).Length);
            // With a page size of 2, page 0 holds two devices and page 1 holds the one left over,
            // so Assert.Single also returns that device.
            var last = Assert.Single(CommonList.GetDeviceList(1, 2));
            Assert.NotNull(CommonList.GetCameraInfoFromDevice(last, 0));
            // The device was added with 1 as its second argument; camera index 0 finds a camera
            // and index 5 yields null.
            Assert.Null(CommonList.GetCameraInfoFromDevice(last, 5));
        }

        [Fact]
        public void StaticFieldsAreTheJavaLibrarys()
        {
            CommonList.HashMap = new Dictionary<string, int> { ["volume"] = 7 };
            Assert.Equal(7, CommonList.GetValueByKey("volume"));
            // A change to the dictionary after it was assigned is still seen by GetValueByKey, so
            // the field holds that dictionary itself.
            CommonList.HashMap["volume"] = 9;
            Assert.Equal(9, CommonList.GetValueByKey("volume"));

            CommonList.IsShowScanActivity = true;
            Assert.True(CommonList.IsShowScanActivity);
            CommonList.MonitorScenePathList = new ArrayList { "/scene/a", "/scene/b" };
            CommonList.MonitorScenePathList.Add("/scene/c");
            Assert.Equal(new[] { "/scene/a", "/scene/b", "/scene/c" }, CommonList.MonitorScenePathList.Cast<string>());
            // GetID gives the position of the path in MonitorScenePathList: /scene/c was appended
            // third, giving 2.
            Assert.Equal(2, CommonList.GetID("/scene/c"));

            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // Now is compared with the clock in milliseconds since the Unix epoch, allowing a
            // second either way.
            Assert.InRange(CommonList.Now.Time, now - 1000, now + 1000);
        }

        [Fact]
        public void CameraInfoHoldsTheCamera()
        {
            Launch();
            Account.Devices.Add(new StandIn.RenvetoOn.DeviceInfo("C1", 2));
            CommonList.EzvizLogin();
            var camera = CommonList.GetCameraInfoFromDevice(CommonList.GetDeviceList(0, 1)[0], 1);
            // RealObject keeps the camera instance itself, as Assert.Same checks.
            var info = new CameraInfo { RealObject = camera };
            Assert.Same(camera, info.RealObject);
        }
    }
}
