using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, on new saved data, with the scene example/ builds.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected StringWriter log = new StringWriter();
    protected GameMaster gm;

    protected GameTest()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "PlayerPrefs-" + Guid.NewGuid() + ".txt");
        Engine.Reset();
        AdMobUnityPlugin.isStarted = AdMobUnityPlugin.isShown = false;
        AdMobUnityPlugin.cntInterstitial = 0;
        Console.SetOut(log);
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.path);
    }

    /// <summary>Starts the game and runs it past the logo.</summary>
    protected void Start(float seconds = 3)
    {
        gm = Scene.Build();
        Scene.Run(seconds);
    }

    protected void Click(string name)
    {
        GameObject.Find(name).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Engine.Frame(Scene.frameTime);
    }

    /// <summary>Selects the knight in the main menu and starts the level; the character stands.</summary>
    protected void Play(string knight, int level)
    {
        Click(knight);
        gm.StartGame(level);
        Scene.Run(2);
    }

    /// <summary>Saved data as if written by an earlier run.</summary>
    protected static void Save(Action change)
    {
        PlayerData.Read();
        change();
        PlayerData.Write();
    }
}
