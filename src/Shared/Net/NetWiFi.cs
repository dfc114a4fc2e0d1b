using System;
using System.Runtime;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Net.Wifi;
using Java.Net;
using Java.Util;
using System.Net;

namespace Shared.Net
{
    public class NetWiFi
    {
        public string GetIPAddress()
        {
            string local = "127.0.0.1";
            try
            {
                WifiInfo info = ((WifiManager)Shared.Application.Activity.BaseContext.GetSystemService(Context.WifiService)).ConnectionInfo;
                // A zero address means the Wi-Fi connection has no IPv4 address, so the other
                // interfaces are searched instead.
                if (info.IpAddress == 0)
                {
                    IEnumeration enumeration = NetworkInterface.NetworkInterfaces;
                    while (enumeration.HasMoreElements)
                    {
                        IEnumeration enumIpAddr = (enumeration.NextElement() as NetworkInterface).InetAddresses;
                        while (enumIpAddr.HasMoreElements)
                        {
                            InetAddress inetAddress = enumIpAddr.NextElement() as InetAddress;
                            // The exact type test keeps only IPv4 addresses and skips IPv6 ones.
                            if (!inetAddress.IsLoopbackAddress && inetAddress.GetType() == typeof(Inet4Address))
                            {
                                return inetAddress.HostAddress;
                            }
                        }
                    }
                }
                else
                {
                    local = this.intToIp(info.IpAddress);
                }
            }
            catch (System.Exception e)
            {
            }
            return local;
        }
        private string intToIp(int i)
        {
            return (i & 0xFF) + "." +
                    ((i >> 8) & 0xFF) + "." +
                    ((i >> 16) & 0xFF) + "." +
                    ((i >> 24) & 0xFF);
        }

        public IPAddress IpAddress
        {
            get
            {
                return IPAddress.Parse(this.GetIPAddress());
            }
        }
        public IPAddress BroadcastIpAddress
        {
            get
            {
                return IPAddress.Parse(this.getBroadcastAddress());
            }
        }
        private string getBroadcastAddress()
        {
            string str = "0.0.0.0";
            IEnumeration iEnumeration = NetworkInterface.NetworkInterfaces;
            while (iEnumeration.HasMoreElements)
            {
                NetworkInterface networkInterface = (NetworkInterface)iEnumeration.NextElement();
                if (networkInterface.Name == "wlan0" || networkInterface.Name == "eth0")
                {
                    foreach (InterfaceAddress current in networkInterface.InterfaceAddresses)
                    {
                        InetAddress address = current.Address;
                        if (!address.IsLoopbackAddress && address.HostAddress.IndexOf(":") <= 0)
                        {
                            str = current.Broadcast.HostAddress;
                            break;
                        }
                    }
                }
            }
            return str;
        }
    }
}
