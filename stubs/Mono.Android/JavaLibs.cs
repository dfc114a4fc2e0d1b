// Stand-in for the two Java libraries that src/ binds: com.renveto.on (the camera SDK, whose cloud
// account and cameras can't be had here: the account is plain state the host sets, and the sign-in
// always succeeds) and MyJar. Their Java classes are written here in C# and reached through the JNI
// stand-in by their Java names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace StandIn
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace StandIn.RenvetoOn
{
    /// <summary>The SDK's cloud account: its devices, which the host sets, and whether the app signed in.</summary>
    public static class Account
    {
        public static readonly List<DeviceInfo> Devices = new List<DeviceInfo>();
        public static bool SignedIn;

        /// <summary>The SDK's monitor screen calls ICommon.ControlMonitorScene on the registered ICommons.</summary>
        public static void ControlMonitorScene(MonitorData data) => CommonList.CallICommons("ControlMonitorScene", "(Lcom/renveto/on/MonitorData;)V", data);

        /// <summary>The SDK's monitor screen calls ICommon.MonitorSceneData on the registered ICommons.</summary>
        public static void MonitorSceneData(MonitorData data) => CommonList.CallICommons("MonitorSceneData", "(Lcom/renveto/on/MonitorData;)V", data);
    }

    /// <summary>A camera of a device (a Parcelable of the SDK).</summary>
    public class Camera
    {
        public Camera(string serial, int channel) { Serial = serial; Channel = channel; }
        public string Serial { get; }
        public int Channel { get; }
    }

    [JavaClass("com/renveto/on/DeviceInfo")]
    public class DeviceInfo
    {
        public DeviceInfo(string serial, int cameras)
        {
            Serial = serial;
            Cameras = Enumerable.Range(1, cameras).Select(c => new Camera(serial, c)).ToList();
        }
        public string Serial { get; }
        public List<Camera> Cameras { get; }
    }

    [JavaClass("com/renveto/on/CameraInfo")]
    public class CameraInfo
    {
        public object RealObject;
    }

    [JavaClass("com/renveto/on/MonitorData")]
    public class MonitorData
    {
        public MonitorData(string scene) { Scene = scene; }
        public string Scene { get; }
    }

    [JavaClass("com/renveto/on/CommonList")]
    public class CommonList
    {
        public static Hashtable HashMap = new Hashtable();
        public static object ICommons;
        public static bool IsShowScanActivity;
        public static ArrayList MonitorScenePathList = new ArrayList();
        public static object Activity;

        internal static void CallICommons(string name, string signature, params object[] args)
        {
            if (ICommons != null) Android.Runtime.JNIEnv.CallManaged(ICommons, name, signature, args);
        }

        public static void InitSDK(object activity) => Activity = activity;

        public static void EzvizLogin() => Account.SignedIn = true;

        /// <summary>The page of the account's devices; none before sign-in.</summary>
        public static object[] getDeviceList(int page, int size) =>
            Account.SignedIn ? Account.Devices.Skip(page * size).Take(size).ToArray<object>() : new object[0];

        public static object getCameraInfoFromDevice(object device, int index) => ((DeviceInfo)device).Cameras.ElementAtOrDefault(index);

        public static int GetValueByKey(string key) => Convert.ToInt32(HashMap[key]);

        /// <summary>The id of a monitor scene: its place in MonitorScenePathList, or -1.</summary>
        public static int GetID(string name) => MonitorScenePathList?.IndexOf(name) ?? -1;

        public static Java.Util.Date getNow() => new Java.Util.Date();

        public static void MonitorPushMessage(string title, string message) =>
            CallICommons("MonitorMessagePush", "(Ljava/lang/String;Ljava/lang/String;)V", title, message);
    }
}

namespace StandIn.MyJar
{
    [JavaClass("MyJar/Common")]
    public class Common
    {
        /// <summary>Hides the navigation bar the plain Android way: immersive, hidden navigation on the decor view.</summary>
        public static void HideVirtualButtons(object activity) =>
            ((Android.App.Activity)activity).Window.DecorView.SystemUiVisibility = SystemUiFlags.HideNavigation | SystemUiFlags.ImmersiveSticky;
    }
}
