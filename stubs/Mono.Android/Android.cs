// Stand-in for Xamarin.Android's Mono.Android: the Android API that the library calls, outside the
// views. Each member does the work through .NET or reads and keeps the phone's state, which the
// host sets through StandIn.Phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using StandIn;

namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AddVoicemail = "com.android.voicemail.permission.ADD_VOICEMAIL";
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string Camera = "android.permission.CAMERA";
            public const string GetAccounts = "android.permission.GET_ACCOUNTS";
            public const string ProcessOutgoingCalls = "android.permission.PROCESS_OUTGOING_CALLS";
            public const string ReadCallLog = "android.permission.READ_CALL_LOG";
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
            public const string UseSip = "android.permission.USE_SIP";
            public const string WriteCallLog = "android.permission.WRITE_CALL_LOG";
            public const string WriteContacts = "android.permission.WRITE_CONTACTS";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string AudioService = "audio";
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";
        public const string TelephonyService = "phone";
        public const string WifiService = "wifi";

        public Java.Lang.Object GetSystemService(string name) => Phone.Service(name);
        public ContentResolver ContentResolver => Phone.ContentResolver;
        public PackageManager PackageManager => Phone.PackageManager;
        public string PackageName => StandIn.AppManifest.Package;
        public ApplicationInfo ApplicationInfo => new ApplicationInfo { ProcessName = PackageName };
        public Context ApplicationContext => Android.App.Application.Context;
        public Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager();
        public Java.IO.File FilesDir => new Java.IO.File(Phone.FilesDir);
        /// <summary>
        /// The mode is ignored, and each call builds a new object from the file, unlike Android,
        /// which returns one shared instance per name; two instances here don't see each other's
        /// changes until one commits and GetSharedPreferences is called again.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);
        public void SendBroadcast(Intent intent) => Phone.Broadcast(intent);
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            // Always gives null, whereas Android returns the current sticky broadcast that matches
            // the filter, if there is one.
            lock (Phone.Receivers) Phone.Receivers.Add((receiver, filter, this));
            return null;
        }
        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Phone.Receivers)
                if (Phone.Receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
        }
        public ComponentName StartService(Intent service) => Phone.StartService(service);
        public bool StopService(Intent service) => Phone.StopService(service);
        public void StartActivity(Intent intent) => Phone.StartActivity(intent);
        public Permission CheckSelfPermission(string permission) =>
            Phone.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }

    public class ContextWrapper : Context
    {
        public Context BaseContext { get; internal set; }
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    [Flags]
    public enum ActivityFlags
    {
        ResetTaskIfNeeded = 0x200000,
        NewTask = 0x10000000,
    }

    public enum FileCreationMode { Private = 0 }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraPhoneNumber = "android.intent.extra.PHONE_NUMBER";

        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext.PackageName, type.FullName);
            ComponentType = type;
        }

        internal Type ComponentType { get; }
        public string Action { get; private set; }
        public Android.Net.Uri Data { get; }
        public string Package { get; private set; }
        public ComponentName Component { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public ICollection<string> Categories { get; } = new List<string>();
        public Bundle Extras { get; private set; }

        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent PutExtra(string name, string value) { (Extras = Extras ?? new Bundle()).Put(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { (Extras = Extras ?? new Bundle()).Put(name, value); return this; }
        /// <summary>
        /// Gives ToString of any stored value; Android's getStringExtra gives null when the extra
        /// is not a string.
        /// </summary>
        public string GetStringExtra(string name) => Extras?.Get(name)?.ToString();
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public void AddAction(string action) => actions.Add(action);
        internal bool HasAction(string action) => actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        int GetInt(string key, int defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutInt(string key, int value);
        void Apply();
        bool Commit();
    }

    /// <summary>Preferences kept in a file of the device folder, as key=value lines, so they outlast the process.</summary>
    internal class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file;
        readonly Dictionary<string, int> values = new Dictionary<string, int>();
        internal SharedPreferences(string name)
        {
            file = Path.Combine(Phone.DataDir, "shared_prefs", name + ".prefs");
            if (System.IO.File.Exists(file))
                foreach (var line in System.IO.File.ReadAllLines(file))
                    values[line.Substring(0, line.IndexOf('='))] = int.Parse(line.Substring(line.IndexOf('=') + 1));
        }
        public int GetInt(string key, int defValue) => values.TryGetValue(key, out var v) ? v : defValue;
        /// <summary>
        /// Edit returns the preferences themselves, so PutInt is seen by GetInt at once, before any
        /// commit; on Android an editor's changes stay hidden until Apply or Commit.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutInt(string key, int value) { values[key] = value; return this; }
        /// <summary>
        /// Writes the file at once on the calling thread, while Android's apply writes to disk in
        /// the background.
        /// </summary>
        public void Apply() => Commit();
        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            System.IO.File.WriteAllLines(file, values.Select(v => v.Key + "=" + v.Value));
            return true;
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
        readonly List<(string Uri, bool Descendants, Android.Database.ContentObserver Observer)> observers = new List<(string, bool, Android.Database.ContentObserver)>();

        /// <summary>
        /// The projection is honoured, but selection, its arguments and sortOrder are ignored, so
        /// every row comes back in table order; Android passes them to the provider.
        /// </summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var key = uri.ToString();
            if (key == Android.Provider.MediaStore.Audio.Media.ExternalContentUri.ToString()) return Phone.MediaStore(projection);
            lock (Phone.Providers)
                return Phone.Providers.TryGetValue(key, out var table) ? new Android.Database.Cursor(table.Columns, table.Rows, projection) : null;
        }

        public void RegisterContentObserver(Android.Net.Uri uri, bool notifyForDescendants, Android.Database.ContentObserver observer)
        {
            lock (observers) observers.Add((uri.ToString(), notifyForDescendants, observer));
        }

        public void UnregisterContentObserver(Android.Database.ContentObserver observer)
        {
            lock (observers) observers.RemoveAll(o => o.Observer == observer);
        }

        internal void NotifyChange(string uri)
        {
            lock (observers)
                foreach (var o in observers.Where(o => o.Uri == uri || o.Descendants && uri.StartsWith(o.Uri + "/")))
                    o.Observer.Dispatch();
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0 }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string ProcessName { get; set; }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string Name { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        /// <summary>
        /// flags is ignored here, as in GetInstalledPackages, where other apps always report
        /// VersionCode 1.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            GetInstalledPackages(flags).FirstOrDefault(p => p.PackageName == packageName) ?? throw new NameNotFoundException(packageName);

        public IList<PackageInfo> GetInstalledPackages(int flags)
        {
            var list = new List<PackageInfo> { new PackageInfo { PackageName = AppManifest.Package, VersionCode = AppManifest.VersionCode } };
            list.AddRange(Phone.Apps.Select(a => new PackageInfo { PackageName = a.PackageName, VersionCode = 1 }));
            return list;
        }

        /// <summary>The launcher activities of the package that a main/launcher intent names.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, int flags) =>
            Phone.Apps.Where(a => a.LauncherActivity != null && (intent.Package == null || intent.Package == a.PackageName)
                    && intent.Action == Intent.ActionMain && intent.Categories.Contains(Intent.CategoryLauncher))
                .Select(a => new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = a.PackageName, Name = a.LauncherActivity } })
                .ToList();
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's assets: the Assets folder beside the running program.</summary>
    public class AssetManager : Java.Lang.Object
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Assets");

        public string[] List(string path)
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        public Stream Open(string fileName) => new FileStream(Path.Combine(Root, fileName), FileMode.Open, FileAccess.Read);
    }
}

