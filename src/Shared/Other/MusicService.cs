/*
 * Android service that runs com.renveto.on.Server over a WebServer folder on external storage for
 * as long as the service exists. OnCreate prepares the folder and starts the server, and OnDestroy
 * stops it. Binding is not offered, since OnBind returns null. The isRunning flag keeps one
 * instance from starting twice, and it is cleared when starting fails or the server is stopped.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;
using Android.Runtime;
using Android.Util;
using Shared.IO;
using Java.Net;
using Java.IO;

namespace Shared.Other
{
    [Service]
    public class MusicService : Service
    {
        bool isRunning;
        com.renveto.on.Server server;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();

            startServer();


        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            stopServer();
        }

        /// <summary>
        /// Ends with "/" so file names can be appended directly, such as documentRoot +
        /// "index.html".
        /// </summary>
        string documentRoot
        {
            get
            {
                return Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/WebServer/";
            }
        }

        /// <summary>
        /// Writes default index, 403 and 404 pages only when the folder does not exist yet. An
        /// existing folder is left as it is, even if those pages are missing. Mkdir creates only
        /// the last path component.
        /// </summary>
        void initDocumentRoot()
        {
            try
            {
                Java.IO.File dir = new Java.IO.File(documentRoot);

                if (dir.Exists() == false)
                {

                    dir.Mkdir();

                    BufferedWriter fileIndex = new BufferedWriter(new FileWriter(
                           documentRoot + "index.html"));
                    fileIndex.Write("<html><head><title>Android Webserver</title>");
                    fileIndex.Write("</head>");
                    fileIndex.Write("<body>Willkommen auf dem Android Webserver.");
                    fileIndex.Write("<br><br>Die HTML-Dateien liegen in " + documentRoot + ", der Sourcecode dieser App auf ");
                    fileIndex.Write("<a href=\"https://source.example/webserver\">Github</a>");
                    fileIndex.Write("</body></html>");
                    fileIndex.Flush();
                    fileIndex.Close();

                    BufferedWriter fileForbidden = new BufferedWriter(new FileWriter(
                            documentRoot + "403.html"));
                    fileForbidden.Write("<html><head><title>Error 403</title>");
                    fileForbidden.Write("</head>");
                    fileForbidden.Write("<body>403 - Forbidden</body></html>");
                    fileForbidden.Flush();
                    fileForbidden.Close();

                    BufferedWriter file404 = new BufferedWriter(new FileWriter(
                            documentRoot + "404.html"));
                    file404.Write("<html><head><title>Error 404</title>");
                    file404.Write("</head>");
                    file404.Write("<body>404 - File not found</body></html>");
                    file404.Flush();
                    file404.Close();
                }
            }
            catch (System.Exception e)
            {
                // Failures here are only logged, and startServer goes on to start the server
                // anyway.
                Log.Verbose("ERROR", e.Message);
            }
        }

        private void startServer()
        {
            
            try
            {
                if (isRunning)
                {
                    return;
                }

                // Set before starting so a repeated OnCreate returns early. The catch below resets
                // it if construction or Start throws.
                isRunning = true;

                initDocumentRoot();

                server = new com.renveto.on.Server(documentRoot, ApplicationContext);
                server.Start();
            }
            catch (System.Exception e)
            {
                isRunning = false;
                Log.Verbose("ERROR", e.Message);
            }
        }

        /// <summary>
        /// Asks the server to stop and then interrupts it. isRunning is cleared only when a server
        /// exists, and any exception is swallowed.
        /// </summary>
        private void stopServer()
        {
            try
            {
                if (server != null)
                {
                    server.stopServer();
                    server.Interrupt();
                    isRunning = false;
                }
            }
            catch
            {
            }
        }

        
    }
}
