// Shared start for every test: a fresh data folder, the server stand-in on a free port, the static
// game state as it was before any test, and the scene the host builds, settled.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static readonly (FieldInfo f, object v)[] Statics = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();
    // Menu<T>.Instance of every menu: an object destroyed before it woke never clears its own.
    static readonly PropertyInfo[] Instances = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.IsAbstract && typeof(Menu).IsAssignableFrom(t))
        .Select(t => typeof(Menu<>).MakeGenericType(t).GetProperty("Instance")).ToArray();
    protected GameServerApp Server;
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "gt" + Guid.NewGuid().ToString("N"));

    /// <summary>Starts the game; before() runs on the fresh data folder, before the scene wakes.</summary>
    protected void Start(Action before = null, bool server = true, params string[] settings)
    {
        Environment.SetEnvironmentVariable("GAME_DATA", Data);
        if (server)
            Server = Server ?? GameServerApp.Start("http://127.0.0.1:0", settings);
        Environment.SetEnvironmentVariable("GAME_SERVER", server ? Server.Url : null);
        PlayerLoop.Reset();
        foreach (var (f, v) in Statics)
            f.SetValue(null, v);
        foreach (var p in Instances)
            p.SetValue(null, null);
        before?.Invoke();
        SceneBuilder.Build();
        SceneBuilder.Settle();
    }

    /// <summary>A first start finished without an invitation code: the main menu.</summary>
    protected void StartNew(params string[] settings)
    {
        Start(null, true, settings);
        Run("click Onboarding.OnSkipClick");
        Run("click EnteranceAccountCheckMenu.OnNewPlayerClick");
        Run("click InvitionMenu.OnRejectClick");
    }

    /// <summary>A new player registered with the server (through the profile menu).</summary>
    protected void StartRegistered(params string[] settings)
    {
        StartNew(settings);
        ProfileAPI.PreRegisterRequest("test");
        SceneBuilder.Settle();
    }

    /// <summary>Starts again on the same data folder and server (a later start).</summary>
    protected void Restart(params string[] settings) { Start(null, true, settings); }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Server?.Dispose();
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }

    /// <summary>A typed command; the game's own exceptions fail the test.</summary>
    protected static string Run(string line)
    {
        string screen = Commands.Run(line);
        Assert.False(screen.StartsWith("error:"), line + ": " + screen);
        return screen;
    }
    protected static T Get<T>() where T : Component { return (T)Commands.FindComponent(typeof(T)); }
    protected static int Coins { get { return GameManager.Profile.Wallet.Coin; } }
    protected static string Fa(string s) { return s.faConvert(); }
    protected static Menu Top { get { return MenuManager.Instance.GetActiveMenu(); } }
    /// <summary>The open dialog's message, or null.</summary>
    protected static string Dialog
    {
        get { var d = UnityEngine.Object.FindObjectOfType<MessageMenu>(); return d == null ? null : d.Message; }
    }
    protected int Hits(string path) { return Server.Requests.Count(r => r.EndsWith(path)); }
    protected static bool Logged(string text) { return OutsideEffects.Log.Any(e => e.Contains(text)); }
}
