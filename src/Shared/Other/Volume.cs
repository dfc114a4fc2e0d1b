using System;
using Android.Content;

namespace com.renveto.on
{
    /// <summary>
    /// Music volume hook: VolumeChange is the app's, called with the music volume in percent.
    /// </summary>
    public static class Volume
    {
        public static Action<int> VolumeChange;

        /// <summary>
        /// Reports the phone's music volume at start, when the hook is set.
        /// </summary>
        public static void Init()
        {
            if (VolumeChange == null)
            {
                return;
            }
            Android.Media.AudioManager audioManager = (Android.Media.AudioManager)Shared.Application.Activity.GetSystemService(Context.AudioService);
            VolumeChange((int)((float)audioManager.GetStreamVolume(Android.Media.Stream.Music) * 100 / audioManager.GetStreamMaxVolume(Android.Media.Stream.Music)));
        }
    }
}
