/*
 * Test harness that starts a game session for each instance on its own prefs file and drives it
 * through Shell command lines. All output goes to Output, so Log and Screen can cut out what one
 * step printed. The static constructor routes HttpClient through a loopback listener that answers
 * requests for ads.example/31.json with Backscreen and anything else with an empty 404, so no test
 * reaches the network.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's scenes as a player does, on prefs of its own.
public class Play
{
    /// <summary>
    /// This is the body of the backscreen ad feed; null makes the proxy answer 404.
    /// </summary>
    public static string Backscreen;
    public readonly StringWriter Output = new StringWriter();
    public readonly string Prefs;
    readonly Shell _shell;

    static Play()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        Task.Run(() =>
        {
            while (true)
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                // Only the request line is read, which is enough to match the URL; each reply
                // closes the connection.
                var request = new StreamReader(stream).ReadLine() ?? "";
                var body = request.Contains("ads.example/31.json") ? Backscreen : null;
                var head = body == null ? "HTTP/1.1 404 Not Found\r\nContent-Length: 0" : "HTTP/1.1 200 OK\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body);
                stream.Write(Encoding.UTF8.GetBytes(head + "\r\nConnection: close\r\n\r\n" + body));
            }
        });
    }

    public Play(string prefs = null)
    {
        // A new temp prefs file is used unless an earlier Play's path is passed, which acts as a
        // restart with saved data.
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        PlayerPrefs.Path = Prefs;
        GameTools.Levels = null;
        GameTools.CurrentLevel = null;
        GameTools.Paused = false;
        LoadingScript.LevelName = "Garage";
        // Every private static of UserData is reset: int fields to 1, the rest to SteerControl.
        foreach (var field in typeof(UserData).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            field.SetValue(null, field.FieldType == typeof(int) ? 1 : ControlType.SteerControl);
        _shell = new Shell(Output);
    }

    public Play Do(params string[] lines)
    {
        foreach (var line in lines) _shell.Run(line);
        return this;
    }

    public string Log(Action act)
    {
        // Output only grows, so its length before act marks where the new text starts.
        var mark = Output.ToString().Length;
        act();
        return Output.ToString().Substring(mark);
    }

    public string Screen() => Log(() => Do("show"));

    public static T Get<T>(string name) => Shell.Find(name).GetComponent<T>();

    public Play Menu() => Do("wait 3.1");
    public Play Garage(int level = 1) => Menu().Do("click Menu LevelButtonsClick " + level);

    public Play Race(int level = 1)
    {
        Garage(level).Do("click Menu MenuButtonsClicks Start", "wait 5.5");
        // If a tutorial is shown, a touch dismisses it before the 3.1 s countdown wait.
        if (GameplayUI.Instance.TouchTutorial.activeSelf || GameplayUI.Instance.TiltTutorial.activeSelf) Do("touch 640 360");
        return Do("wait 3.1");
    }

    /// <summary>
    /// Waypoint i pairs with heading i, which faces the next point: from (0, 0, -40), heading 90
    /// faces +x toward (60, 0, -40).
    /// </summary>
    public static readonly string[] Waypoints = { "0 0 -40", "60 0 -40", "60 0 0", "60 0 40", "0 0 40", "-60 0 40", "-60 0 0", "-60 0 -40" };
    static readonly int[] Headings = { 90, 0, 0, 270, 270, 180, 180, 90 };

    public Play Pass(string car, params int[] points)
    {
        foreach (var i in points) Do("move " + car + " " + Waypoints[i] + " " + Headings[i], "wait 0.1");
        return this;
    }

    /// <summary>
    /// One lap is all eight points in order.
    /// </summary>
    public Play Lap(string car) => Pass(car, Enumerable.Range(0, Waypoints.Length).ToArray());

    public static string Ai => RaceManager.Instance._cars.OfType<AICar>().First().name;
}
