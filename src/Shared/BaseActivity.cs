/*
 * Hosts the app's screen and ties it to the shared state in Shared.Application. OnCreate sizes a
 * nested frame layout from the display metrics, holds a Wi-Fi multicast lock, registers the call
 * and network receiver and the settings observer, then may start GPS; OnDestroy undoes these
 * steps. Other code plugs in through public static Action hooks, which run at lifecycle points and
 * when ICommon calls, key presses or location fixes arrive. Permission helpers keep a one-shot
 * callback that runs at once when access is already granted, or later from
 * OnRequestPermissionsResult. On first window focus, assets are copied off the UI thread before
 * RootFrameLayout is published.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using MyJar;
using Android.Locations;
using Android.Widget;
using Android.OS;
using System.IO;
using Android.Net.Wifi;
using Android.Provider;
using Android.Telephony;
using Android;
using Android.Views;
using Android.Graphics;
using Android.Util;
using Android.Media;
using Android.Runtime;

namespace Shared
{
    /// <summary>
    /// One instance serves as the ICommon handler, the GPS listener and the layout observer, so all
    /// three roles share the fields below.
    /// </summary>
    public class BaseActivity : Activity, Com.Renveto.ON.ICommon, Android.Locations.ILocationListener, Android.Views.ViewTreeObserver.IOnGlobalLayoutListener
    {
        #region 参数变量
        /// <summary>
        /// Request codes for StartActivityForResult, which OnActivityResult matches on. Permission
        /// requests do not use these: they all pass 0XFF and are routed by permission name.
        /// </summary>
        enum RequestCode
        {
            /// <summary>
            /// GPS开启
            /// </summary>
            ActionLocationSourceSettings = 100,
        }

        public static System.Action<BaseActivity> MonitorInfoChangedAction;
       
        /// <summary>
        /// A single receiver instance is registered in registerReceiver and unregistered in
        /// OnDestroy, and both calls must be given the same instance.
        /// </summary>
        MyBroadcastReceive myBroadcastReceive = new MyBroadcastReceive();
        /// <summary>
        /// Static hooks are shared by every instance and read with ?.Invoke, so a hook left null is
        /// skipped. Assign each one before the lifecycle step that reads it.
        /// </summary>
        public  static System.Action<BaseActivity, Android.App.Application> OnCreateActoin;
        public static System.Action<BaseActivity> RefreshUIAction;
        public static System.Action<BaseActivity> OnResumeAction;
        /// <summary>
        /// Raised by MyBroadcastReceive with the code from its getConnectedType: 0 for none, 1 for
        /// mobile, 2 for Wi-Fi.
        /// </summary>
        public static System.Action<int> NetworkStateChanged;
        public static System.Action<BaseActivity> OnDestroyAction;
        /// <summary>
        /// Filled in OnCreate, then reused by OnGlobalLayout as the full screen height.
        /// </summary>
        readonly DisplayMetrics metric = new DisplayMetrics();

        /// <summary>
        /// Acquired in OnCreate and released in OnDestroy. While the lock is held, Wi-Fi passes
        /// multicast packets to the app.
        /// </summary>
        private Android.Net.Wifi.WifiManager.MulticastLock multicasetLock = null;
        FrameLayout mainFrameLayout;
           
        /// <summary>
        /// 距离顶端距离
        /// </summary>
        public static int TopMargin = 0;

        /// <summary>
        /// These switches are read in OnCreate, so they must be set before the activity is created.
        /// IsHideVirualButtons also makes OnGlobalLayout hide the buttons again on every layout
        /// pass.
        /// </summary>
        public static bool KeepScreenON = true;
        public static bool IsEnnableGPS = true;
        public static bool IsHideVirualButtons = false;

        /// <summary>
        /// Each field holds the pending one-shot callback for one permission group and is cleared
        /// once it has run. A second request in the same group replaces a callback that has not run
        /// yet.
        /// </summary>
        Action<bool> imageAction, cameraAction, readPhoneStateAction, readWriteContactAction, audioRecordAction;
        LocationManager locationManager;
        bool initImagesStarted;


        #endregion

        #region Activity生命周期
        /// <summary>
        /// Shared.Application.Activity must be set before RegisterVolumeChangeReceiver, which
        /// builds its observer from it, and before the OnCreateActoin hook runs. The orientation is
        /// set ahead of base.OnCreate.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                if (IsHideVirualButtons)
                {
                    Common.HideVirtualButtons(this);
                }
                Shared.Application.Activity = this;
                Com.Renveto.ON.CommonList.ICommons = this;
                if (Shared.Application.IsPad) RequestedOrientation = ScreenOrientation.Landscape;
                base.OnCreate(savedInstanceState);
                // With the buttons hidden, the real metrics are used, which include the area of
                // the navigation bar. Otherwise GetMetrics gives the usable area without it.
                if (IsHideVirualButtons)
                {
                    WindowManager.DefaultDisplay.GetRealMetrics(metric);
                }
                else
                {
                    WindowManager.DefaultDisplay.GetMetrics(metric);
                }
                Shared.Application.CurrentWidth = metric.WidthPixels;
                // The inner frame gets the height left over after TopMargin and is pushed down by
                // the same amount. For example, a 1920-pixel display with TopMargin 60 gives
                // CurrentHeight 1860 and an inner frame that starts at y=60.
                Shared.Application.CurrentHeight = metric.HeightPixels - TopMargin;
                FrameLayout frameLayout = new FrameLayout(this);
                // mainFrameLayout is the content area later published as RootFrameLayout. The
                // outer frame only carries the top offset.
                this.mainFrameLayout= new FrameLayout(this) { KeepScreenOn = KeepScreenON };
                FrameLayout.LayoutParams frameLayoutParams = new FrameLayout.LayoutParams(Shared.Application.CurrentWidth, Shared.Application.CurrentHeight);
                frameLayoutParams.TopMargin = TopMargin;
                frameLayout.AddView(mainFrameLayout, frameLayoutParams);
                SetContentView(frameLayout);
                // Registers this instance for OnGlobalLayout, which moves mainFrameLayout when the
                // visible area changes.
                Window.DecorView.ViewTreeObserver.AddOnGlobalLayoutListener(this);

                multicasetLock = WifiManager.FromContext(this).CreateMulticastLock("WIFI");
                multicasetLock.Acquire();

                // Runs before initLocation, whose toast text depends on Language.CurrentLanguage.
                initLanguage();
                StartService(new Intent(this, typeof(Shared.Other.MusicService)));
                // Relies on Shared.Application.Activity, set above, as the observer's context.
                SettingsContentObserver.RegisterVolumeChangeReceiver();
                registerReceiver();
                com.renveto.on.Volume.Init();

                // Runs once views, services and receivers are in place, so handlers can use them;
                // GPS setup follows it.
                BaseActivity.OnCreateActoin?.Invoke(this, this.Application);
                // Every step sits in a catch-all, so a failure is written out and leaves the
                // remaining setup undone.
                if (IsEnnableGPS) initLocation();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        #endregion
        #region 权限
        /// <summary>
        /// 照片权限
        /// </summary>
        public void SetImagePermission(System.Action<bool> action)
        {
            // The callback is stored first because, when a request is needed, the answer arrives
            // later in OnRequestPermissionsResult. On API 23+ both storage permissions are
            // checked, and if either is denied both are requested and the method returns. Below
            // API 23, or when both are granted, the callback runs at once with true and is
            // cleared.
            imageAction = action;
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) == Permission.Denied ||
                    CheckSelfPermission(Android.Manifest.Permission.ReadExternalStorage) == Permission.Denied)
                {
                    // In the result, only the WriteExternalStorage entry decides the callback's
                    // argument.
                    RequestPermissions(new string[]{ Android.Manifest.Permission.WriteExternalStorage,
                                                Android.Manifest.Permission.ReadExternalStorage}, 0XFF);
                    return;
                }
            }
            if (imageAction != null)
            {
                imageAction(true);
                imageAction = null;
            }
        }

        /// <summary>
        /// 相机权限
        /// </summary>
        public void SetCamera(System.Action<bool> action)
        {
            // Follows the SetImagePermission pattern for the camera permission alone.
            cameraAction = action;
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (CheckSelfPermission(Android.Manifest.Permission.Camera) == Permission.Denied)
                {
                    RequestPermissions(new string[]{ Android.Manifest.Permission.Camera,
                                                }, 0XFF);
                    return;
                }
            }
            if (cameraAction != null)
            {
                cameraAction(true);
                cameraAction = null;
            }
        }

        /// <summary>
        /// 电话权限
        /// </summary>
        public void SetPhoneState(System.Action<bool> action)
        {
            readPhoneStateAction = action;
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // If any one of the seven phone permissions is denied, all seven are requested. In
                // the result, only the ReadPhoneState grant decides the callback.
                if (CheckSelfPermission(Android.Manifest.Permission.ReadPhoneState) == Permission.Denied ||
                    CheckSelfPermission(Android.Manifest.Permission.CallPhone) == Permission.Denied ||
                    CheckSelfPermission(Android.Manifest.Permission.ReadCallLog) == Permission.Denied ||
                    CheckSelfPermission(Android.Manifest.Permission.WriteCallLog) == Permission.Denied ||
                    CheckSelfPermission(Android.Manifest.Permission.AddVoicemail) == Permission.Denied ||
                    CheckSelfPermission(Android.Manifest.Permission.UseSip) == Permission.Denied ||
                    CheckSelfPermission(Android.Manifest.Permission.ProcessOutgoingCalls) == Permission.Denied)
                {
                    RequestPermissions(new string[]{ Android.Manifest.Permission.ReadPhoneState,
                                                                Android.Manifest.Permission.CallPhone,
                                                                Android.Manifest.Permission.ReadCallLog,
                                                                Android.Manifest.Permission.WriteCallLog,
                                                                Android.Manifest.Permission.AddVoicemail,
                                                                Android.Manifest.Permission.UseSip,
                                                                Android.Manifest.Permission.ProcessOutgoingCalls}, 0XFF);
                    return;
                }
            }
            if (readPhoneStateAction != null)
            {
                readPhoneStateAction(true);
                readPhoneStateAction = null;
            }
        }

        /// <summary>
        /// 读取联系人权限
        /// </summary>
        public void ReadWriteContact(System.Action<bool> action)
        {
            readWriteContactAction = action;
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // Same pattern for contacts and accounts, where the ReadContacts result alone
                // decides the callback.
                if (CheckSelfPermission(Android.Manifest.Permission.ReadContacts) == Permission.Denied ||
                    CheckSelfPermission(Android.Manifest.Permission.WriteContacts) == Permission.Denied ||
                    CheckSelfPermission(Android.Manifest.Permission.GetAccounts) == Permission.Denied)
                {
                    RequestPermissions(new string[]{ Android.Manifest.Permission.ReadContacts,
                                                                Android.Manifest.Permission.WriteContacts,
                                                                Android.Manifest.Permission.GetAccounts}, 0XFF);
                    return;
                }
            }
            if (readWriteContactAction != null)
            {
                readWriteContactAction(true);
                readWriteContactAction = null;
            }
        }

        /// <summary>
        /// 请求录音权限
        /// </summary>
        public void AudioRecord(System.Action<bool> action)
        {
            audioRecordAction = action;
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                // Same pattern for microphone access, with a single permission.
                if (CheckSelfPermission(Android.Manifest.Permission.RecordAudio) == Permission.Denied)
                {
                    RequestPermissions(new string[]{ Android.Manifest.Permission.RecordAudio}, 0XFF);
                    return;
                }
            }
            if (audioRecordAction != null)
            {
                audioRecordAction(true);
                audioRecordAction = null;
            }
        }
        #endregion

        #region GPS定位
        /// <summary>
        /// There are three stages, and each can stop early. If the GPS provider is off, a toast is
        /// shown and the location settings screen opens, and OnActivityResult re-enters here. If
        /// permission is missing on API 23+, it is requested, and a grant of fine location starts
        /// updates from OnRequestPermissionsResult. Otherwise updates start at once.
        /// </summary>
        void initLocation()
        {
            locationManager = (LocationManager)GetSystemService(Context.LocationService);

            if (!locationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                // The toast text follows Language.CurrentLanguage, as set by initLanguage.
                if (Language.CurrentLanguage == "Chinese")
                {

                    Toast.MakeText(this, "请打开GPS...", ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(this, "Please open GPS...", ToastLength.Long).Show();
                }
                Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                StartActivityForResult(intent, (int)RequestCode.ActionLocationSourceSettings);
                return;
            }
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Permission.Denied ||
                CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Permission.Denied)
                {
                    RequestPermissions(new string[]{ Android.Manifest.Permission.AccessFineLocation,
                                                                Android.Manifest.Permission.AccessCoarseLocation}, 0XFF);
                    return;
                }
            }
            // Asks for a GPS fix at most every 10000 ms and only after a move of at least 1 meter.
            // Fixes arrive in OnLocationChanged.
            locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 10000, 1, this);
        }

        public void OnLocationChanged(Location location)
        {
            // Longitude is passed before latitude.
            Shared.Application.LocationAction?.Invoke(location.Longitude, location.Latitude);
        }

        /// <summary>
        /// Provider and status changes are ignored; only fixes are forwarded.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }
        #endregion

        #region BroadcastReceiver
        /// <summary>
        /// 注册广播
        /// </summary>
        void registerReceiver()
        {
            // Phone state, outgoing call and connectivity broadcasts reach MyBroadcastReceive.
            // OnDestroy undoes this registration.
            IntentFilter instentFilter = new IntentFilter();
            instentFilter.AddAction("android.intent.action.PHONE_STATE");
            instentFilter.AddAction("android.intent.action.NEW_OUTGOING_CALL");
            instentFilter.AddAction("android.net.conn.CONNECTIVITY_CHANGE");
            instentFilter.AddAction("android.intent.category.DEFAULT");
            RegisterReceiver(myBroadcastReceive, instentFilter);

            // Holds the music volume as a percentage, captured while a call rings or is taken. It
            // is 10 until the first capture and is shared by both lambdas through the closure.
            int beforeValue=10;
            // When the call ends, if a VolumeChange handler exists and the current volume differs
            // from the captured one, the handler is passed the captured value. For example,
            // captured 46 and now 20 gives VolumeChange(46); now 46 does nothing.
            MyBroadcastReceive.ActionIdle = () =>
            {
                AudioManager audioManager = (AudioManager)GetSystemService(Context.AudioService);
                // Percentage of the maximum, truncated: a volume of 7 out of 15 gives 7*100/15 =
                // 46.67, stored as 46.
                var volume = (int)((float)audioManager.GetStreamVolume(Android.Media.Stream.Music) * 100 / audioManager.GetStreamMaxVolume(Android.Media.Stream.Music));
                if (com.renveto.on.Volume.VolumeChange != null && beforeValue != volume)
                {
                    com.renveto.on.Volume.VolumeChange(beforeValue);
                }
            };
            // Both ringing and answering take the snapshot, so the value reflects the last of
            // those events.
            MyBroadcastReceive.ActioRinging = () =>
            {
                AudioManager audioManager = (AudioManager)GetSystemService(Context.AudioService);
                beforeValue = (int)((float)audioManager.GetStreamVolume(Android.Media.Stream.Music) * 100 / audioManager.GetStreamMaxVolume(Android.Media.Stream.Music));
            };
        }



        #endregion

        /// <summary>
        /// 获取权限回调
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // The request code is not checked, because every request uses 0XFF; each entry is
            // matched by permission name instead. A group's callback is keyed on one permission of
            // that group, and the other entries fall through the switch. If the request is
            // interrupted, the arrays are empty, the loop does nothing and a stored callback stays
            // pending.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            for (int i = 0; i < permissions.Length; i++)
            {
                switch (permissions[i])
                {
                    // Location needs no stored callback: a grant starts the same GPS updates as
                    // initLocation. This permission is requested only from initLocation, which
                    // sets locationManager first.
                    case Android.Manifest.Permission.AccessFineLocation:
                        if (grantResults[i] == Permission.Granted)
                        {
                            locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 10000, 1, this);
                        }
                        break;
                    // Each group's callback runs once with the grant of its key permission and is
                    // then cleared.
                    case Android.Manifest.Permission.ReadPhoneState:
                        if (readPhoneStateAction != null)
                        {
                            if (grantResults[i] == Permission.Granted)
                            {
                                readPhoneStateAction(true);
                            }
                            else
                            {
                                readPhoneStateAction(false);
                            }
                            readPhoneStateAction = null;
                        }
                        break;
                    case Android.Manifest.Permission.ReadContacts:
                        if (readWriteContactAction != null)
                        {
                            if (grantResults[i] == Permission.Granted)
                            {
                                readWriteContactAction(true);
                            }
                            else
                            {
                                readWriteContactAction(false);
                            }
                            readWriteContactAction = null;
                        }
                        break;
                    case Android.Manifest.Permission.RecordAudio:
                        if (audioRecordAction != null)
                        {
                            if (grantResults[i] == Permission.Granted)
                            {
                                audioRecordAction(true);
                            }
                            else
                            {
                                audioRecordAction(false);
                            }
                            audioRecordAction = null;
                        }
                        break;
                    case Android.Manifest.Permission.Camera:
                        if (cameraAction != null)
                        {
                            if (grantResults[i] == Permission.Granted)
                            {
                                cameraAction(true);
                            }
                            else
                            {
                                cameraAction(false);
                            }
                            cameraAction = null;
                        }
                        break;
                    case Android.Manifest.Permission.WriteExternalStorage:
                        if (imageAction != null)
                        {
                            if (grantResults[i] == Permission.Granted)
                            {
                                imageAction(true);
                            }
                            else
                            {
                                imageAction(false);
                            }
                            imageAction = null;
                        }
                        break;
                }
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == (int)RequestCode.ActionLocationSourceSettings)
            {
                // The settings screen returns Canceled even when GPS was switched on there, so the
                // provider is checked; initLocation asks for the permission before the updates.
                if (locationManager.IsProviderEnabled(LocationManager.GpsProvider))
                {
                    // 设置完成后返回到原来的界面
                    initLocation();
                }
            }

        }

        protected override void OnResume()
        {
            base.OnResume();
            OnResumeAction?.Invoke(this);

        }
        /// <summary>
        /// Checked by OnKeyDown. Only when it holds DateTime.MaxValue does a Back press move the
        /// task to the background, and that press resets it to MinValue.
        /// </summary>
        public static System.DateTime VerifyDateTime = System.DateTime.Now;

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            // Runs only once per process: RootFrameLayout stays null until the asset copy has
            // finished, and the flag keeps a focus regained meanwhile from starting a second copy.
            if (hasFocus && Shared.Application.RootFrameLayout == null && !initImagesStarted)
            {
                initImagesStarted = true;
                // initImages calls back on a pool thread, so the view work is posted to the UI
                // thread through mainFrameLayout.
                initImages(() =>
                {
                    this.mainFrameLayout.Post(() =>
                    {

                        // Once RootFrameLayout is published, later focus changes no longer start a
                        // copy.
                        Shared.Application.RootFrameLayout = mainFrameLayout;
                        RefreshUIAction?.Invoke(this);
                    });

                });

            }
        }





        public override bool DispatchKeyEvent(KeyEvent e)
        {
            // DispatchKeyEvent sees the key before OnKeyDown. BackKeyAction runs on each Back down
            // event, and the event then goes on to base handling and so to OnKeyDown.
            if (e.KeyCode == Keycode.Back && e.Action == KeyEventActions.Down)
            {
                BaseActivity.BackKeyAction();
            }

            return base.DispatchKeyEvent(e);
        }

        public static Action BackKeyAction;

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Back is always consumed here, so it never finishes the activity. The task goes to
            // the background only when VerifyDateTime holds MaxValue, and MoveTaskToBack(false)
            // acts only when this activity is the task root.
            if (keyCode == Keycode.Back)
            {
                if (VerifyDateTime == DateTime.MaxValue)
                {
                    VerifyDateTime = DateTime.MinValue;
                    MoveTaskToBack(false);
                }


                return true;
            }

            // Other keys, such as the volume keys, keep their default handling.
            return base.OnKeyDown(keyCode, e);
        }

        protected override void OnDestroy()
        {
            // Teardown runs the hook, then stops the music service and releases the lock,
            // receiver, location updates and settings observer. locationManager is null when GPS
            // was disabled, hence the check.
            base.OnDestroy();
            BaseActivity.OnDestroyAction?.Invoke(this);
            StopService(new Intent(this, typeof(Shared.Other.MusicService)));
            if (multicasetLock != null)
            {
                multicasetLock.Release();
            }
            UnregisterReceiver(myBroadcastReceive);
            if (locationManager != null) locationManager.RemoveUpdates(this);
            SettingsContentObserver.UnregisterVolumeChangeReceiver();
        }
        void initLanguage()
        {
            // The locale language is a bare ISO code, so every Chinese locale gives "zh" and every
            // other locale falls back to English.
            var language = Java.Util.Locale.Default.Language;
            if ("zh" == language)
            {
                Language.CurrentLanguage = "Chinese";
            }
            else
            {
                Language.CurrentLanguage = "English";

            }
        }
        /// <summary>
        /// Copies bundled assets under path into Shared.Application.RootPath, recursing into
        /// folders. Entries without a .txt, .png or .jpg ending are treated as folders, and
        /// license, images, webkit and .zip entries are skipped. For example, path "" lists
        /// "fonts", so writeFiles("fonts") creates RootPath/fonts and copies "fonts/a.png".
        /// </summary>
        private void writeFiles(string path)
        {
            Directory.CreateDirectory(Path.Combine(Shared.Application.RootPath, path));
            string[] names = Assets.List(path);//获取文件夹下1级文件名称
            foreach (string name in names)
            {
                string lowerName = name.ToLower();
                // The extension tests use the lower-case name, so A.PNG is copied. The .zip test
                // uses the name as listed.
                if (lowerName == "license" || lowerName == "images" || lowerName == "webkit" || name.EndsWith(".zip")) continue;
                if (lowerName.EndsWith(".txt") || lowerName.EndsWith(".png") || lowerName.EndsWith(".jpg"))
                {
                    System.IO.Stream str = null;
                    try
                    {
                        // Files directly at the asset root are never copied; only files inside
                        // folders are.
                        if (path != "")
                        {
                            str = Assets.Open(path + "/" + name);
                            // A file not copied ends the copy, so the version is not stored.
                            if (!Shared.IO.FileUtils.WriteFileByInputStream(path + "/" + name, str)) throw new IOException("Asset not copied: " + path + "/" + name);
                        }

                    }
                    finally
                    {
                        // Closed in finally so the asset stream is released even when the copy
                        // throws.
                        if (str != null) str.Close();
                    }
                    continue;
                }
                if (path == "")
                {
                    this.writeFiles(name);
                }
                else
                {
                    this.writeFiles(path + "/" + name);
                }
            }
        }

        private void initImages(Action action)
        {
            // The version code is read on the calling thread; the copy itself runs on a pool
            // thread.
            var version = this.PackageManager.GetPackageInfo(this.Application.PackageName, 0).VersionCode;
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    var sp = this.GetSharedPreferences("PrivateData", FileCreationMode.Private);
                    // Assets are copied once per installed version. For example, stored 3 and
                    // installed 4 copies and then stores 4. Since the version is written only
                    // after writeFiles returns, a copy that throws is tried again on the next
                    // launch.
                    if (sp.GetInt("Version", -1) == version) return;
                    this.writeFiles("");
                    var spEdit = sp.Edit();
                    spEdit.PutInt("Version", version);
                    // Apply writes asynchronously; Commit then writes synchronously on this worker
                    // thread.
                    spEdit.Apply();
                    spEdit.Commit();

                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex);
                }
                finally
                {
                    // Runs even after the early return or an exception, so the UI is published
                    // either way.
                    action();
                }
            });
        }


        /// <summary>
        /// ICommon 接口
        /// </summary>
        /// <param name="p0"></param>
        public static System.Action<Com.Renveto.ON.MonitorData> ControlMonitorSceneAction;
        /// <summary>
        /// ICommon calls are forwarded unchanged to the matching static hooks, and with no hook
        /// assigned they do nothing.
        /// </summary>
        public void ControlMonitorScene(Com.Renveto.ON.MonitorData p0)
        {
            ControlMonitorSceneAction?.Invoke(p0);
        }

        /// <summary>
        /// ICommon 接口
        /// </summary>
        /// <param name="p0"></param>
        public static System.Action<string, string> MonitorMessagePushAction;
        public void MonitorMessagePush(string p0, string p1)
        {
            MonitorMessagePushAction?.Invoke(p0, p1);
        }

        /// <summary>
        /// ICommon 接口
        /// </summary>
        /// <param name="p0"></param>
        public static System.Action<Com.Renveto.ON.MonitorData> MonitorSceneDataAction;
        public void MonitorSceneData(Com.Renveto.ON.MonitorData p0)
        {
            MonitorSceneDataAction?.Invoke(p0);
        }

        /// <summary>
        /// Keeps the focused field above the keyboard. topHeight is the screen height outside the
        /// visible frame, and if EditText.FocusBottom plus topHeight exceeds the screen height, the
        /// content moves up by the overlap plus 10. For example, height 1920 with a visible height
        /// of 1100 gives topHeight 820; FocusBottom 1500 then gives top 400 and SetY(TopMargin -
        /// 410). With no overlap, it returns to TopMargin.
        /// </summary>
        public void OnGlobalLayout()
        {
            Rect r = new Rect();
            this.mainFrameLayout.GetWindowVisibleDisplayFrame(r);
            var topHeight = metric.HeightPixels - (r.Bottom - r.Top);
            var top = EditText.FocusBottom + topHeight - metric.HeightPixels;
            if (0 < top)
            {
                this.mainFrameLayout.SetY( TopMargin - top - 10);
            }
            else
            {
                this.mainFrameLayout.SetY(TopMargin);

            }

            if (IsHideVirualButtons)
            {
                Common.HideVirtualButtons(this);
            }
        }
        
        /// <summary>
        /// Brings this app's task to the front when it is not already in the foreground.
        /// </summary>
        public void MoveToFront()
        {
          SystemHelper.SetTopApp(this.BaseContext);
        }
    }
    /// <summary>
    /// Watches every change under the system settings URI, descendants included, and reports the
    /// music volume percentage to VolumeChange. It skips this while MyBroadcastReceive marks a call
    /// in progress.
    /// </summary>
    class SettingsContentObserver : Android.Database.ContentObserver
    {
        private static SettingsContentObserver settingsContentObserver;
        /// <summary>
        /// Static, so registration, queries and unregistration all use the context of the most
        /// recent instance.
        /// </summary>
        static Android.Content.Context context;
        public SettingsContentObserver(Android.Content.Context c, Android.OS.Handler handler) : base(handler)
        {
             context = c;
        }

        public override void OnChange(bool selfChange)
        {
            base.OnChange(selfChange);
            //如果是来电播放声音
            if (MyBroadcastReceive.IsCalling) { return; }

            AudioManager audioManager = (AudioManager)context.GetSystemService(Context.AudioService);
            // Any system setting change lands here, not only volume changes, so an unchanged
            // volume may be reported again. A volume of 7 out of 15 gives 46.67, passed on as 46.
            float volume = ((float)audioManager.GetStreamVolume(Android.Media.Stream.Music) * 100 / audioManager.GetStreamMaxVolume(Android.Media.Stream.Music));

            if (com.renveto.on.Volume.VolumeChange != null)
            {
                System.Console.WriteLine(String.Format("媒体音量变化Volume:{0}", volume));
                com.renveto.on.Volume.VolumeChange((int)volume);
            }
        }

        public static void RegisterVolumeChangeReceiver()
        {
            // Must run after Shared.Application.Activity is set. The Handler is bound to the
            // calling thread's looper, so OnChange runs on that thread.
            settingsContentObserver = new SettingsContentObserver(Application.Activity, new Android.OS.Handler());
            context.ContentResolver.RegisterContentObserver(Android.Provider.Settings.System.ContentUri, true, settingsContentObserver);
            
        }

        public static void UnregisterVolumeChangeReceiver()
        {
            // Unregisters the last observer created by RegisterVolumeChangeReceiver.
            context.ContentResolver.UnregisterContentObserver(settingsContentObserver);
        }
    }

    static class SystemHelper
    {

        public static bool AppIsExist(Android.Content.Context context, string packageNameTarget)
        {
            return true;
        }
        /// <summary>
        /// Scans up to 100 running tasks and moves the first one whose top activity belongs to this
        /// package to the front. Nothing happens if the app is already in the foreground or no task
        /// matches.
        /// </summary>
        public static void SetTopApp(Android.Content.Context context)
        {
            if (!isRunningForeground(context))
            {

                /**获取ActivityManager*/
                ActivityManager activityManager = (ActivityManager)context.GetSystemService(Context.ActivityService);


                /**获得当前运行的task(任务)*/
                var taskInfoList = activityManager.GetRunningTasks(100);
                foreach (var taskInfo in taskInfoList)
                {
                    /**找到本应用的 task，并将它切换到前台*/
                    if (taskInfo.TopActivity.PackageName == context.PackageName)
                    {
                        activityManager.MoveTaskToFront(taskInfo.Id, 0);

                        break;
                    }
                }
            }

        }
        /// <summary>
        /// True when a running process with this app's process name has foreground importance.
        /// </summary>
        private static bool isRunningForeground(Context context)
        {
            /**获取ActivityManager*/
            ActivityManager activityManager = (ActivityManager)context.GetSystemService(Context.ActivityService);


            var processInfoList = activityManager.RunningAppProcesses;
            foreach (var processInfo in processInfoList)
            {
                if (processInfo.Importance == Importance.Foreground && processInfo.ProcessName == context.ApplicationInfo.ProcessName)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
