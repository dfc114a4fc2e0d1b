/*
 * Handles one HTTP connection on its own Java thread. Run reads request lines up to the blank
 * line, taking the path from the GET line without its leading slash, and then dispatches on it.
 * "tasker/<name>" broadcasts a Tasker task, "tasker/" lists Tasker's tasks, and any other path is
 * served as a file, where a path equal to a MusicInfo ID maps to that track's file. Replies are
 * built from getHeaderBase by filling in %code% and %length%. Each reply path removes the socket
 * from Server's list and closes it.
 */
using System;
using System.IO;
using System.Text;
using Android.Content;
using Android.Database;
using Android.Util;
using Java.IO;
using Java.Net;
using Java.Util.Regex;
using Shared.IO;
using Shared.Net;

namespace Shared.Other
{
    class ServerHandler : Java.Lang.Thread
    {
        BufferedReader reader;
        PrintWriter writer;
        string documentRoot;
        Context context;
        Socket toClient;

        /// <summary>
        /// Takes the document root with its trailing slash, the context used for broadcasts and
        /// queries, and the accepted client socket.
        /// </summary>
        public ServerHandler(string d, Context c, Socket s)
        {
            documentRoot = d;
            context = c;
            toClient = s;
        }


        public override void Run()
        {
            string f="";
            try
            {  
                reader = new BufferedReader(new InputStreamReader(   toClient.InputStream));
                while (true)
                {
                    // At end of stream ReadLine returns null and Trim throws, which lands in the
                    // catch below and drops the connection.
                    string line = reader.ReadLine().Trim();
                    
                    if (line == "")
                    {
                        break;
                    }
                    // A non-empty line shorter than three characters makes Substring throw, which
                    // also ends in the catch.
                    if (line.Substring(0, 3) == "GET")
                    {
                        int httpIndex = line.IndexOf(" HTTP/");
                        // "GET /music/a HTTP/1.1" has " HTTP/" at index 12, so Substring(5, 7)
                        // gives "music/a". "GET / HTTP/1.1" gives "". A later GET line overwrites
                        // an earlier one.
                        f = line.Substring(5, httpIndex-5);
                        
                     }
                }
                
            }
            catch (System.Exception e)
            {
                // On a read failure the socket is unregistered and closed without sending any
                // reply.
                com.renveto.on.Server.remove(toClient);
                try
                {
                    toClient.Close();
                }
                catch (System.Exception e0)
                {
                }
                return;
            }

            // Matches needs the whole path to fit, so "tasker/x" matches but "a/tasker/x" does
            // not. Plain "tasker/" fails because .+ needs at least one character, and it falls to
            // the next branch.
            Matcher m=Pattern.Compile("tasker/(.+)").Matcher(f);
            if (   m.Matches()   )

            {
                try
                {
                    // Decodes the task name, so "My%20Task" becomes "My Task".
                    f = URLDecoder.Decode(m.Group(1), "UTF-8");
                    sendTasker(f);
                }
                catch (UnsupportedEncodingException uee)
                {
                    uee.PrintStackTrace();
                    showHtml("403.html");
                }
            }
            else if (f == "tasker/")
            {
                listTaskerTasks();
                return;
            }
            else
            {
                showHtml(f);
            }
          }
            

        /// <summary>
        /// Broadcasts the task name under Tasker's task action and replies 200 with a confirmation.
        /// Nothing checks that the task exists.
        /// </summary>
        private   void sendTasker(String taskName){
            Intent intent=new Intent("net.dinglisch.android.tasker.ACTION_TASK");
            intent.PutExtra("task_name", taskName);
            context.SendBroadcast(intent);
            send("Sent task: "+taskName);
        }

        /// <summary>
        /// Each row becomes a link to /tasker/&lt;name&gt; labelled "project: name". A null cursor
        /// still yields the empty list "Found tasks:&lt;ul&gt;&lt;/ul&gt;".
        /// </summary>
        private  void listTaskerTasks(){
            ICursor resultSet=context.ContentResolver.Query(Android.Net.Uri.Parse("content://net.dinglisch.android.tasker/tasks"), null, null, null, null);
            String output="Found tasks:<ul>";
            if(resultSet!=null){
                Log.Debug("Webserver", "Cursor is not null");
                int pos=resultSet.GetColumnIndex("name");
                int projectPos=resultSet.GetColumnIndex("project_name");
                while(resultSet.MoveToNext()){
                    output+="<li><a href=\"/tasker/"+resultSet.GetString(pos)+"\">"+resultSet.GetString(projectPos)+": "+resultSet.GetString(pos)+"</a></li>";
                }
                resultSet.Close();
            }
            else
            {
                Log.Debug("Webserver", "Cursor is null");
            }
            output+="</ul>";

            send(output);
        }

            
        /// <summary>
        /// Content-Length counts UTF-8 bytes, not characters, so "Sent task: é" has 12 characters
        /// but a length of 13.
        /// </summary>
        private  void send(String text){


            String header=getHeaderBase();
            
            header=header.Replace("%code%", "200 ok").Replace("%length%", Encoding.UTF8.GetByteCount(text)+"");
            
            // we connected- so reply
            try
            {
                writer=new PrintWriter(   toClient.OutputStream ,true);



                writer.Print(header);
                writer.Print(text);

                writer.Flush();



                // The socket is unregistered and closed on both success and failure, so every call
                // ends the connection.
                com.renveto.on.Server.remove(toClient);
                toClient.Close();
            }
            catch (System.Exception e)
            {
                com.renveto.on.Server.remove(toClient);
                toClient.Close();
            }

        }

