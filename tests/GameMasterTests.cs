using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-11: GameMaster's flow on the scene example/ builds.</summary>
public class GameMasterTests : GameTest
{
    [Fact]
    public void Start_ShowsLogoThenMainMenuWithMusicAndBanner()
    {
        // With Start(0.1f) the logo shows first; 1.5 s later the main menu has replaced it, with
        // music, the camera on the start position and the banner running.
        Start(0.1f);
        Assert.True(gm.panelLogo.activeSelf);
        Assert.False(gm.panelMainMenu.activeSelf);
        Scene.Run(1.5f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(gm.panelMainMenu.activeSelf);
        Assert.False(gm.panelLogo.activeSelf);
        Assert.True(gm.audioMusic.isPlaying);
        Assert.Same(gm.startPos, gm.mainCamera.GetComponent<Camera2D>().target);
        Assert.True(AdMobUnityPlugin.isStarted && AdMobUnityPlugin.isShown);
    }

    [Fact]
    public void Start_ReadsSavedAccessAndAdsFree()
    {
        // Saved values are written before Start reads them; with adsFree the ad plug-in is never
        // started.
        Save(() => { PlayerData.levelAccess = 4; PlayerData.adsFree = true; });
        Start();
        Assert.Equal(4, gm.levelAccess);
        Assert.False(gm.isAdsUsing);
        Assert.False(AdMobUnityPlugin.isStarted || AdMobUnityPlugin.isShown);
    }

    [Theory]
    [InlineData(0, -1, 1, 24, true)]        // First start.
    [InlineData(1, 30, 1, 30, false)]       // Same window.
    [InlineData(1, 50, 2, 50, true)]        // Next window.
    [InlineData(1, 10, 0, 0, false)]        // Otherwise: stage 0 from now.
    public void DailyReward_SavesStageAndShowsPanel(int stage, double hoursAgo, int stageSaved, double hoursAgoSaved, bool isPanel)
    {
        // hoursAgo -1 marks a first start: nothing is saved before Start.
        if (hoursAgo >= 0)
            Save(() => { PlayerData.dailyRewardStage = stage; PlayerData.lastDailyReward = DateTime.UtcNow.AddHours(-hoursAgo); });
        Start();
        Assert.Equal(isPanel, gm.panelDailyRewards.activeSelf);
        Assert.Equal(! isPanel, gm.panelMainMenu.activeSelf);
        // The saved values are read back after a reset, so the checks cover what Start wrote, not
        // what is held in memory.
        Engine.Reset();
        PlayerData.Read();
        Assert.Equal(stageSaved, PlayerData.dailyRewardStage);
        Assert.InRange((DateTime.UtcNow - PlayerData.lastDailyReward).TotalHours, hoursAgoSaved - 0.01, hoursAgoSaved + 0.01);
    }

    [Fact]
    public void StartGame_PlacesSelectedKnightAndMovesDestruction()
    {
        Start();
        Click("Agnarr");
        gm.StartGame(2);
        // Half a second in there is still no character; after 1.5 s Level2 is loaded with two
        // lives and the chosen knight on the start position.
        Scene.Run(0.5f);
        Assert.Null(gm.character);
        Scene.Run(1);
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.True(gm.panelGameControl.activeSelf && gm.panelGameControlMobile.activeSelf);
        Assert.Equal(2, gm.cntLife);
        Assert.Equal("CharacterAgnarr", gm.character.name);
        Assert.Equal(GameObject.Find("_StartPosition").transform.position, gm.character.position);
        Assert.Same(gm.pseudoCamera, gm.character.GetComponent<InputController>().pseudoCamera);
        Assert.Same(gm.character, gm.mainCamera.GetComponent<Camera2D>().target);
        // Over one second the destruction advances by destructionSpeed, checked to one decimal
        // place.
        float distance = gm.destructionDistance;
        Scene.Run(1);
        Assert.Equal(distance + gm.destructionSpeed, gm.destructionDistance, 1);
    }

    [Fact]
    public void StartGame_KeepsCharacterOfSameKnightAndReplacesAnother()
    {
        Start();
        Play("Pikelot", 1);
        Transform first = gm.character;
        gm.ShowMainMenu();
        Scene.Run(2);
        Play("Pikelot", 1);
        // Playing the same knight again keeps the very same Transform.
        Assert.Same(first, gm.character);
        gm.ShowMainMenu();
        Scene.Run(2);
        Play("Lars", 1);
        // Another knight destroys the first character, which then compares equal to null.
        Assert.True(first == null);
        Assert.Equal("CharacterLars", gm.character.name);
    }

    [Fact]
    public void StartGame0_ShowsIntro()
    {
        Start();
        gm.StartGame(0);
        Scene.Run(0.1f);
        Assert.Equal("Intro", Application.loadedLevelName);
        Assert.True(gm.panelIntro.activeSelf);
        Assert.False(gm.audioMusic.isPlaying);
    }

    [Fact]
    public void NextLevel_AdvancesReplaysWithALifeAndEndsInVictory()
    {
        Start();
        Play("Pikelot", 5);
        gm.NextLevel(1);
        Scene.Run(2);
        Assert.Equal("Level6", Application.loadedLevelName);
        // With lives at -1, NextLevel(0) replays level 6 and sets lives to 1; NextLevel(1) from
        // level 6 leads to GameVictory.
        gm.cntLife = -1;
        gm.NextLevel(0);
        Scene.Run(2);
        Assert.Equal(6, gm.levelCurrent);
        Assert.Equal(1, gm.cntLife);
        gm.NextLevel(1);
        Scene.Run(1);
        Assert.Equal("GameVictory", Application.loadedLevelName);
        Assert.True(gm.panelGameVictory.activeSelf);
    }

    [Fact]
    public void Finish_ScoresMedalsOnceAndUnlocksFromHighestLevel()
    {
        Start();
        Play("Pikelot", 1);
        gm.cntDaisy = 3;
        // Level 1 finished with 3 daisies and a gap of 5: medal 0, level score 1500, medals 153,
        // best 1530 replacing 1000, access 2.
        PlayerData.scores = 1000;           // A lower best is replaced, not added to.
        gm.DestructionStop();
        gm.destructionDistance = 15;        // A gap of 5: neither Lucky nor Champion.
        gm.Finish(true);
        Assert.True(gm.panelGameMedal.GetComponent<UIGameMedal>().medals[0]);
        Assert.Equal(1500, UIGameResult.scoresLevel);
        Assert.Equal(153, PlayerData.medals);
        Assert.Equal(1530, PlayerData.scores);
        Assert.Equal(2, PlayerData.levelAccess);
        Assert.True(gm.panelGameMedal.activeSelf);

        gm.panelGameMedal.SetActive(false);
        // The same level again: level score 500, medals rise by 50 to 203, the best stays 1530,
        // and only the result panel shows, as no new medal is won.
        gm.NextLevel(0);
        Scene.Run(2);
        gm.DestructionStop();
        gm.destructionDistance = 15;
        gm.Finish(true);
        Assert.Equal(500, UIGameResult.scoresLevel);
        Assert.Equal(203, PlayerData.medals);
        Assert.Equal(1530, PlayerData.scores);
        Assert.Equal(2, PlayerData.levelAccess);
        Assert.True(gm.panelGameResult.activeSelf);
        Assert.False(gm.panelGameMedal.activeSelf);
    }

    [Theory]
    [InlineData(3, 5, 1, 2000)]     // Cave.
    [InlineData(5, 5, 2, 3000)]     // Forest.
    [InlineData(6, 5, 5, 5000)]     // Knight: levelMax.
    [InlineData(2, 1, 3, 1500)]     // Lucky: a gap of 1.
    [InlineData(2, 10, 4, 1500)]    // Champion: a gap of half the way.
    public void Finish_WinsMedalOfLevelOrGap(int level, float gap, int medal, int scores)
    {
        Start();
        Play("Pikelot", level);
        gm.DestructionStop();
        gm.destructionDistance = gm.character.position.z - gap;
        gm.Finish(true);
        // Collects the indices of all won medals and expects just the row's one.
        Assert.Equal(new[] { medal }, Array.FindAll(new[] { 0, 1, 2, 3, 4, 5 }, i => gm.panelGameMedal.GetComponent<UIGameMedal>().medals[i]));
        Assert.Equal(500 + scores, UIGameResult.scoresLevel);
    }

    [Fact]
    public void Finish_FailedRunShowsResultAfterHalfTheInterstitialDelay()
    {
        Start();
        Play("Pikelot", 1);
        // A failed run asks for one interstitial; the result panel appears between 0.4 and 0.6 s,
        // unfinished, with access still 1.
        gm.Finish(false);
        Assert.Equal(1, AdMobUnityPlugin.cntInterstitial);
        Scene.Run(0.4f);
        Assert.False(gm.panelGameResult.activeSelf);
        Scene.Run(0.2f);
        Assert.True(gm.panelGameResult.activeSelf);
        Assert.False(UIGameResult.isFinished);
        Assert.Equal(1, PlayerData.levelAccess);
    }

    [Fact]
    public void CheckGameOver_ReplaysTwiceThenFinishesUnfinished()
    {
        Start();
        Play("Pikelot", 1);
        // Runs twice, with i at 1 then 0: each fall at z 50 replays Level1 with one life fewer and
        // the character back at z 20.
        for (int i = 1; i >= 0; i--)
        {
            gm.character.position = new Vector3(0, 0, 50);
            gm.CheckGameOver();
            Scene.Run(2);
            Assert.Equal(i, gm.cntLife);
            Assert.Equal("Level1", Application.loadedLevelName);
            Assert.Equal(20, gm.character.position.z);
        }
        // With no lives left the run ends unfinished on the result panel, with the mobile controls
        // hidden.
        gm.CheckGameOver();
        Scene.Run(1);
        Assert.True(gm.panelGameResult.activeSelf);
        Assert.False(gm.panelGameControlMobile.activeSelf);
        Assert.False(UIGameResult.isFinished);
    }

    [Fact]
    public void ShowGameOver_LoadsSceneWithPanelAndBanner()
    {
        Start();
        Play("Pikelot", 1);
        // The banner is hidden during play and shown again on the game over scene.
        Assert.False(AdMobUnityPlugin.isShown);
        gm.ShowGameOver();
        Scene.Run(1);
        Assert.Equal("GameOver", Application.loadedLevelName);
        Assert.True(gm.panelGameOver.activeSelf);
        Assert.False(gm.panelGameControl.activeSelf);
        Assert.True(AdMobUnityPlugin.isShown);
    }

    [Fact]
    public void ShowMessage_ShowsTextHidesAfter5sAndReturns()
    {
        Start();
        // The key resolves through localization to "Lars"; the message hides itself after 5 s.
        gm.ShowMessage("KnightName_Lars", gm.panelMainMenuPopup);
        Assert.True(gm.panelMessageOK.activeSelf);
        Assert.Equal("Lars", gm.panelMessageOK.transform.Find("LabelMessage").GetComponent<UILabel>().text);
        Scene.Run(5.1f);
        Assert.False(gm.panelMessageOK.activeSelf);

        gm.ShowMessage("KnightName_Lars", gm.panelMainMenuPopup);
        // ButtonOK closes the message and shows the panel passed with it.
        Click("ButtonOK");
        Assert.False(gm.panelMessageOK.activeSelf);
        Assert.True(gm.panelMainMenuPopup.activeSelf);
    }

    [Fact]
    public void Ads_ShowOnlyWithoutAdsFree()
    {
        Start();
        // Without adsFree the interstitial returns its delay and the banner follows AdsHide,
        // AdsShow and AdsStop.
        Assert.Equal(gm.delay_AdUnitID_Interstitial, gm.AdsShowInterstitial());
        gm.AdsHide();
        Assert.False(AdMobUnityPlugin.isShown);
        gm.AdsShow();
        Assert.True(AdMobUnityPlugin.isShown);
        gm.AdsStop();
        Assert.False(AdMobUnityPlugin.isStarted);

        // With adsFree the banner stays hidden and the interstitial returns 0 without a new
        // request: the count stays at 1.
        PlayerData.adsFree = true;
        gm.AdsShow();
        Assert.False(AdMobUnityPlugin.isShown);
        Assert.Equal(0f, gm.AdsShowInterstitial());
        Assert.Equal(1, AdMobUnityPlugin.cntInterstitial);
    }

    [Theory]
    [InlineData("1", false)]
    [InlineData("0", true)]
    public void SendMailPurchase_PostsFieldsAndWarnsOnOtherReply(string reply, bool isWarning)
    {
        Start();
        // Binds port 0 to get a free port from the system, then frees it for the HTTP listener.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Serves one request: reads the form body and answers with the row's reply.
        Task<string> received = Task.Run(() =>
        {
            HttpListenerContext context = listener.GetContext();
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
            context.Response.Close();
            return body;
        });
        gm.urlPurchaseReg = "http://127.0.0.1:" + port + "/purchasereg.php";
        PurchaseInfo purchase = new PurchaseInfo { orderId = "order1", productId = "medals_5000", purchasePayload = "load", purchaseState = "0", purchaseTime = 42 };
        gm.SendMailPurchase(purchase, "hello", false);
        // Waits up to 300 × 20 ms, 6 s, for the request to arrive.
        for (int i = 0; i < 300 && ! received.IsCompleted; i++)
            Thread.Sleep(20);
        // Twenty frames, 20 ms apart, give the game's frame loop time to handle the reply.
        for (int i = 0; i < 20; i++)
        {
            Thread.Sleep(20);
            Engine.Frame(Scene.frameTime);
        }
        listener.Stop();
        // The fields are form-encoded: spaces become "+" and "!" becomes %21.
        Assert.Equal("key=PURCHASE_REG_KEY&gameId=Knight+Adventure&orderId=order1&productId=medals_5000&purchasePayload=load"
            + "&purchaseState=0&purchaseTime=42&message=hello&title=New+purchase%21", received.Result);
        // Only a reply other than "1" logs the warning.
        Assert.Equal(isWarning, log.ToString().Contains("Email didn`t send (" + reply + ")"));
    }
}
