using System;
using System.Collections.Generic;
using Android.Content;
using Java.Net;

namespace com.renveto.on
{
    /// <summary>
    /// Web server thread: listens on port 8080 on all addresses and hands each client to a
    /// ServerHandler thread. The open client sockets are kept until their handler removes them.
    /// </summary>
    public class Server : Java.Lang.Thread
    {
        private static readonly List<Socket> clients = new List<Socket>();
        private readonly ServerSocket serverSocket;
        private readonly string documentRoot;
        private readonly Context context;
        private volatile bool isRunning = true;

        public Server(string documentRoot, Context context)
        {
            this.documentRoot = documentRoot;
            this.context = context;
            serverSocket = new ServerSocket(8080);
        }

        public override void Run()
        {
            while (isRunning)
            {
                try
                {
                    Socket client = serverSocket.Accept();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    new Shared.Other.ServerHandler(documentRoot, context, client).Start();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Ends the accept loop and closes the listener, so the port is free at once.
        /// </summary>
        public void stopServer()
        {
            isRunning = false;
            serverSocket.Close();
            lock (clients)
            {
                foreach (Socket client in clients)
                {
                    client.Close();
                }
                clients.Clear();
            }
        }

        public static void remove(Socket socket)
        {
            lock (clients)
            {
                clients.Remove(socket);
            }
        }
    }
}