        /// <summary>
        /// Compares canonical paths, so ".." segments and links are resolved before the check. The
        /// trailing slash on the prefix keeps "/x/WebServerX" from passing as inside
        /// "/x/WebServer". An inside path returns documentRoot + name, while an outside path or any
        /// error returns the 403 page.
        /// </summary>
        private string resolveInDocumentRoot(string name)
        {
            try
            {
                string rootPath = new Java.IO.File(documentRoot).CanonicalPath;
                string targetPath = new Java.IO.File(documentRoot + name).CanonicalPath;
                string rootPrefix = rootPath.EndsWith("/") ? rootPath : rootPath + "/";
                if (targetPath == rootPath || targetPath.StartsWith(rootPrefix))
                    return documentRoot + name;
            }
            catch (System.Exception e)
            {
            }
            return documentRoot + "403.html";
        }

        /// <summary>
        /// Maps the path, confines it to the root, picks a status, then reads the whole file and
        /// sends it.
        /// </summary>
        private  void showHtml(String dokument)
        {
            bool mapped = false;

            // The first MusicInfo whose ID equals the path wins, and its Data path is served
            // without the document-root check.
            for (int i = 0; i < MusicInfo.MusicInfoList.Count; i++)
            {
                MusicInfo tModel = MusicInfo.MusicInfoList[i];

                // A null ID compares as "", so an empty path (a request for "/") maps to the first
                // entry that has no ID.
                if ((tModel.ID??"")==dokument)
                {

                    dokument= tModel.Data;
                    mapped = true;

                    break;
                }
            }
            // An empty path serves index.html. Any ".." turns the path into the 403 page, for
            // mapped paths too.
            if (dokument=="")
            {
                dokument="index.html";
            }
            else if (dokument.IndexOf("..") != -1)
                dokument = "403.html";
            if (!mapped)
                dokument = resolveInDocumentRoot(dokument);
            Log.Debug("Webserver", "Got " + dokument);

            // Collapses repeated slashes, so "WebServer//a" becomes "WebServer/a".
            dokument = System.Text.RegularExpressions.Regex.Replace(dokument, "/+", "/");

            // Paths ending in "/" are never listed and get the 404 page instead.
            if(dokument.Substring(dokument.Length - 1) == "/" )
                dokument=documentRoot + "404.html";

            String head=getHeaderBase();

            head=head.Replace("%code%", "403 Forbidden");

            try
            {
                Java.IO.File file=new Java.IO.File(dokument);
                // A missing file switches to the 404 page, whose status the check below keeps.
                if(!file.Exists()) {
                    head=getHeaderBase();
                    head=head.Replace("%code%", "404 File not found");
                    dokument=documentRoot + "404.html";
                }

            }
            catch (System.Exception e)
            {
            }

            // Only the document root's 403 and 404 pages keep their status. Any other document
            // found on disk is sent as 200 OK.
            if (dokument == (documentRoot + "404.html"))
                head = getHeaderBase().Replace("%code%", "404 File not found");
            else if (dokument != (documentRoot + "403.html"))
                head = getHeaderBase().Replace("%code%", "200 OK");


            Log.Debug("Webserver", "Serving " + dokument);
            try
            {

                Java.IO.File file=new Java.IO.File(dokument);
                if(file.Exists()) {

                    BufferedInputStream ins=new BufferedInputStream(
                     new FileStream(dokument, FileMode.Open, FileAccess.Read)
                    );

                    BufferedOutputStream outStream=new BufferedOutputStream( toClient.OutputStream );

                    // The file is buffered in memory so its exact length is known before the
                    // header is written.
                    ByteArrayOutputStream byteArray=new ByteArrayOutputStream();
                    byte[] rByte=new byte[4096];
                    int len=0;
                    while( (len=ins.Read(rByte))!=-1)
                        byteArray.Write(rByte, 0, len);
                    byteArray.Flush();
                    ins.Close();

                    head=head.Replace("%length%", byteArray.Size()+"");
                    // A track is labelled by its file's type, e.g. audio/mpeg for an .mp3.
                    if (mapped) head = head.Replace("text/html; charset=iso-8859-1", URLConnection.GuessContentTypeFromName(dokument) ?? "application/octet-stream");
                    // The header precedes the body. For mapped tracks, the replace above relies on
                    // the exact Content-Type text in getHeaderBase.
                    outStream.Write(   Encoding.UTF8.GetBytes(head)   );
                    outStream.Write(byteArray.ToByteArray());

                    outStream.Flush();
                } else {
                    // Reached when the file to serve, even the 404 page itself, is not on disk, so
                    // a short inline 404 body is sent instead.
                    head=getHeaderBase();
                    head=head.Replace("%code%", "404 File not found");
                    // The inline text "404 - File not Found" is ASCII, so its 20 characters are
                    // also its 20 bytes.
                    head=head.Replace("%length%", ("404 - File not Found".Length+""));

                    // we connected- so reply
                    writer=new PrintWriter(   toClient.OutputStream ,true);



                    writer.Print(head);
                    writer.Print("404 - File not Found");


                    writer.Flush();
                }

                // Connection: close is promised in the header, so the socket is unregistered and
                // closed after every reply.
                com.renveto.on.Server.remove(toClient);
                toClient.Close();
            }
            catch (System.Exception e)
            {
                com.renveto.on.Server.remove(toClient);
                toClient.Close();
            }
        }

        
        /// <summary>
        /// Callers replace %code% and %length% before sending. Lines end with "\n", and the final
        /// empty line separates the header from the body.
        /// </summary>
        private  string getHeaderBase()
        {
            
            return "HTTP/1.1 %code%\n" +
                "Server: AndroidWebserver/1.0\n" +
                "Content-Length: %length%\n" +
                "Connection: close\n" +
                "Content-Type: text/html; charset=iso-8859-1\n" +
                "\n";
            }

    }
}
