using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the host as a player does: a fresh data folder, the network-time stand-in on a
/// free port, scene Loading, then clicks, typing and waiting.
/// </summary>
public static class Play
{
    /// <summary>
    /// Started once, when the class is first used, before any test loads a scene.
    /// </summary>
    private static readonly HttpListener time = StartTime();

    private static HttpListener StartTime()
    {
        // Port 0 lets the OS pick a free port. The listener is stopped so TimeServer can bind that
        // same port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        // GAME_TIME_URL names the port TimeServer listens on, and it is set before Scenes.Register
        // and any scene load.
        Environment.SetEnvironmentVariable("GAME_TIME_URL", "http://127.0.0.1:" + port + "/");
        Scenes.Register();
        return TimeServer.Start(port);
    }

    public static Player Player => StartBattle.player;

    /// <summary>From scene Loading in a new data folder (or the given one) until Start 2 has started.</summary>
    public static void Start(string folder = null)
    {
        Assert.True(time.IsListening);
        // A fresh folder is used per start unless one is given, as when reloading a save.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder ?? NewFolder());
        Host.Load("Loading");
        // Three seconds let Loading hand over to Start 2 before the checks.
        Wait(3);
        Assert.NotNull(UIManager.manager);
        Assert.Same(Host.Root, UIManager.manager.transform);
    }

    /// <summary>
    /// A new GUID folder on each call means no two starts share data.
    /// </summary>
    public static string NewFolder() => Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    /// <summary>A new character made on the start screen, in scene Start 2 (in a new data folder or the given one).</summary>
    public static void NewCharacter(string name = "小明", bool boy = true, string folder = null)
    {
        Start(folder);
        Toggle("StartGame/Enter/SEX", boy);
        Type("StartGame/SureNickname/InputFieldName", name);
        Click("StartGame/Enter");
        Wait(0.5f);
    }

    public static void Wait(float seconds) => Host.Wait(seconds);

    /// <summary>
    /// Host.Click returns null on success, or a message such as "refused: … is not interactable",
    /// which fails the assert.
    /// </summary>
    public static void Click(string path) => Assert.Null(Host.Click(path));

    public static void Type(string path, string text) => Assert.Null(Host.Type(path, text));

    public static void Toggle(string path, bool on) => Assert.Null(Host.Toggle(path, on));

    public static void Choose(string path, int index) => Assert.Null(Host.Choose(path, index));

    /// <summary>The shown text at the path, or null when it is not shown.</summary>
    public static string Text(string path) => Host.Texts(path).Where(t => t.path == path).Select(t => t.text).FirstOrDefault();

    /// <summary>The tip window's text, or null when it is closed.</summary>
    public static string Tip => Text("Tip/Text");

    /// <summary>
    /// Empty rather than null, so Contains and EndsWith still work when no roll tip is shown.
    /// </summary>
    public static string RollTips => Text("RollTip") ?? string.Empty;

    /// <summary>
    /// False when the path does not exist as well as when it is inactive.
    /// </summary>
    public static bool Shown(string path) => Host.Root.Existing(path)?.gameObject.activeInHierarchy == true;

    /// <summary>Gives the player items from the library, as a drop would.</summary>
    public static void Give(string name, int count) => UIManager.manager.knapsack.AddItem(UIManager.manager.GetItem(name), true, count, 0);

    /// <summary>Writes an operator's or another player's row into the cloud stand-in (default: the current data folder).</summary>
    public static void CloudRow(string table, string id, string json, string folder = null)
    {
        // One JSON file per row id, under cloud/<table> in the data folder.
        string rows = Path.Combine(folder ?? Host.DataFolder, "cloud", table);
        Directory.CreateDirectory(rows);
        File.WriteAllText(Path.Combine(rows, id + ".json"), json);
    }

    /// <summary>The character as saved in PlayerPrefs.</summary>
    public static Player Saved() => JsonUtility.FromJson<Player>(EncryptionCode.Decrypt(PlayerPrefs.GetString("PlayerInformation")));

    /// <summary>
    /// Zero when the bag has no such item.
    /// </summary>
    public static float Count(string name) => UIManager.manager.GetBagItem(name)?.count ?? 0;
}
