// The host's part, as Android does it for an app: launch Shared.BaseActivity, run the main thread
// until Ctrl-C, then destroy the activity (which stops the web server).
using System;
using System.Threading;
using StandIn;

var stop = new CancellationTokenSource();
Console.CancelKeyPress += (sender, e) =>
{
    e.Cancel = true;
    stop.Cancel();
};
var activity = Phone.Launch<Shared.BaseActivity>();
Console.WriteLine("Web server on http://127.0.0.1:8080/, pages in " + Phone.ExternalStorage + "/WebServer/; Ctrl-C stops.");
Phone.Run(stop.Token);
Phone.Destroy(activity);
