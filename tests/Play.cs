// Each test plays the game as a user would: the scenes of example/, the user's lines through the
// example's own Act, and a new web service stand-in on a free port of this machine, begun from
// data.json with a state file of its own.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Ralvirel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected Service service;
    readonly int port;
    readonly string stateFile;

    protected Play()
    {
        port = FreePort();
        stateFile = Path.Combine(Path.GetTempPath(), "service-" + port + ".json");
        File.Delete(stateFile);
        service = new Service(port, stateFile);
        Game.url = service.url;
        Host.prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + port + ".json");
        File.Delete(Host.prefsFile);
        Host.Reset();
        Scenes.Register();
        Camera.main.aspect = 9f / 16f;
        AndroidNativeUtility.installedPackages.Clear();
    }

    protected static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // No script may end in an exception, whatever the test looked at.
    public void Dispose()
    {
        service.Dispose();
        File.Delete(Host.prefsFile);
        File.Delete(stateFile);
        Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
    }

    // As the next run of example/run: a new service on the state file the last one kept.
    protected void RestartService()
    {
        service.Dispose();
        service = new Service(port, stateFile);
    }

    protected JsonObject First => (JsonObject)service.members[0];
    protected static AvatarCurrentModel Avatar => AvatarCurrentModel.Instance;
    protected static string Scene => Application.loadedLevelName;

    protected static void Start()
    {
        Host.LoadNow(0);
        Host.Run();
        Manager.Instance.CheckForSavedSession();
        Host.Run();
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Act(line);
            Host.Run();
        }
    }

    protected static GameObject Find(string path) => Program.Find(path) ?? throw new ArgumentException(path);
    protected static bool Shown(string path) => Find(path).activeInHierarchy;
    protected static string Text(string path) => Find(path).GetComponent<Text>().text;
    protected static T Get<T>(string path) => Find(path).GetComponent<T>();
    protected static int Count(string path) => Find(path).transform.childCount;

    protected static void LogIn(string password = "first")
    {
        Start();
        TypeAndLogIn(password);
    }

    protected static void TypeAndLogIn(string password = "first") =>
        Do("LoginPage/username text first@example.com", "LoginPage/password text " + password, "LoginPage OnLogin");

    protected static void OpenModel(string gender)
    {
        LogIn();
        Do("AvatarCreator SelectGender " + gender, "AvatarCreator SetSelectedModel");
    }
}
