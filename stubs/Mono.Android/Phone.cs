// Stand-in host: the phone (device, OS, user, radio) as plain state that tests and the example set,
// the activity host that launches an app's activity as Android does, and the main thread's queue
// with its virtual clock. The project's code reads this state only through the Android API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.Telephony;
using Android.Views;

namespace StandIn
{
    /// <summary>An installed app: its package, its launcher activity and the actions its activities handle.</summary>
    public class InstalledApp
    {
        public InstalledApp(string packageName, string launcherActivity, params string[] actions)
        {
            PackageName = packageName;
            LauncherActivity = launcherActivity;
            Actions = actions;
        }
        public string PackageName { get; }
        public string LauncherActivity { get; }
        public string[] Actions { get; }
    }

    /// <summary>The app's package name and version code, from the AndroidManifest.xml beside the running program.</summary>
    public static class AppManifest
    {
        static XElement Root
        {
            get
            {
                var file = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
                return File.Exists(file) ? XElement.Load(file) : null;
            }
        }
        public static string Package => Root?.Attribute("package")?.Value ?? "shared.droid.app";
        public static int VersionCode => int.Parse(Root?.Attribute(XName.Get("versionCode", "http://schemas.android.com/apk/res/android"))?.Value ?? "1");
    }

    public static class Phone
    {
        public static int DisplayWidth, DisplayHeight, NavigationBarHeight, KeyboardHeight, SdkInt;
        public static float Density;
        public static string Language;
        public static bool GpsEnabled, WifiEnabled, WifiCanEnable, InForeground;
        public static int MusicVolume, MaxMusicVolume, WifiIpAddress, MulticastLocksHeld, TaskMovesToFront;
        public static CallState CallState;
        public static NetworkInfo ActiveNetwork;
        public static List<WifiConfiguration> SavedNetworks;
        public static List<InstalledApp> Apps;
        /// <summary>Content providers' tables, by content URI.</summary>
        public static Dictionary<string, (string[] Columns, List<object[]> Rows)> Providers;
        public static HashSet<string> Granted;
        /// <summary>What the user answers when asked for a permission; not set means denied.</summary>
        public static Dictionary<string, bool> PermissionAnswers;
        public static List<string> Toasts;
        public static List<Intent> StartedActivities;
        internal const int TaskId = 1;
        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        static readonly Dictionary<Type, Android.App.Service> services = new Dictionary<Type, Android.App.Service>();
        static Dictionary<string, Java.Lang.Object> systemServices;
        static bool started;

        static Phone() => Reset();

        /// <summary>The phone as new: a 1080×1920 display at density 1 with a 120 px navigation bar, SDK 28, English, GPS on, idle, no network.</summary>
        public static void Reset()
        {
            DisplayWidth = 1080; DisplayHeight = 1920; NavigationBarHeight = 120; KeyboardHeight = 0; SdkInt = 28; Density = 1;
            Language = "en";
            GpsEnabled = true; WifiEnabled = false; WifiCanEnable = true; InForeground = true;
            MusicVolume = 5; MaxMusicVolume = 15; WifiIpAddress = 0; TaskMovesToFront = 0;
            CallState = CallState.Idle;
            ActiveNetwork = null;
            SavedNetworks = new List<WifiConfiguration>();
            Apps = new List<InstalledApp> { new InstalledApp("com.android.settings", "com.android.settings.Settings", Android.Provider.Settings.ActionLocationSourceSettings) };
            Providers = new Dictionary<string, (string[], List<object[]>)>();
            Granted = new HashSet<string>();
            PermissionAnswers = new Dictionary<string, bool>();
            Toasts = new List<string>();
            StartedActivities = new List<Intent>();
            systemServices = new Dictionary<string, Java.Lang.Object>
            {
                [Context.ActivityService] = new ActivityManager(),
                [Context.AudioService] = new Android.Media.AudioManager(),
                [Context.ConnectivityService] = new ConnectivityManager(),
                [Context.LocationService] = new Android.Locations.LocationManager(),
                [Context.TelephonyService] = new TelephonyManager(),
                [Context.WifiService] = new WifiManager(),
            };
            MainThread.Clear();
        }

        /// <summary>The device folder: ANDROID_DEVICE_DIR, or device/ under the working directory.</summary>
        public static string DeviceDir => Path.GetFullPath(Environment.GetEnvironmentVariable("ANDROID_DEVICE_DIR") is string dir && dir != "" ? dir : "device");
        public static string ExternalStorage => Directory.CreateDirectory(Path.Combine(DeviceDir, "sdcard")).FullName;
        public static string DataDir => Directory.CreateDirectory(Path.Combine(DeviceDir, "data")).FullName;
        public static string FilesDir => Directory.CreateDirectory(Path.Combine(DataDir, "files")).FullName;

