/*
 * Tests drive the app's web server end to end. Each test launches the activity through the
 * PhoneTest base, sends raw HTTP request lines over TCP and checks the status, headers and body
 * that come back. They cover the index and error pages under the WebServer folder, plain and
 * missing files, path escapes, folders, audio tracks by media-store ID, and the tasker routes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Shared;
using StandIn;
using Xunit;

namespace Shared.Droid.Tests
{
    public class WebServerTests : PhoneTest
    {
        /// <summary>
        /// Files under this root are what the server answers with, so tests compare against or
        /// write into it.
        /// </summary>
        static string WebRoot => Path.Combine(Phone.ExternalStorage, "WebServer");

        /// <summary>
        /// Keeps the task_name extra of each broadcast in arrival order, so a test can check which
        /// task was fired.
        /// </summary>
        class TaskReceiver : BroadcastReceiver
        {
            public readonly List<string> Tasks = new List<string>();
            public override void OnReceive(Context context, Intent intent) => Tasks.Add(intent.GetStringExtra("task_name"));
        }

        [Fact]
        public void GetRootGivesTheIndexPageThatTheServiceWrote()
        {
            Launch();
            var answer = Get("GET / HTTP/1.1");
            Assert.StartsWith("HTTP/1.1 200 OK", answer);
            // The body comes last, so the answer must end with the whole index.html text.
            Assert.EndsWith(File.ReadAllText(Path.Combine(WebRoot, "index.html")), answer);
            Assert.Contains("Android Webserver", answer);
            Assert.True(File.Exists(Path.Combine(WebRoot, "403.html")) && File.Exists(Path.Combine(WebRoot, "404.html")));
        }

        [Fact]
        public void FilesMissingFilesEscapesAndFolders()
        {
            Launch();
            File.WriteAllText(Path.Combine(WebRoot, "page.html"), "<p>mine</p>");
            var page = Get("GET /page.html HTTP/1.1");
            Assert.StartsWith("HTTP/1.1 200 OK", page);
            Assert.EndsWith("\n\n<p>mine</p>", page);

            Assert.StartsWith("HTTP/1.1 404", Get("GET /nothing.html HTTP/1.1"));

            // A path that climbs above the root gets 403 and the forbidden page, not 404.
            var escape = Get("GET /../x HTTP/1.1");
            Assert.StartsWith("HTTP/1.1 403 Forbidden", escape);
            Assert.Contains("403 - Forbidden", escape);

            Assert.Contains("404 - File not found", Get("GET /sub/ HTTP/1.1"));
        }

        [Fact]
        public void TrackIdGivesTheAudioFile()
        {
            Launch();
            // The first request triggers the one-time media store read; the wait below lets both
            // tracks arrive.
            Get("GET / HTTP/1.1");
            Assert.True(Phone.RunUntil(() => MusicInfo.MusicInfoList.Count == 2));
            var track = MusicInfo.MusicInfoList.Single(m => m.Title == "Song Two");
            var answer = Get("GET /" + track.ID + " HTTP/1.1");
            Assert.StartsWith("HTTP/1.1 200 OK", answer);
            // 24 is the byte length of the ASCII text written for Song Two.
            Assert.Contains("Content-Length: 24", answer);
            Assert.Contains("Content-Type: audio/mpeg", answer);
            Assert.EndsWith("ID3 second track, longer", answer);
        }

        [Fact]
        public void TaskerListsTheTasksOfTheTaskApp()
        {
            Launch();
            Assert.EndsWith("Found tasks:<ul></ul>", Get("GET /tasker/ HTTP/1.1"));

            // Each provider row becomes one link labelled project: name that points at
            // /tasker/name.
            Phone.Providers["content://net.dinglisch.android.tasker/tasks"] = (new[] { "project_name", "name" },
                new List<object[]> { new object[] { "Home", "Lights off" }, new object[] { "Home", "Wake" } });
            var list = Get("GET /tasker/ HTTP/1.1");
            Assert.Contains("<li><a href=\"/tasker/Lights off\">Home: Lights off</a></li>", list);
            Assert.Contains("<li><a href=\"/tasker/Wake\">Home: Wake</a></li>", list);
        }

        [Fact]
        public void TaskerRunsTheNamedTask()
        {
            Launch();
            var receiver = new TaskReceiver();
            var filter = new IntentFilter();
            filter.AddAction("net.dinglisch.android.tasker.ACTION_TASK");
            Activity.RegisterReceiver(receiver, filter);

            // The %20 is decoded, so the broadcast names the task with a space.
            var answer = Get("GET /tasker/Lights%20off HTTP/1.1");
            Assert.StartsWith("HTTP/1.1 200", answer);
            Assert.True(Phone.RunUntil(() => receiver.Tasks.Count > 0));
            Assert.Equal(new[] { "Lights off" }, receiver.Tasks);
            Activity.UnregisterReceiver(receiver);
        }
    }
}
