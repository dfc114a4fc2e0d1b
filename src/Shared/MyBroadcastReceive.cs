/*
 * Receives the phone, outgoing call and connectivity broadcasts registered by BaseActivity and
 * turns them into shared static state and hooks. Call state sets IsCalling, which
 * SettingsContentObserver checks, and fires ActioRinging or ActionIdle, which BaseActivity uses to
 * snapshot and compare the music volume. A change to a connected network sets Application.IsWifi
 * and raises BaseActivity.NetworkStateChanged with a connection code.
 */
using System;
using Android.Content;
using Android.Media;
using Android.Telephony;

namespace Shared
{
    public class MyBroadcastReceive:BroadcastReceiver
    {
        /// <summary>
        /// Static, so BaseActivity assigns them once. Each runs from OnReceive on every matching
        /// call state.
        /// </summary>
        public static System.Action ActioRinging;
        public static System.Action ActionIdle;
        public static bool IsCalling = false;
        public override void OnReceive(Context context, Intent intent)
        {
            System.Console.WriteLine(String.Format("接收到广播事：{0}", intent.Action));

            switch (intent.Action)
            {
                // Outgoing calls are only logged.
                case "android.intent.action.NEW_OUTGOING_CALL":      //拨打电话

                    System.Console.WriteLine(String.Format("播打电话->{0}", intent.GetStringExtra(Intent.ExtraPhoneNumber)));
                    break;
                case "android.intent.action.PHONE_STATE":           //电话状态改变的时候
                    TelephonyManager tm = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
                    System.Console.WriteLine(String.Format("通话状态->{0}", tm.CallState));
                    // The state is read from TelephonyManager rather than from the intent. Ringing
                    // and off-hook both count as a call, so ActioRinging runs on each of them.
                    switch (tm.CallState)
                    {
                        case CallState.Ringing:      // 电话等待接听
                            IsCalling = true;
                            string incomingNumber = intent.GetStringExtra("incoming_number");
                            ActioRinging?.Invoke();
                            break;
                        case CallState.Offhook:  // 电话接听

                            IsCalling = true;
                            ActioRinging?.Invoke();
                            break;
                        case CallState.Idle:    // 电话挂机
                            IsCalling = false;
                            ActionIdle?.Invoke();
                            break;
                    }
                    break;
                case "android.net.conn.CONNECTIVITY_CHANGE":   //wifi连接上与断开连接

                            // Only broadcasts carrying a NetworkInfo in the "networkInfo" extra in
                            // the Connected state are handled. Disconnections leave IsWifi and the
                            // hook untouched.
                            if (intent.Extras != null)
                            {
                                Android.Net.NetworkInfo ni = (Android.Net.NetworkInfo)intent.Extras.Get("networkInfo");
                                if (ni != null && ni.GetState() == Android.Net.NetworkInfo.State.Connected)
                                {
                                    System.Console.WriteLine(String.Format("网络变化:{0}", ni.GetState()));
                                    // The code describes the currently active network, not
                                    // necessarily the one in the broadcast.
                                    int type = getConnectedType(context);
                                    if (type == 2)
                                    {
                                        Application.IsWifi = true;
                                    }
                                    else
                                    {
                                        Application.IsWifi = false;
                                    }
                                    BaseActivity.NetworkStateChanged?.Invoke(type);
                                }
                            }
                        break;
            }
        }

        /**
         * @return 1代表移动网络连接, 2代表wifi连接 ,0 代表无网络连接
         */
        private int getConnectedType(Context context)
        {
            // A null context, no service, no active or available network, or a type other than
            // mobile or Wi-Fi all give 0.
            if (context != null)
            {
                Android.Net.ConnectivityManager mConnectivityManager = (Android.Net.ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
                if (mConnectivityManager == null)
                {
                    return 0;
                }
                Android.Net.NetworkInfo mNetworkInfo = mConnectivityManager.ActiveNetworkInfo;
                if (mNetworkInfo != null && mNetworkInfo.IsAvailable)
                {
                    switch (mNetworkInfo.Type)
                    {
                        case Android.Net.ConnectivityType.Mobile:
                            return 1;
                        case Android.Net.ConnectivityType.Wifi:
                            return 2;
                    }
                }
            }
            return 0;
        }



    }
}