        internal static Java.Lang.Object Service(string name) => systemServices.TryGetValue(name, out var s) ? s : null;
        internal static ContentResolver ContentResolver { get; } = new ContentResolver();
        internal static Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();

        /// <summary>Launches an activity as Android starts an app's activity: attach, create, resume, then window focus on the main thread.</summary>
        public static T Launch<T>() where T : Activity, new()
        {
            StartProcess();
            var activity = new T();
            activity.Attach();
            lock (Activities) Activities.Add(activity);
            InForeground = true;
            activity.PerformCreate();
            activity.PerformResume();
            activity.Window.DecorView.RequestLayout();
            MainThread.Post(() => activity.OnWindowFocusChanged(true));
            return activity;
        }

        public static void Destroy(Activity activity)
        {
            lock (Activities) Activities.Remove(activity);
            activity.PerformDestroy();
        }

        /// <summary>Runs each assembly's Java type registrations once, as the Java runtime does at start.</summary>
        static void StartProcess()
        {
            if (started) return;
            started = true;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                assembly.GetType("Java.Interop.__TypeRegistrations")?.GetMethod("RegisterPackages", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(null, null);
        }

        /// <summary>A key press: down, then up, through the activity's DispatchKeyEvent; a volume-up key that the activity leaves unhandled raises the music volume, as the system does.</summary>
        public static void PressKey(Activity activity, Keycode keyCode)
        {
            if (!activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, keyCode)) && keyCode == Keycode.VolumeUp)
                SetMusicVolume(Math.Min(MusicVolume + 1, MaxMusicVolume));
            activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, keyCode));
        }

        /// <summary>Comes back from the activity that was started for a result.</summary>
        public static void ReturnFromActivity(Activity activity, Result result, Intent data = null)
        {
            var requestCode = activity.ResultRequestCode;
            MainThread.Post(() => activity.PerformActivityResult(requestCode, result, data));
        }

        internal static void AskPermissions(Activity activity, string[] permissions, int requestCode)
        {
            MainThread.Post(() =>
            {
                var results = permissions.Select(p =>
                {
                    if (PermissionAnswers.TryGetValue(p, out var yes) && yes) Granted.Add(p);
                    return Granted.Contains(p) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
                }).ToArray();
                activity.OnRequestPermissionsResult(requestCode, permissions, results);
            });
        }

        internal static void StartActivity(Intent intent)
        {
            bool handled = intent.Component != null
                ? Apps.Any(a => a.PackageName == intent.Component.PackageName)
                : Apps.Any(a => a.Actions.Contains(intent.Action));
            if (!handled) throw new ActivityNotFoundException("No Activity found to handle " + (intent.Component?.ClassName ?? intent.Action));
            lock (StartedActivities) StartedActivities.Add(intent);
        }

        internal static ComponentName StartService(Intent intent)
        {
            lock (services)
            {
                if (services.ContainsKey(intent.ComponentType)) return intent.Component;
                var service = (Android.App.Service)Activator.CreateInstance(intent.ComponentType);
                service.BaseContext = Application.Context;
                services[intent.ComponentType] = service;
                service.OnCreate();
                return intent.Component;
            }
        }

        internal static bool StopService(Intent intent)
        {
            lock (services)
            {
                if (!services.Remove(intent.ComponentType, out var service)) return false;
                service.OnDestroy();
                return true;
            }
        }

        /// <summary>Sends a broadcast to the receivers registered for its action, on the main thread.</summary>
        public static void Broadcast(Intent intent)
        {
            lock (Receivers)
                foreach (var r in Receivers.Where(r => r.Filter.HasAction(intent.Action)).ToList())
                    MainThread.Post(() => r.Receiver.OnReceive(r.Context, intent));
        }

        /// <summary>The call state changes: PHONE_STATE is broadcast.</summary>
        public static void SetCallState(CallState state)
        {
            CallState = state;
            Broadcast(new Intent("android.intent.action.PHONE_STATE").PutExtra("state", state.ToString().ToUpperInvariant()));
        }

        /// <summary>A network connects or drops: CONNECTIVITY_CHANGE is broadcast with the network in "networkInfo".</summary>
        public static void SetNetwork(ConnectivityType type, bool connected)
        {
            var info = new NetworkInfo(type, connected);
            ActiveNetwork = connected ? info : null;
            Broadcast(new Intent("android.net.conn.CONNECTIVITY_CHANGE").PutExtra("networkInfo", info));
        }

        /// <summary>The user changes the music volume: the system settings' observers hear it.</summary>
        public static void SetMusicVolume(int volume)
        {
            MusicVolume = volume;
            ContentResolver.NotifyChange(Android.Provider.Settings.System.ContentUri + "/volume_music_speaker");
        }

        /// <summary>A GPS fix reaches each listener of the location updates.</summary>
        public static void GiveLocation(double longitude, double latitude)
        {
            var manager = (Android.Locations.LocationManager)Service(Context.LocationService);
            lock (manager.Listeners)
                foreach (var listener in manager.Listeners.ToList())
                    MainThread.Post(() => listener.OnLocationChanged(new Android.Locations.Location(Android.Locations.LocationManager.GpsProvider) { Longitude = longitude, Latitude = latitude }));
        }

        /// <summary>Shows (height > 0) or hides (0) the soft keyboard; the windows are laid out again.</summary>
        public static void SetKeyboard(int height)
        {
            KeyboardHeight = height;
            MainThread.RequestLayout();
        }

        /// <summary>The user brings the navigation bar back: the system UI flags are cleared and the windows laid out again.</summary>
        public static void ShowNavigationBar()
        {
            lock (Activities) foreach (var a in Activities) a.Window.DecorView.SystemUiVisibility = SystemUiFlags.Visible;
            MainThread.RequestLayout();
        }

        /// <summary>The media store: the audio files under external storage.</summary>
        internal static Android.Database.ICursor MediaStore(string[] projection)
        {
            var files = Directory.EnumerateFiles(ExternalStorage, "*", SearchOption.AllDirectories)
                .Where(f => new[] { ".mp3", ".wav", ".ogg", ".m4a", ".aac", ".flac", ".amr", ".mid" }.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal).ToList();
            var columns = new[] { "_id", "title", "artist", "album", "_data", "_size" };
            var rows = files.Select((f, i) => new object[] { i + 1, Path.GetFileNameWithoutExtension(f), "<unknown>", "<unknown>", f, new FileInfo(f).Length });
            return new Android.Database.Cursor(columns, rows, projection);
        }

        public static void RunUntilIdle() => MainThread.RunUntilIdle();

        /// <summary>Runs the main thread until the condition holds, waiting for other threads' posts; false after the timeout.</summary>
        public static bool RunUntil(Func<bool> condition, int timeoutMs = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                MainThread.RunUntilIdle();
                if (condition()) return true;
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(5);
            }
        }

        /// <summary>Runs the main thread until cancelled, as the example does until Ctrl-C.</summary>
        public static void Run(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                MainThread.RunUntilIdle();
                token.WaitHandle.WaitOne(10);
            }
        }
    }

    /// <summary>The main thread's queue. Frames lay out the windows and call ComputeScroll on the views that asked; each frame and each delay advances the virtual clock.</summary>
    public static class MainThread
    {
        const int FrameMs = 16;
        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static readonly HashSet<View> scrolling = new HashSet<View>();
        static bool frameRequested, layoutRequested;

        public static long Now { get; private set; }

        internal static void Clear()
        {
            lock (gate)
            {
                queue.Clear();
                scrolling.Clear();
            }
        }

        public static void Post(Action action)
        {
            lock (gate) queue.Enqueue(action);
        }

        internal static void RequestFrame(View view)
        {
            lock (gate)
            {
                scrolling.Add(view);
                frameRequested = true;
            }
        }

        internal static void RequestLayout()
        {
            lock (gate) frameRequested = layoutRequested = true;
        }

        public static void RunUntilIdle()
        {
            for (int step = 0; step < 100000; step++)
            {
                Action next = null;
                bool frame, layout;
                View[] views;
                lock (gate)
                {
                    if (queue.Count > 0) next = queue.Dequeue();
                    frame = frameRequested;
                    layout = layoutRequested;
                    views = scrolling.ToArray();
                    if (next == null)
                    {
                        frameRequested = layoutRequested = false;
                        scrolling.Clear();
                    }
                }
                if (next != null)
                {
                    next();
                    continue;
                }
                if (!frame) return;
                Now += FrameMs;
                if (layout) LayOut();
                foreach (var view in views) view.ComputeScroll();
            }
        }

        static void LayOut()
        {
            Activity[] activities;
            lock (Phone.Activities) activities = Phone.Activities.ToArray();
            foreach (var activity in activities)
            {
                var decor = activity.Window.DecorView;
                decor.Measure(Phone.DisplayWidth, Phone.DisplayHeight);
                decor.Layout(0, 0);
                decor.ViewTreeObserver.DispatchOnGlobalLayout();
            }
        }
    }
}
