/*
 * Covers the activity's life cycle. On first focus it copies assets to RootPath; on create it
 * sizes the root frame and runs the create, resume and refresh hooks; on destroy it undoes the
 * start. Each test writes its own assets and AndroidManifest.xml beside the test binaries, and
 * Dispose deletes them. Relaunch destroys the activity and clears RootFrameLayout before launching
 * again, so each launch builds a new root frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Android.Content.PM;
using Shared;
using StandIn;
using Xunit;

namespace Shared.Droid.Tests
{
    public class LaunchTests : PhoneTest
    {
        static readonly string assets = Path.Combine(AppContext.BaseDirectory, "Assets");
        static readonly string manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");

        /// <summary>
        /// Only versionCode varies, because the asset copy is keyed on it.
        /// </summary>
        static void WriteManifest(int versionCode) => File.WriteAllText(manifest,
            "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" package=\"test.app\" android:versionCode=\"" + versionCode + "\" />");

        static void WriteAsset(string name, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(assets, name)));
            File.WriteAllText(Path.Combine(assets, name), text);
        }

        void Relaunch()
        {
            Phone.Destroy(Activity);
            Shared.Application.RootFrameLayout = null;
            Launch();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (Directory.Exists(assets)) Directory.Delete(assets, true);
            File.Delete(manifest);
        }

        [Fact]
        public void FirstFocusCopiesTheAssetsOncePerVersionCode()
        {
            // Only files under Phone are copied, and they keep their subfolders. Top-level files,
            // the license folder and the zip are left out.
            foreach (var name in new[] { "Phone/a.png", "Phone/b.txt", "Phone/sub/c.jpg", "top.txt", "license/x.txt", "Phone/d.zip" })
                WriteAsset(name, "bytes of " + name);
            WriteManifest(2);
            var root = Shared.Application.RootPath;
            Launch();

            Assert.Equal("bytes of Phone/a.png", File.ReadAllText(Path.Combine(root, "Phone/a.png")));
            Assert.Equal("bytes of Phone/b.txt", File.ReadAllText(Path.Combine(root, "Phone/b.txt")));
            Assert.Equal("bytes of Phone/sub/c.jpg", File.ReadAllText(Path.Combine(root, "Phone/sub/c.jpg")));
            Assert.False(File.Exists(Path.Combine(root, "top.txt")));
            Assert.False(Directory.Exists(Path.Combine(root, "license")));
            Assert.False(File.Exists(Path.Combine(root, "Phone/d.zip")));

            // With the same version code the copy is skipped, so a deleted file stays gone until
            // the code changes.
            File.Delete(Path.Combine(root, "Phone/a.png"));
            Relaunch();
            Assert.False(File.Exists(Path.Combine(root, "Phone/a.png")));

            WriteManifest(3);
            Relaunch();
            Assert.True(File.Exists(Path.Combine(root, "Phone/a.png")));
        }

        [Fact]
        public void FocusRegainedDuringTheCopyBuildsTheUIOnce()
        {
            int refreshes = 0;
            BaseActivity.RefreshUIAction = activity => refreshes++;
            // The activity is launched directly so the focus changes below can be sent by hand.
            Activity = Phone.Launch<BaseActivity>();
            Activity.OnWindowFocusChanged(true);
            // A permission or GPS dialog takes the focus and gives it back before the copy has ended.
            Activity.OnWindowFocusChanged(false);
            Activity.OnWindowFocusChanged(true);
            Assert.True(Phone.RunUntil(() => refreshes > 0));
            // Waits up to 300 for a second refresh, which must not come.
            Assert.False(Phone.RunUntil(() => refreshes > 1, 300));
        }

        [Fact]
        public void CreateSizesTheRootFrameAndRunsTheHooksInOrder()
        {
            var calls = new List<string>();
            // The create hook also checks that Application.Activity is already the new activity
            // and that an app object is passed in.
            BaseActivity.OnCreateActoin = (activity, app) => calls.Add("create " + (activity == Shared.Application.Activity && app != null));
            BaseActivity.OnResumeAction = activity => calls.Add("resume");
            BaseActivity.RefreshUIAction = activity => calls.Add("refresh " + (Shared.Application.RootFrameLayout != null));
            BaseActivity.TopMargin = 50;
            Shared.Application.IsPad = true;
            Phone.Language = "zh";
            Launch();

            // The hooks run in the order create, resume, refresh, and the root frame already
            // exists by the time of refresh.
            Assert.Equal(new[] { "create True", "resume", "refresh True" }, calls);
            Assert.Equal(1080, Shared.Application.CurrentWidth);
            // With a top margin of 50, the height is 1920 - 50 = 1870, and the root frame starts
            // at 50.
            Assert.Equal(1870, Shared.Application.CurrentHeight);
            Phone.RunUntilIdle();
            Assert.Equal(50, Shared.Application.RootFrameLayout.Top);
            Assert.Equal(1870, Shared.Application.RootFrameLayout.Height);
            // The phone language zh maps to Chinese. With IsPad set, landscape is requested and
            // one multicast lock is held.
            Assert.Equal("Chinese", Language.CurrentLanguage);
            Assert.Equal(ScreenOrientation.Landscape, Activity.RequestedOrientation);
            Assert.Equal(1, Phone.MulticastLocksHeld);

            Phone.Language = "en";
            Shared.Application.IsPad = false;
            Relaunch();
            // en maps to English, and a non-pad device leaves the orientation unspecified.
            Assert.Equal("English", Language.CurrentLanguage);
            Assert.Equal(ScreenOrientation.Unspecified, Activity.RequestedOrientation);
        }

        [Fact]
        public void DestroyUndoesTheStart()
        {
            int destroyed = 0, networkChanges = 0, volumes = 0;
            BaseActivity.OnDestroyAction = activity => destroyed++;
            BaseActivity.NetworkStateChanged = type => networkChanges++;
            Launch();
            com.renveto.on.Volume.VolumeChange = volume => volumes++;
            Phone.Destroy(Activity);
            Activity = null;

            Assert.Equal(1, destroyed);
            Assert.Equal(0, Phone.MulticastLocksHeld);
            // Start throws if the port is still taken, so binding 8080 shows that nothing listens
            // there after destroy.
            var listener = new TcpListener(IPAddress.Any, 8080);
            listener.Start();
            listener.Stop();
            Phone.SetNetwork(Android.Net.ConnectivityType.Wifi, true);
            Phone.SetMusicVolume(9);
            Phone.RunUntilIdle();
            // Network and volume changes after destroy reach neither hook.
            Assert.Equal(0, networkChanges);
            Assert.Equal(0, volumes);
        }
    }
}
