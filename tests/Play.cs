// Each test plays the game as a user would: the scenes of example/, the user's lines through the
// example's own Act, and a new web service stand-in on a free port of this machine.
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
    protected readonly Service service;

    protected Play()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        service = new Service(port);
        Game.url = service.url;
        Host.prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + port + ".json");
        File.Delete(Host.prefsFile);
        Host.Reset();
        Scenes.Register();
        Camera.main.aspect = 9f / 16f;
        AndroidNativeUtility.installedPackages.Clear();
    }

    // No script may end in an exception, whatever the test looked at.
    public void Dispose()
    {
        service.Dispose();
        File.Delete(Host.prefsFile);
        Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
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
