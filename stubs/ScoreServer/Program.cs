// Stand-in for the game's score server, not the server itself: it holds one score in memory,
// bound to the localhost prefix given as its argument. GET answers the score it holds (empty until
// one is posted); POST stores the posted one.
using System;
using System.IO;
using System.Net;
using System.Text;

var listener = new HttpListener();
listener.Prefixes.Add(args[0]);
listener.Start();
Console.WriteLine("Score server on " + args[0]);
string score = "";
while (true)
{
    HttpListenerContext context = listener.GetContext();
    if (context.Request.HttpMethod == "POST")
        score = new StreamReader(context.Request.InputStream).ReadToEnd();
    byte[] body = Encoding.UTF8.GetBytes(score);
    context.Response.OutputStream.Write(body, 0, body.Length);
    context.Response.Close();
}