namespace Android.App
{
    using Android.Views;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    public enum Result { Canceled = 0, Ok = -1 }

    public enum Importance { Foreground = 100, Background = 400 }

    public class Application : ContextWrapper
    {
        static readonly Application instance = new Application();
        /// <summary>The application's context.</summary>
        public static Context Context => instance;
    }

    public abstract class Service : ContextWrapper
    {
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
    }

    public class Activity : ContextWrapper
    {
        internal int ResultRequestCode = -1;

        public Window Window { get; private set; }
        public IWindowManager WindowManager { get; } = new WindowManagerImpl();
        public Application Application => (Application)Application.Context;
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        internal void Attach()
        {
            BaseContext = Application.Context;
            Window = new Window(this);
        }

        internal void PerformCreate() => OnCreate(null);
        internal void PerformResume() => OnResume();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }

        /// <summary>A key going down reaches OnKeyDown.</summary>
        public virtual bool DispatchKeyEvent(KeyEvent e) => e.Action == KeyEventActions.Down && OnKeyDown(e.KeyCode, e);
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;

        public void SetContentView(View view) => Window.Decor.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

        /// <summary>The user answers on the main thread, as the host set; granted permissions stay granted.</summary>
        public void RequestPermissions(string[] permissions, int requestCode) => Phone.AskPermissions(this, permissions, requestCode);

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Phone.StartActivity(intent);
            ResultRequestCode = requestCode;
        }

        /// <summary>
        /// Always succeeds and ignores nonRoot; Android returns false when nonRoot is false and the
        /// activity is not the root of its task.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            Phone.InForeground = false;
            return true;
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        public class RunningTaskInfo : Java.Lang.Object
        {
            public int Id { get; set; }
            public ComponentName TopActivity { get; set; }
        }

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public Importance Importance { get; set; }
            public string ProcessName { get; set; }
        }

        /// <summary>The app's task, with its top activity, while any of its activities runs.</summary>
        public IList<RunningTaskInfo> GetRunningTasks(int maxNum) =>
            Phone.Activities.Take(1).Select(a => new RunningTaskInfo { Id = Phone.TaskId, TopActivity = new ComponentName(a.PackageName, a.GetType().FullName) }).ToList();

        public IList<RunningAppProcessInfo> RunningAppProcesses => new List<RunningAppProcessInfo>
        {
            new RunningAppProcessInfo { ProcessName = AppManifest.Package, Importance = Phone.InForeground ? Importance.Foreground : Importance.Background },
        };

        public void MoveTaskToFront(int taskId, int flags)
        {
            if (taskId != Phone.TaskId) return;
            Phone.InForeground = true;
            Phone.TaskMovesToFront++;
        }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { Gingerbread = 9, M = 23 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Phone.SdkInt;
        }
    }

    public interface IBinder { }

    public interface IParcelable : Android.Runtime.IJavaObject { }

    /// <summary>The managed peer of a Java Parcelable that has no binding of its own.</summary>
    internal class IParcelableInvoker : Java.Lang.Object, IParcelable
    {
        public IParcelableInvoker(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal void Put(string key, object value) => values[key] = value;
        public Java.Lang.Object Get(string key) =>
            !values.TryGetValue(key, out var v) ? null : v as Java.Lang.Object ?? new Java.Lang.Object.Boxed(v);
    }

    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// Always posts to the main thread's queue; a real Handler made without a looper posts to
        /// the looper of the thread that created it.
        /// </summary>
        public bool Post(Action action)
        {
            MainThread.Post(action);
            return true;
        }
    }

    public static class SystemClock
    {
        /// <summary>The virtual clock in milliseconds, which the main thread's queue advances.</summary>
        public static long UptimeMillis() => MainThread.Now;
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Phone.ExternalStorage);
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        bool MoveToFirst();
        bool MoveToNext();
        bool IsAfterLast { get; }
        void Close();
    }

    internal class Cursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows;
        int position = -1;

        /// <summary>The rows of a table, with the projection's columns (all when none is given).</summary>
        internal Cursor(string[] tableColumns, IEnumerable<object[]> tableRows, string[] projection)
        {
            columns = projection ?? tableColumns;
            var index = columns.Select(c => Array.IndexOf(tableColumns, c)).ToArray();
            rows = tableRows.Select(r => index.Select(i => i < 0 ? null : r[i]).ToArray()).ToList();
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public string GetString(int columnIndex) => rows[position][columnIndex]?.ToString();
        public bool MoveToFirst() => (position = 0) < rows.Count;
        public bool MoveToNext() => (position = Math.Min(position + 1, rows.Count)) < rows.Count;
        public bool IsAfterLast => position >= rows.Count;
        /// <summary>
        /// Does nothing, so reads still work after Close; Android's closed cursor throws on reads.
        /// </summary>
        public void Close() { }
    }

    public class ContentObserver : Java.Lang.Object
    {
        readonly Handler handler;
        public ContentObserver(Handler handler) { this.handler = handler; }
        public virtual void OnChange(bool selfChange) { }
        internal void Dispatch()
        {
            if (handler != null) handler.Post(() => OnChange(false));
            else OnChange(false);
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    public class NetworkInfo : Java.Lang.Object, IParcelable
    {
        public enum State { Connected = 1, Disconnected = 4 }

        readonly State state;
        public NetworkInfo(ConnectivityType type, bool connected)
        {
            Type = type;
            state = connected ? State.Connected : State.Disconnected;
        }
        public ConnectivityType Type { get; }
        public bool IsAvailable => state == State.Connected;
        public State GetState() => state;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Phone.ActiveNetwork;
    }
}

namespace Android.Net.Wifi
{
    public enum AuthAlgorithmType { Open = 0 }
    public enum GroupCipherType { Tkip = 2, Ccmp = 3 }
    public enum KeyManagementType { WpaPsk = 1 }
    public enum PairwiseCipherType { Tkip = 1, Ccmp = 2 }
    public enum ProtocolType { Wpa = 0, Rsn = 1 }
    public enum WifiStatus { Disabled = 1, Enabled = 2 }

    public class WifiConfiguration : Java.Lang.Object
    {
        public string Ssid { get; set; }
        public string PreSharedKey { get; set; }
        public int NetworkId { get; set; } = -1;
        public WifiStatus StatusField { get; set; } = WifiStatus.Disabled;
        public Java.Util.BitSet AllowedAuthAlgorithms { get; } = new Java.Util.BitSet();
        public Java.Util.BitSet AllowedGroupCiphers { get; } = new Java.Util.BitSet();
        public Java.Util.BitSet AllowedKeyManagement { get; } = new Java.Util.BitSet();
        public Java.Util.BitSet AllowedPairwiseCiphers { get; } = new Java.Util.BitSet();
        public Java.Util.BitSet AllowedProtocols { get; } = new Java.Util.BitSet();
    }

    public class WifiInfo : Java.Lang.Object
    {
        /// <summary>The address packed as Android packs it: the first byte lowest; 0 off Wi-Fi.</summary>
        public int IpAddress => Phone.WifiIpAddress;
    }

    public class WifiManager : Java.Lang.Object
    {
        public sealed class MulticastLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }
            /// <summary>
            /// Not reference-counted: acquiring twice needs one release, and releasing an unheld
            /// lock does nothing, whereas Android's default counted lock needs a release per
            /// acquire and throws when released too often.
            /// </summary>
            public void Acquire()
            {
                if (!IsHeld) Phone.MulticastLocksHeld++;
                IsHeld = true;
            }
            public void Release()
            {
                if (IsHeld) Phone.MulticastLocksHeld--;
                IsHeld = false;
            }
        }

        public static WifiManager FromContext(Context context) => (WifiManager)context.GetSystemService(Context.WifiService);

        public MulticastLock CreateMulticastLock(string tag) => new MulticastLock();
        public WifiInfo ConnectionInfo => new WifiInfo();
        public bool IsWifiEnabled => Phone.WifiEnabled;

        public bool SetWifiEnabled(bool enabled)
        {
            if (!Phone.WifiCanEnable) return false;
            Phone.WifiEnabled = enabled;
            return true;
        }

        public IList<WifiConfiguration> ConfiguredNetworks => Phone.SavedNetworks.ToList();

        /// <summary>Saves the network and gives its id, or -1 for an invalid one (no SSID).</summary>
        public int AddNetwork(WifiConfiguration config)
        {
            if (string.IsNullOrEmpty(config.Ssid?.Trim('"'))) return -1;
            config.NetworkId = Phone.SavedNetworks.Count == 0 ? 0 : Phone.SavedNetworks.Max(n => n.NetworkId) + 1;
            Phone.SavedNetworks.Add(config);
            return config.NetworkId;
        }

        public bool EnableNetwork(int netId, bool attemptConnect)
        {
            var network = Phone.SavedNetworks.FirstOrDefault(n => n.NetworkId == netId);
            if (network == null) return false;
            foreach (var other in Phone.SavedNetworks) if (attemptConnect && other != network) other.StatusField = WifiStatus.Disabled;
            network.StatusField = WifiStatus.Enabled;
            return true;
        }
    }
}

