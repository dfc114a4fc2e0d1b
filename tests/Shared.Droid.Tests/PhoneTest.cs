using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using Android.Views;
using Shared;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shared.Droid.Tests
{
    /// <summary>
    /// Base of the tests: a fresh phone, a device folder of the test run's own, and the activity
    /// launched the way Android launches it.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        [ModuleInitializer]
        internal static void UseOwnDevice()
        {
            var device = Path.Combine(Path.GetTempPath(), "shared-droid-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("ANDROID_DEVICE_DIR", device);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(device, true);
            // The media store is read once per process, at the first request: the tracks are there before.
            Directory.CreateDirectory(Path.Combine(Phone.ExternalStorage, "Music"));
            File.WriteAllBytes(Path.Combine(Phone.ExternalStorage, "Music", "Song One.mp3"), Encoding.ASCII.GetBytes("ID3 first track"));
            File.WriteAllBytes(Path.Combine(Phone.ExternalStorage, "Music", "Song Two.mp3"), Encoding.ASCII.GetBytes("ID3 second track, longer"));
        }

        protected BaseActivity Activity;

        protected PhoneTest()
        {
            Phone.Reset();
            BaseActivity.OnCreateActoin = null;
            BaseActivity.RefreshUIAction = null;
            BaseActivity.OnResumeAction = null;
            BaseActivity.OnDestroyAction = null;
            BaseActivity.NetworkStateChanged = null;
            BaseActivity.TopMargin = 0;
            BaseActivity.IsEnnableGPS = true;
            BaseActivity.IsHideVirualButtons = false;
            Shared.Application.RootFrameLayout = null;
            Shared.Application.LocationAction = null;
            Shared.Application.IsPad = false;
            com.renveto.on.Volume.VolumeChange = null;
        }

        /// <summary>Launches BaseActivity and runs the main thread until the first focus has built the UI.</summary>
        protected BaseActivity Launch()
        {
            Activity = Phone.Launch<BaseActivity>();
            Assert.True(Phone.RunUntil(() => Shared.Application.RootFrameLayout != null));
            return Activity;
        }

        public virtual void Dispose()
        {
            if (Activity != null) Phone.Destroy(Activity);
            Phone.RunUntilIdle();
        }

        /// <summary>Sends a raw request line to the web server and gives the whole answer.</summary>
        protected static string Get(string requestLine)
        {
            using var client = new TcpClient("127.0.0.1", 8080);
            var stream = client.GetStream();
            var request = Encoding.ASCII.GetBytes(requestLine + "\r\nHost: 127.0.0.1\r\n\r\n");
            stream.Write(request, 0, request.Length);
            stream.ReadTimeout = 5000;
            return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
        }

        /// <summary>A finger's gesture through the root's DispatchTouchEvent: down, moves in steps of stepMs, up.</summary>
        protected static void Swipe(Android.Views.View root, float x0, float y0, float x1, float y1, int steps = 10, int stepMs = 100)
        {
            long t = Android.OS.SystemClock.UptimeMillis();
            root.DispatchTouchEvent(MotionEvent.Obtain(t, t, MotionEventActions.Down, x0, y0, 0));
            for (int i = 1; i <= steps; i++)
                root.DispatchTouchEvent(MotionEvent.Obtain(t, t + i * stepMs, MotionEventActions.Move, x0 + (x1 - x0) * i / steps, y0 + (y1 - y0) * i / steps, 0));
            root.DispatchTouchEvent(MotionEvent.Obtain(t, t + steps * stepMs, MotionEventActions.Up, x1, y1, 0));
            Phone.RunUntilIdle();
        }

        protected static void Tap(Android.Views.View root, float x, float y) => Swipe(root, x, y, x, y, 0);
    }
}
