using System;

namespace Shared
{
    /// <summary>
    /// App-wide state shared by the activity, the controls and the helpers. BaseActivity sets the
    /// activity, the screen size and the root layout; RootPath is the app's files folder.
    /// </summary>
    public static class Application
    {
        public static BaseActivity Activity;
        public static bool IsPad;
        public static int CurrentWidth;
        public static int CurrentHeight;
        /// <summary>
        /// Null until the first window focus has copied the assets; the app adds its controls here.
        /// </summary>
        public static Android.Widget.FrameLayout RootFrameLayout;
        public static string Skin;
        public static bool IsWifi;
        /// <summary>
        /// Called with longitude, then latitude, for each location fix.
        /// </summary>
        public static Action<double, double> LocationAction;

        public static string RootPath
        {
            get
            {
                return Android.App.Application.Context.FilesDir.AbsolutePath;
            }
        }
    }

    public static class Language
    {
        /// <summary>
        /// "Chinese" or "English", from the phone's locale at launch.
        /// </summary>
        public static string CurrentLanguage;
    }

    public static class DensityUtil
    {
        /// <summary>
        /// Converts dp to px by the display's density, rounded to the nearest pixel.
        /// </summary>
        public static int Dip2Px(float dpValue)
        {
            var metrics = new Android.Util.DisplayMetrics();
            Application.Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            return (int)(dpValue * metrics.Density + 0.5f);
        }
    }
}