namespace Android.Locations
{
    public enum Availability { }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        internal readonly List<ILocationListener> Listeners = new List<ILocationListener>();

        /// <summary>
        /// Only the gps provider can be on here; Android reports other providers, such as network,
        /// by their own settings.
        /// </summary>
        public bool IsProviderEnabled(string provider) => provider == GpsProvider && Phone.GpsEnabled;

        /// <summary>
        /// provider, minTime and minDistance are ignored, and a listener already present is left as
        /// it is; Android applies the provider and the limits, replacing any earlier request for
        /// that listener.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (Listeners) if (!Listeners.Contains(listener)) Listeners.Add(listener);
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (Listeners) Listeners.Remove(listener);
        }
    }
}

namespace Android.Media
{
    public enum Stream { Music = 3 }

    public class AudioManager : Java.Lang.Object
    {
        /// <summary>
        /// streamType is ignored, so every stream reports the music volume.
        /// </summary>
        public int GetStreamVolume(Stream streamType) => Phone.MusicVolume;
        public int GetStreamMaxVolume(Stream streamType) => Phone.MaxMusicVolume;
    }
}

namespace Android.Telephony
{
    public enum CallState { Idle = 0, Ringing = 1, Offhook = 2 }

    public class TelephonyManager : Java.Lang.Object
    {
        public CallState CallState => Phone.CallState;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public static class System
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://settings/system");
        }
    }

    public static class MediaStore
    {
        public static class Audio
        {
            public static class Media
            {
                public static readonly Android.Net.Uri ExternalContentUri = Android.Net.Uri.Parse("content://media/external/audio/media");
            }
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        /// <summary>
        /// The duration is ignored, and Show only records and prints the text instead of drawing
        /// it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show()
        {
            lock (Phone.Toasts) Phone.Toasts.Add(text);
            Console.WriteLine("Toast: " + text);
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        static int Write(string level, string tag, string msg)
        {
            Console.WriteLine(level + "/" + tag + ": " + msg);
            // Gives the message's character count; Android's Log returns the number of bytes
            // written.
            return msg.Length;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}
