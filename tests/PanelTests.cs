/*
 * Drives the game through its menu panels with simulated clicks, key presses and timed frame runs,
 * then checks which panels show, the time scale, the audio and the saved data. Each test first
 * calls Start from GameTest, because Click looks objects up by name in the built scene. The shared
 * GameMaster gm exposes the panels, and the static PlayerData fields hold progress that the last
 * test writes and then reads back after a second build.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 21-24: the panels by clicks, and saved progress across a restart.</summary>
public class PanelTests : GameTest
{
    /// <summary>
    /// Sets the paused state by hand: time stopped, both control panels hidden, both audio sources
    /// stopped, and the pause menu shown. The resume checks that follow expect each of these to be
    /// undone.
    /// </summary>
    void Pause()
    {
        Time.timeScale = 0;
        gm.isGamePaused = true;
        gm.panelGameControl.SetActive(false);
        gm.panelGameControlMobile.SetActive(false);
        gm.audioMusic.Stop();
        GameObject.Find("_DestructionLine").audio.Stop();
        gm.goActivator.SetActivation(gm.panelPauseMenu, 0f);
    }

    [Fact]
    public void PauseMenu_ResumesByKeyAndButtonAndEndsGame()
    {
        Start();
        Play("Pikelot", 1);
        Pause();
        // The label must hold the localized text and not the bare key, which shows that the lookup
        // found an entry.
        Assert.Equal(Localization.instance.Get("PauseMenu_Control_Android"), GameObject.Find("Label").GetComponent<UILabel>().text);
        Assert.NotEqual("PauseMenu_Control_Android", GameObject.Find("Label").GetComponent<UILabel>().text);
        // The press is only seen once a frame has run.
        Engine.Press(KeyCode.P);
        Engine.Frame(Scene.frameTime);
        Assert.Equal(1, Time.timeScale);
        Assert.False(gm.isGamePaused || gm.panelPauseMenu.activeSelf);
        Assert.True(gm.panelGameControl.activeSelf && gm.panelGameControlMobile.activeSelf);
        Assert.True(gm.audioMusic.isPlaying && GameObject.Find("_DestructionLine").audio.isPlaying);

        Pause();
        Click("ButtonResume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(gm.panelPauseMenu.activeSelf);

        Pause();
        Click("ButtonEndGame");
        // The main menu is checked only after a second of running, once the level has switched.
        Scene.Run(1);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(gm.panelMainMenu.activeSelf);
    }

    [Fact]
    public void Purchases_AreRefusedUnpaidAndReturn()
    {
        Start();
        Click("Agnarr");
        Click("ButtonMedals");
        Scene.Run(0.3f);
        Assert.True(gm.panelPurchases.activeSelf);
        // Billing output reaches this log because the GameTest constructor redirects Console
        // output to it.
        Assert.Contains("Billing stand-in: started", log.ToString());
        // Each purchase button closes the panel without charging anything. The loop reopens the
        // panel through ButtonMedals after each attempt, so the next button can be found by name.
        foreach (string button in new[] { "Button_5000", "Button_FullAccess" })
        {
            Click(button);
            Assert.False(gm.panelPurchases.activeSelf);
            Scene.Run(0.3f);
            Assert.True(gm.panelSelectKnight.activeSelf);
            Click("ButtonMedals");
            Scene.Run(0.3f);
        }
        Assert.Equal(0, PlayerData.medals);
        Assert.False(PlayerData.adsFree);
        Assert.True(gm.isAdsUsing);

        Click("ButtonReturn");
        Scene.Run(0.3f);
        Assert.True(gm.panelSelectKnight.activeSelf);

        // With panelReturn cleared and the panel shown directly, Escape leads to the main menu
        // rather than to the knight panel.
        UIPurchases.panelReturn = null;
        gm.goActivator.SetActivation(gm.panelPurchases, 0f);
        Engine.Press(KeyCode.Escape);
        Engine.Frame(Scene.frameTime);
        Scene.Run(1);
        Assert.False(gm.panelPurchases.activeSelf);
        Assert.True(gm.panelMainMenu.activeSelf);
    }

    /// <summary>
    /// Searches only under the knight panel's transform, so a child with the same name elsewhere in
    /// the scene can't match.
    /// </summary>
    GameObject Child(string name)
    {
        return gm.panelSelectKnight.transform.Find(name).gameObject;
    }

    [Fact]
    public void SelectKnight_ShowsPriceBuysWithMedalsAndPlays()
    {
        Start();
        Click("Agnarr");
        Assert.Equal("x 1000", Child("LabelPrice").GetComponent<UILabel>().text);
        Assert.Equal("Agnarr", Child("LabelNameKnight").GetComponent<UILabel>().text);
        Assert.True(Child("PanelBuy").activeSelf);
        Assert.False(Child("ButtonPlay").activeSelf);

        Click("ButtonBuy");
        Assert.False(gm.panelSelectKnight.activeSelf);
        Assert.Equal(Localization.instance.Get("SelectKnight_NotEnoughtMedals"), gm.panelMessage.transform.Find("LabelMessage").GetComponent<UILabel>().text);
        Click("ButtonOK");
        Assert.False(gm.panelMessage.activeSelf);
        Assert.True(gm.panelSelectKnight.activeSelf);

        // Agnarr costs 1000 medals, so buying with 1200 leaves 200.
        PlayerData.medals = 1200;
        Click("ButtonBuy");
        Assert.Equal(200, PlayerData.medals);
        Assert.True(PlayerData.GetAccessKnight("Agnarr"));
        Assert.True(Child("ButtonPlay").activeSelf);
        Assert.False(Child("PanelBuy").activeSelf);

        Click("ButtonPlay");
        Assert.False(gm.panelSelectKnight.activeSelf || gm.panelMainMenu.activeSelf);
        Scene.Run(0.4f);
        Assert.True(gm.panelMap.activeSelf);
    }

    [Fact]
    public void SelectKnight_ReturnsByButtonAndEscape()
    {
        Start();
        Click("Lars");
        Click("ButtonReturn");
        Assert.False(gm.panelSelectKnight.activeSelf);
        Scene.Run(1);
        Assert.True(gm.panelMainMenu.activeSelf);

        Click("Lars");
        Engine.Press(KeyCode.Escape);
        Engine.Frame(Scene.frameTime);
        Assert.False(gm.panelSelectKnight.activeSelf);
    }

    [Fact]
    public void SavedProgress_IsReadAfterRestart()
    {
        Start();
        PlayerData.medals = 2500;
        Click("Lars");
        Click("ButtonBuy");
        Play("Lars", 1);
        PlayerData.volumeMusic = 0.3f;
        PlayerData.language = "English";
        // Destruction is stopped and its distance set before Finish(true), so the level ends as a
        // finished run and grants access to level 2.
        gm.DestructionStop();
        gm.destructionDistance = 19;
        gm.Finish(true);
        // Takes a snapshot of every public static PlayerData field by reflection, to compare
        // against the values read back after the rebuild.
        object[] saved = System.Array.ConvertAll(typeof(PlayerData).GetFields(), f => f.GetValue(null));

        // Only the engine is reset here, not PlayerPrefs.path, so the new build reads the same
        // saved file.
        Engine.Reset();
        Start();
        Assert.Equal(saved, System.Array.ConvertAll(typeof(PlayerData).GetFields(), f => f.GetValue(null)));
        Assert.Equal(2, gm.levelAccess);
        Assert.True(PlayerData.achivmentVillage && PlayerData.achivmentLucky);
        Assert.True(PlayerData.GetAccessKnight("Lars"));
        Assert.False(PlayerData.GetAccessKnight("Agnarr"));
    }
}
