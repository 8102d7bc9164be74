using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The survey service stand-in on a free loopback port, shared by all tests; the game is pointed at
/// it and saves into one folder beside the tests.
/// </summary>
public sealed class SurveyService : IDisposable
{
    private readonly Process process;
    private readonly List<string> lines = new List<string>();

    public SurveyService()
    {
        string saves = Path.Combine(AppContext.BaseDirectory, "SaveData");
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saves);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        process = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "SurveyService.dll") + "\" " + port)
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        });
        process.OutputDataReceived += (sender, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
        process.BeginOutputReadLine();
        for (int i = 0; i < 200 && !Lines.Any(l => l.StartsWith("listening")); i++) System.Threading.Thread.Sleep(50);
        Environment.SetEnvironmentVariable("UNITY_WEB_HOST", "http://127.0.0.1:" + port);
    }

    public string[] Lines
    {
        get { lock (lines) return lines.ToArray(); }
    }

    public void Dispose()
    {
        process.Kill();
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<SurveyService>
{
}

/// <summary>
/// Each test starts from an empty save folder and plays the example's scene through the player
/// loop with the typed commands a user gives.
/// </summary>
[Collection("Game")]
public abstract class GameTest : IDisposable
{
    protected readonly SurveyService Service;
    protected readonly List<string> Log = new List<string>();

    protected GameTest(SurveyService service)
    {
        Service = service;
        PlayerLoop.Quit();
        // The device token and the survey's place are read once a run, so their files stay.
        foreach (var file in Directory.GetFiles(Application.persistentDataPath).Where(f => !f.EndsWith("api.txt") && !f.EndsWith("survey.txt"))) File.Delete(file);
        PlayerPrefs.DeleteAll();
        EventTracker.IsShowingAds = false;
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        PlayerLoop.Quit();
        Application.logMessageReceived -= OnLog;
    }

    private void OnLog(string message, string stackTrace, LogType type)
    {
        Log.Add(message);
    }

    protected static GameState State
    {
        get { return MainLoop.Instance.State; }
    }

    protected static IncomeEngine Engine
    {
        get { return State.IncomeEngine; }
    }

    protected static void Start()
    {
        PlayerLoop.Load(Scene.Build());
    }

    protected static void Restart()
    {
        PlayerLoop.Quit();
        Start();
    }

    protected static void Play(params string[] commands)
    {
        foreach (var command in commands) Assert.True(PlayerLoop.Execute(command));
    }

    protected static GameObject Find(string path)
    {
        return GameObject.Find(path);
    }

    protected static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    protected static bool Interactable(string path)
    {
        return Find(path).GetComponent<Button>().interactable;
    }

    // A speaker of the pool plays this clip now.
    protected static bool Playing(string clip)
    {
        return AudioManager.Instance.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
    }

    protected static float Followers
    {
        get { return Engine.Income.GetSmallNumber(); }
    }

    /// <summary>
    /// Saves a game with this many followers, of all those earned, as a returning player has; edit
    /// changes it first.
    /// A player with followers has the tutorials turned off at start.
    /// </summary>
    protected static void Seed(float followers, float earned = 0, Action<GameState> edit = null)
    {
        PlayerPrefs.SetString("first_app_start", DateTime.Now.ToString());
        var fresh = new GameState();
        var engine = new IncomeEngine(new BigNum(followers), new BigNum(Math.Max(followers, earned)), new BigNum(1), new BigNum(1), Constants.SuperFollowerBonus, new List<int>(), new List<Booster>());
        var state = new GameState(DateTime.Now, fresh.Resources, engine, new BigNum(0), new BigNum(0));
        edit?.Invoke(state);
        GameState.Save(state);
    }
}
