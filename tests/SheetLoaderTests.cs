using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class SheetLoaderTests : SceneTest
{
    /// <summary>Builds the Home scene and runs frames (with short real sleeps, bounded) until the loader logs.</summary>
    static string Home(string host)
    {
        Host.Reset();
        Environment.SetEnvironmentVariable("UNITY_WWW_HOST", host);
        string log = Log(() => Scenes.Home());
        for (int i = 0; i < 250 && log == ""; i++)
        {
            log += Log(() => Host.Step(0.02f));
            if (host != null) Thread.Sleep(10);
        }
        return log.Replace("\r", "");
    }

    [Fact]
    public void HomeLogsTheServedSheetThenEachRowAndAnEmptyTextWhenTheDownloadFails()
    {
        string old = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string host = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(host + "/");
        server.Start();
        const string csv = "Id,Name\n7,Ann\n9,Bob";
        string path = null;
        var serve = Task.Run(() =>
        {
            var context = server.GetContext();
            path = context.Request.Url.AbsolutePath;
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(csv));
            context.Response.Close();
        });
        try
        {
            // No setting: it fails at once (no frame waits), nothing is contacted, an empty text is logged.
            Assert.Equal("\n\n", Home(null));
            Assert.Empty(Host.Errors);
            Assert.False(serve.IsCompleted);

            // The whole text, then each row on a line of its own.
            Assert.Equal(csv + "\n" + csv + "\n", Home(host));
            Assert.Equal("/spreadsheet/ccc", path);
            Assert.Empty(Host.Errors);

            // No server: the download fails, an empty text is logged, nothing throws.
            server.Close();
            Assert.Equal("\n\n", Home(host));
            Assert.Empty(Host.Errors);
        }
        finally
        {
            server.Close();
            Environment.SetEnvironmentVariable("UNITY_WWW_HOST", old);
        }
    }
}
