/*
 * Defines a flat record type for tracks and helpers for launching other apps. MusicInfo's static
 * constructor runs on first use of the type and starts a background read of the device's audio
 * library into a shared list, which callers copy through MusicInfoList;
 * Shared.Application.Activity must already be set by then. CommonClass opens an installed app by
 * package name through its launcher activity, checks installation against the installed package
 * list, and starts an activity for a given intent action.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;

namespace Shared
{
    [Serializable]
    public class MusicInfo
    {
        public string Title;
        public string Artist;
        public string Album;
        public string AlbumId;
        public string Data;
        public string Size;
        public string Duration;
        public string ID;
        public string URL;
        public string filename;
        public string dlnalistName;
        public string Image;
        public string Cntype;
        public string Cnkey;
        public string SourceType;
        public string SourceName;
        public bool IsDirectory = true;
        /// <summary>
        /// Shared by the loading task and readers; every access locks the list itself.
        /// </summary>
        private static readonly List<MusicInfo> musicInfoList = new List<MusicInfo>();

        static MusicInfo()
        {
            // The read runs on a pool thread, so the list may be empty or partial when first read.
            // It stops after 500 tracks.
            System.Threading.Tasks.Task.Run(() =>
            {
                var musicCursor = Application.Activity.ContentResolver.Query(Android.Provider.MediaStore.Audio.Media.ExternalContentUri, new[] { "_id", "title", "artist", "album", "album_id", "_data", "_size", "duration" }, null, null, null);
                // On an empty library, MoveToFirst leaves the cursor past the end, so the loop
                // body never runs.
                musicCursor.MoveToFirst();
                while (!musicCursor.IsAfterLast)
                {
                    // Text fields lose leading and trailing '<' and '>' and every '&', while Data
                    // keeps its angle brackets. For example, "<A&B>" becomes "AB". A null column
                    // stays null through ?.
                    MusicInfo musicInfo = new MusicInfo()
                    {
                        SourceType = "Local",
                        ID = musicCursor.GetString(musicCursor.GetColumnIndex("_id"))?.Trim('<').Trim('>').Replace("&", ""),
                        Title = musicCursor.GetString(musicCursor.GetColumnIndex("title"))?.Trim('<').Trim('>').Replace("&", ""),
                        Artist = musicCursor.GetString(musicCursor.GetColumnIndex("artist"))?.Trim('<').Trim('>').Replace("&", ""),
                        Album = musicCursor.GetString(musicCursor.GetColumnIndex("album"))?.Trim('<').Trim('>').Replace("&", ""),
                        AlbumId = musicCursor.GetString(musicCursor.GetColumnIndex("album_id"))?.Trim('<').Trim('>').Replace("&", ""),
                        Data = musicCursor.GetString(musicCursor.GetColumnIndex("_data"))?.Replace("&", ""),
                        Size = musicCursor.GetString(musicCursor.GetColumnIndex("_size"))?.Trim('<').Trim('>').Replace("&", ""),
                        Duration = musicCursor.GetString(musicCursor.GetColumnIndex("duration"))?.Trim('<').Trim('>').Replace("&", ""),
                    };
                    lock (musicInfoList) musicInfoList.Add(musicInfo);
                    // Checked after adding and before MoveToNext, so at most 500 entries are kept.
                    if (musicInfoList.Count >= 500) break;
                    musicCursor.MoveToNext();
                }
                musicCursor.Close();
            });
        }

        /// <summary>
        /// Each caller gets a copy of the tracks read so far, which it may enumerate while the
        /// list goes on filling.
        /// </summary>
        public static List<MusicInfo> MusicInfoList
        {
            get
            {
                lock (musicInfoList) return new List<MusicInfo>(musicInfoList);
            }
        }

        public object Tag;
    }
    public class CommonClass
    {
        /// <summary>
        /// 打开指定app
        /// </summary>
        /// <param name="packetName"></param>
        public static void OpenApp(string packetName)
        {
            // Returns without doing anything when there is no current activity, no name, or the
            // package is not installed. The install check also keeps GetPackageInfo from being
            // called with an unknown name.
            if (Application.Activity==null|| packetName == null)
            {
                return;
            }
            if (!isAvilible(Application.Activity, packetName))
            {
                return;
            }
            PackageInfo pi = Application.Activity.PackageManager.GetPackageInfo(packetName, 0);
            if (pi == null) return;

            Intent resolveIntent = new Intent(Intent.ActionMain, null);
            resolveIntent.AddCategory(Intent.CategoryLauncher);
            resolveIntent.SetPackage(pi.PackageName);

            // Resolves the package's launcher activities. The first match is started as an
            // explicit component, so the target is fixed by package and class name.
            IList<ResolveInfo> apps = Application.Activity.PackageManager.QueryIntentActivities(resolveIntent, 0);
            if (apps.Count > 0)
            {
                ResolveInfo app = apps[0];
                //获得该app的第一个主activity类名 
                string activePackageName = app.ActivityInfo.PackageName;
                string className = app.ActivityInfo.Name;

                Intent intent = new Intent(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryLauncher);
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded);    //完成新任务
                intent.SetAction(Intent.ActionView);
                ComponentName cn = new ComponentName(activePackageName, className);

                intent.SetComponent(cn);
                Application.Activity.StartActivity(intent);
            }
        }
        ///<summary>
        /// 检查手机上是否安装了指定的软件
        /// </summary>
        /// <param name="context"></param>
        /// <param name="packageName">"com.ss.android.article.news"</param>
        ///<returns></returns>
        public static Boolean isAvilible(Context context, string packageName)
        {
            //获取手机系统的所有应用包名信息
            IList<PackageInfo> pinfo = context.PackageManager.GetInstalledPackages(0);
            // Collects every installed package name and tests membership; a null package list
            // gives false.
            List<String> pName = new List<String>();
            if (pinfo != null)
            {
                for (int i = 0; i < pinfo.Count; i++)
                {
                    pName.Add(pinfo[i].PackageName);
                }
            }
            return pName.Contains(packageName);
        }

        /// <summary>
        /// Any exception from StartActivity, such as when no activity handles the action, is
        /// swallowed, so a missing handler fails silently.
        /// </summary>
        public static void OpenAction(string action)
        {
            try
            {
                Intent intent = new Intent(action);
                Application.Activity.StartActivity(intent);
            }
            catch
            {
                
            }
        }
    }
}
