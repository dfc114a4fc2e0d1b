/*
 * Connects the device to a named Wi-Fi network through one shared instance and its WifiManager.
 * Instance fetches the manager from the current activity on first access, so Application.Activity
 * must be set before then. ConnectToWifi switches Wi-Fi on if needed, enables any saved
 * configuration whose SSID matches, and otherwise adds a new WPA/WPA2 pre-shared-key configuration
 * and enables that. The outcome always reaches the callback from the finally block, including
 * after an early return or a swallowed exception.
 */
using Android.Content;
using Android.Net.Wifi;
using System;

namespace Shared.Net
{
    public class WifiUtil
    {
        /// <summary>
        /// Created when the type initializes. Its manager stays null until Instance is first read.
        /// </summary>
        private static WifiUtil ourInstance = new WifiUtil();

        public static WifiUtil Instance
        {
            get
            {
                if (ourInstance.mWifiManager == null)
                {
                    ourInstance.mWifiManager = (WifiManager)Application.Activity.GetSystemService(Context.WifiService);
                }
                return ourInstance;
            }
        }

        private WifiManager mWifiManager;

        public void ConnectToWifi(Action<bool> action, string wifiName, string wifiPwd = null)
        {
            bool isSuccess = false;
            try
            {
                // Android keeps SSIDs in double quotes, so "Home" is compared as "\"Home\"" as
                // well as in its raw form.
                string newSSID = "\"" + wifiName + "\"";
                if (!mWifiManager.IsWifiEnabled)
                {
                    // If Wi-Fi cannot be switched on, this returns early. The finally block still
                    // reports false.
                    if (!mWifiManager.SetWifiEnabled(true))
                    {
                        return;
                    }
                }

                var existingConfigs = mWifiManager.ConfiguredNetworks;
                bool isExistSSID = false;
                // The loop does not stop at the first match, so every matching saved network is
                // enabled in turn, and isSuccess reflects the last one.
                for (int i = 0; i < existingConfigs.Count; i++)
                {
                    WifiConfiguration existConfig = existingConfigs[i];
                    if (newSSID == existConfig.Ssid || wifiName == existConfig.Ssid)
                    {
                        isExistSSID = true;
                        isSuccess = doChange2Wifi(existConfig.NetworkId);
                    }
                    else continue;

                }

                if (!isExistSSID)
                {
                    WifiConfiguration wifiConfig = createWifiInfo(wifiName, wifiPwd);
                    int newNetworkId = mWifiManager.AddNetwork(wifiConfig);
                    // AddNetwork returns -1 when the configuration is rejected, in which case
                    // isSuccess stays false.
                    if (newNetworkId != -1)
                    {
                        isSuccess = doChange2Wifi(newNetworkId);
                    }
                }

            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (action != null)
                    action(isSuccess);
            }
        }


        /// <summary>
        /// Passing true asks Android to disable the other configured networks so this one is
        /// chosen. The result is just whether the enable call succeeded.
        /// </summary>
        private bool doChange2Wifi(int newNetworkId)
        {
            if (!mWifiManager.EnableNetwork(newNetworkId, true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a WPA/WPA2 (RSN) configuration allowing TKIP and CCMP ciphers. Both SSID and
        /// password are wrapped in quotes, and a null password concatenates as empty, giving a
        /// quoted empty key.
        /// </summary>
        private WifiConfiguration createWifiInfo(string ssid, string password)
        {
            WifiConfiguration config = new Android.Net.Wifi.WifiConfiguration();
            config.AllowedAuthAlgorithms.Clear();
            config.AllowedGroupCiphers.Clear();
            config.AllowedKeyManagement.Clear();
            config.AllowedPairwiseCiphers.Clear();
            config.AllowedProtocols.Clear();
            config.Ssid = "\"" + ssid + "\"";
            config.PreSharedKey = "\"" + password + "\"";
            config.AllowedAuthAlgorithms.Set((int)Android.Net.Wifi.AuthAlgorithmType.Open);
            config.AllowedGroupCiphers.Set((int)Android.Net.Wifi.GroupCipherType.Tkip);
            config.AllowedGroupCiphers.Set((int)Android.Net.Wifi.GroupCipherType.Ccmp);
            config.AllowedKeyManagement.Set((int)Android.Net.Wifi.KeyManagementType.WpaPsk);
            config.AllowedPairwiseCiphers.Set((int)Android.Net.Wifi.PairwiseCipherType.Tkip);
            config.AllowedPairwiseCiphers.Set((int)Android.Net.Wifi.PairwiseCipherType.Ccmp);
            config.AllowedProtocols.Set((int)Android.Net.Wifi.ProtocolType.Rsn);
            config.AllowedProtocols.Set((int)Android.Net.Wifi.ProtocolType.Wpa);
            config.StatusField = Android.Net.Wifi.WifiStatus.Enabled;
            return config;
        }
    }
}
