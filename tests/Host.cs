using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host for the tests: one server on this machine answers the reachability check, the
/// CDN and the picture host, and the game is started once, as the example starts it.
/// </summary>
public static class Host
{
    public static readonly string mURL;
    public static volatile bool mCheckFails;
    public static ConcurrentQueue<string> mRequests = new ConcurrentQueue<string>();

    static Host()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        mURL = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(mURL + "/");
        listener.Start();
        new Thread(() => Serve(listener)) { IsBackground = true }.Start();

        Environment.SetEnvironmentVariable("SELNERA_CHECK_URL", mURL + "/check");
        Environment.SetEnvironmentVariable("SELNERA_CDN_URL", mURL);
        Environment.SetEnvironmentVariable("SELNERA_WWW_REDIRECT", mURL);
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        new GameObject("GameStart").AddComponent<GameStart>();
    }

    /// <summary>
    /// /check answers unless mCheckFails, /Android is a manifest bundle, and any square picture is a
    /// 3 by 2 PNG header.
    /// </summary>
    private static void Serve(HttpListener inListener)
    {
        while (true)
        {
            HttpListenerContext context = inListener.GetContext();
            string path = context.Request.Url.PathAndQuery;
            byte[] body = null;
            if (path == "/check" && !mCheckFails)
            {
                body = Encoding.ASCII.GetBytes("ok");
            }
            else if (path == "/Android")
            {
                body = Encoding.ASCII.GetBytes("UnityFS manifest");
            }
            else if (path.EndsWith("/picture?type=square"))
            {
                body = new byte[24];
                Encoding.ASCII.GetBytes("IHDR").CopyTo(body, 12);
                body[19] = 3;
                body[23] = 2;
            }
            context.Response.StatusCode = body == null ? 404 : 200;
            context.Response.Close(body ?? new byte[0], false);
            mRequests.Enqueue(path);
        }
    }

    /// <summary>
    /// Runs frames until inDone holds, for ten seconds at most.
    /// </summary>
    public static void RunUntil(Func<bool> inDone)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!inDone() && watch.Elapsed.TotalSeconds < 10)
        {
            Engine.RunFrame();
            Thread.Sleep(5);
        }
        Assert.True(inDone());
    }

    public static void SetOnline(bool inOnline)
    {
        mCheckFails = !inOnline;
        RunUntil(() => ConnectivityMonitor.pIsInternetAvailable == inOnline);
    }

    /// <summary>
    /// What inAction writes to the console, output and errors together.
    /// </summary>
    public static string Capture(Action inAction)
    {
        TextWriter output = Console.Out;
        TextWriter error = Console.Error;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        Console.SetError(writer);
        try
        {
            inAction();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return writer.ToString();
    }

    /// <summary>
    /// Starts the example with inInput typed and its data under inDataHome; gives its output and errors.
    /// </summary>
    public static string[] RunGame(string inDataHome, string inInput)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        info.Environment["XDG_DATA_HOME"] = inDataHome;
        using (Process process = Process.Start(info))
        {
            process.StandardInput.Write(inInput);
            process.StandardInput.Close();
            System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return new string[] { output, error.Result };
        }
    }
}
