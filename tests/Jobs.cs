using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game played through the start's scenes and frames, each test on a saved progress of its own.
public class Jobs : IDisposable
{
    readonly StringWriter log = new StringWriter();

    public Jobs()
    {
        // A new file name makes PlayerPrefs drop its cached values and read this empty file, so
        // credit, locks and settings start blank; it must come before Program.Start, whose scene
        // reads them.
        PlayerPrefs.file = Path.GetTempFileName();
        Console.SetOut(log);
        Program.Start();
    }

    public void Dispose() => File.Delete(PlayerPrefs.file);

    /// <summary>
    /// Program.Type catches errors and only prints them, so a refused click never fails the test
    /// here; only the later asserts notice it.
    /// </summary>
    static void Type(params string[] lines) => Array.ForEach(lines, line => Program.Type(line));
    static MainMenuScript Menu => Object.FindObjectOfType<MainMenuScript>();
    static Gamemanager Level => Object.FindObjectOfType<Gamemanager>();
    static bool[] Shown(params GameObject[] all) => all.Select(g => g.activeSelf).ToArray();
    static bool[] Panels(MainMenuScript m) => Shown(m.MainMenuPanel, m.LevelsPanel, m.GaragePanel, m.SettingPanel);
    static bool Interactable(GameObject button) => button.GetComponent<Button>().interactable;
    /// <summary>
    /// Trim also strips a carriage return, so each ad line matches exactly.
    /// </summary>
    int Ads(string kind) => log.ToString().Split('\n').Count(l => l.Trim() == "ad: " + kind);

    /// <summary>
    /// "wait 1" runs (int)(1 / (1/32)) - 1 = 31 frames plus the one Type adds: 32 frames, one
    /// scaled second, enough for the stub's four-frame load.
    /// </summary>
    static Gamemanager Race()
    {
        Type("LoadLevel", "wait 1");
        return Level;
    }

    [Fact]
    public void MenuOpens()
    {
        PlayerPrefs.SetInt("TotalCredit", 42);
        PlayerPrefs.SetInt("UnlockedLevel", 1);
        PlayerPrefs.SetInt("volume", 1);
        // The prefs are set after the constructor's start, so Start runs again; it clears the kept
        // flags, so the old scene is destroyed and the new one reads the prefs.
        Program.Start();
        var menu = Menu;
        Assert.Equal(new[] { true, false, false, false }, Panels(menu));
        Assert.Equal("42", menu.TotalCredit.text);
        Assert.False(menu.BuyBtn.activeSelf || menu.LockImg.activeSelf);
        // With UnlockedLevel 1 only the third lock shows; a saved volume of 1 means sound off,
        // hence the OffSound sprite and listener volume 0.
        Assert.Equal(new[] { false, false, true }, menu.LevelLocks.Select(l => l.activeSelf));
        Assert.Same(menu.OffSound, menu.soundbtn.GetComponent<Image>().sprite);
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void MenuNavigation()
    {
        PlayerPrefs.SetInt("UnlockedLevel", 2);
        Program.Start();
        var menu = Menu;
        Type("play");
        // Panels reads main, levels, garage, settings; play leaves the main panel up under the
        // levels panel.
        Assert.Equal(new[] { true, true, false, false }, Panels(menu));
        // UnlockedLevel 2 hides the third lock, so Blocked lets SetLevelNo 3 through.
        Type("SetLevelNo 3", "LevelSelection");
        Assert.Equal(3, PlayerPrefs.GetInt("SelectedLevel"));
        Assert.Equal(new[] { false, false, true, false }, Panels(menu));
        Type("back LevelMenu");
        Assert.Equal(new[] { false, true, false, false }, Panels(menu));
        Type("settings");
        Assert.Equal(new[] { false, false, false, true }, Panels(menu));
        Type("back MainMenu");
        Assert.Equal(new[] { true, false, false, false }, Panels(menu));
    }

    [Fact]
    public void GarageBrowsingStopsAtBothEnds()
    {
        var menu = Menu;
        Type("changeitem nextitem");
        // Program's Menu prices the four items 0, 100, 250 and 500; item 1 costs 100 and isn't
        // bought, so buy and lock show and select hides.
        Assert.Equal(new[] { false, true, false, false }, Shown(menu.StoreItems));
        Assert.Equal("100", menu.CurrentItemPrice.text);
        Assert.Equal(new[] { true, true, false }, Shown(menu.BuyBtn, menu.LockImg, menu.selectbtn));
        Assert.True(Interactable(menu.StorePreBtn));
        // These clicks reach items 2 and 3; the next arrow then turns off and Blocked refuses the
        // third click, so currentitem stays 3.
        Type("changeitem nextitem", "changeitem nextitem", "changeitem nextitem");
        Assert.Equal(3, menu.currentitem);
        Assert.False(Interactable(menu.StoreNextBtn));
        Type("changeitem previousitem", "changeitem previousitem", "changeitem previousitem");
        Assert.Equal(new[] { false, false, true }, Shown(menu.BuyBtn, menu.LockImg, menu.selectbtn));
        Assert.False(Interactable(menu.StorePreBtn));
    }

    [Fact]
    public void BuyingTakesThePriceOnlyWhenTheCreditCoversIt()
    {
        PlayerPrefs.SetInt("TotalCredit", 150);
        var menu = Menu;
        // Item 2 costs 250 against a credit of 150, so Buy changes nothing and saves no key.
        Type("changeitem nextitem", "changeitem nextitem", "Buy");
        Assert.Equal(150, PlayerPrefs.GetInt("TotalCredit"));
        Assert.False(PlayerPrefs.HasKey("BoughtItem2"));
        // Item 1 costs 100: 150 - 100 leaves 50, saved and shown, and the item now counts as
        // bought.
        Type("changeitem previousitem", "Buy");
        Assert.Equal("50", menu.TotalCredit.text);
        Assert.Equal(50, PlayerPrefs.GetInt("TotalCredit"));
        Assert.True(PlayerPrefs.HasKey("BoughtItem1"));
        Assert.Equal(new[] { false, false, true }, Shown(menu.BuyBtn, menu.LockImg, menu.selectbtn));
    }

    [Fact]
    public void StartingALevel()
    {
        PlayerPrefs.SetInt("UnlockedLevel", 1);
        Program.Start();
        var menu = Menu;
        // The empty line runs only one frame, so the bar is read partway through the load;
        // SelectedBike follows the shown item even though it wasn't bought.
        Type("SetLevelNo 2", "LevelSelection", "changeitem nextitem", "LoadLevel", "");
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedBike"));
        Assert.True(menu.LoadingPanel.activeSelf);
        Assert.InRange(menu.LoadingImage.fillAmount, 0.5f, 0.9f);
        Type("wait 1");
        Assert.Equal(2, Application.loadedLevel);
        Assert.NotNull(Level);
    }

    [Fact]
    public void SoundFlipsAndIsKept()
    {
        // The listener goes silent while the saved value becomes 1; the second Start shows that
        // both come back from PlayerPrefs.
        Type("sounds");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("volume"));
        Program.Start();
        Assert.Equal(0f, AudioListener.volume);
        Assert.Same(Menu.OffSound, Menu.soundbtn.GetComponent<Image>().sprite);
        Type("sounds");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Same(Menu.OnSound, Menu.soundbtn.GetComponent<Image>().sprite);
    }

    [Fact]
    public void QualityLightsItsIconAndIgnoresOtherWords()
    {
        var menu = Menu;
        var icons = new[] { menu.LowQualitybtn, menu.normalQualitybtn, menu.HighQualitybtn };
        // Each tuple holds the word, the expected quality level and the index of the lit icon;
        // "ultra" leaves the high setting from the step before.
        foreach (var (word, level, lit) in new[] { ("low", 2, 0), ("normal", 3, 1), ("high", 5, 2), ("ultra", 5, 2) })
        {
            Type("quality " + word);
            Assert.Equal(level, QualitySettings.GetQualityLevel());
            Assert.Equal(icons.Select((_, i) => i == lit ? menu.ONQuality : menu.OffQuality), icons.Select(i => i.GetComponent<Image>().sprite));
        }
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        // Main tests PlayerLoop.quit before it reads again, so "play" is never typed after "quit".
        Console.SetIn(new StringReader("quit\nplay\n"));
        Program.Main();
        Assert.False(Menu.LevelsPanel.activeSelf);
    }

    [Fact]
    public void MenuCameraTurns()
    {
        var camera = Object.FindObjectOfType<CamRotation>().transform;
        var before = camera.eulerAngles.y;
        Type("wait 1");
        // 32 frames at 0.5 degrees each make 16; sums of halves are exact in float, so exact
        // equality holds.
        Assert.Equal(before + 32 * 0.5f, camera.eulerAngles.y);
    }

    [Fact]
    public void MissionTimesStayAndALaterCopyRemovesOnlyItself()
    {
        var first = AllMissionsTimes.instance;
        // Returning to the menu makes Program's Menu add a second AllMissionsTimes object; the
        // test expects that copy to lose only its script.
        Type("LoadLevel", "wait 1", "MainMenu", "wait 1");
        Assert.Same(first, AllMissionsTimes.instance);
        Assert.True(first);
        // The kept original was created first, so it stays first in PlayerLoop.objects and the
        // copy is index 1.
        var copies = PlayerLoop.objects.Where(g => g.name == "AllMissionsTimes").ToList();
        Assert.Equal(2, copies.Count);
        Assert.Null(copies[1].GetComponent<AllMissionsTimes>());
    }

    [Fact]
    public void LevelOpensWithTheSelectedBike()
    {
        PlayerPrefs.SetInt("TotalCredit", 7);
        Type("changeitem nextitem");
        var level = Race();
        // The item shown in the garage becomes the active bike, and the score starts from the
        // saved credit of 7.
        Assert.Equal(new[] { false, true, false, false }, Shown(level.Bikes));
        Assert.Equal(new[] { false, false, false }, Shown(level.FailedPanel, level.PausePanel, level.CompletePanel));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("7", level.Score.text);
        var camera = Object.FindObjectOfType<BikeCamera>();
        Assert.Same(level.Bikes[1].transform, camera.target);
        level.Bikes[1].transform.position = new Vector3(1, 2, 3);
        // One frame lets BikeCamera's LateUpdate copy the bike's new position; Vector3 compares
        // field by field.
        Type("");
        Assert.Equal(new Vector3(1, 2, 3), camera.transform.position);
    }

    [Fact]
    public void CoinAddsCredit()
    {
        var level = Race();
        // Only the selected bike is active and FindGameObjectWithTag skips inactive objects, so
        // the touch pairs Bike0 with the first coin.
        var coin = GameObject.FindGameObjectWithTag("Coin");
        Type("coin");
        Assert.False(coin);
        Assert.Contains("Bike0 plays CoinSound", log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("TotalCredit"));
        Assert.Equal("1", level.Score.text);
    }

    [Fact]
    public void PauseAndResume()
    {
        var level = Race();
        Type("pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(level.PausePanel.activeSelf);
        Assert.Equal(1, Ads("interstitial"));
        Type("resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(level.PausePanel.activeSelf);
    }

    [Fact]
    public void FinishLineCompletesTheLevel()
    {
        var level = Race();
        var finish = Object.FindObjectOfType<MissionComplete>();
        // The finish still has no Player after this wait, so it is touched only a second later.
        Type("wait 4");
        Assert.Null(finish.Player);
        Type("wait 1", "finish");
        Assert.False(level.Bikes[0].activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(level.CompletePanel.activeSelf);
        Assert.True(finish.aud.enabled);
        Assert.Equal(1, Ads("rewarded"));
        // No UnlockedLevel was saved, so GetInt read 0, and finishing level 1 raises it to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
    }

    [Fact]
    public void OnlyAFinishBeyondTheUnlockUnlocks()
    {
        PlayerPrefs.SetInt("UnlockedLevel", 1);
        // "wait 6" covers the load and the finish's wait for the bike; finishing level 1 with
        // UnlockedLevel already 1 leaves it, finishing level 2 raises it.
        Type("LoadLevel", "wait 6", "finish");
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
        Type("NextLevel", "wait 6", "finish");
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevel"));
        Type("MainMenu", "wait 1");
        Assert.False(Menu.LevelLocks[2].activeSelf);
    }

    [Fact]
    public void CrashFailsTheLevelOnce()
    {
        var level = Race();
        // The crash line and "wait 2.9" make 1 + 92 = 93 frames, about 2.906 seconds; "wait 0.2"
        // adds 6 to reach 99 frames, about 3.094, so the failure shows between those times.
        Type("crash", "wait 2.9");
        Assert.False(level.FailedPanel.activeSelf);
        Type("wait 0.2");
        Assert.True(level.FailedPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Across failure and restart exactly one rewarded ad is asked for, and the new level opens
        // without the failed panel.
        Type("restart", "wait 5");
        Assert.Equal(1, Ads("rewarded"));
        Assert.False(Level.FailedPanel.activeSelf);
    }

    [Fact]
    public void LeavingALevelLoadsWithTimeRunning()
    {
        var level = Race();
        // Restarting while paused must put timeScale back to 1, and the loading panel shows a
        // started bar before the new scene arrives.
        Type("pause", "restart");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(level.LoadingPanel.activeSelf);
        Assert.True(level.loadingimage.fillAmount > 0);
        Type("wait 1");
        Assert.NotSame(level, Level);
        Assert.Equal(1, Application.loadedLevel);
        Type("NextLevel", "wait 1");
        Assert.Equal(2, Application.loadedLevel);
        Type("MainMenu", "wait 1");
        Assert.Equal(0, Application.loadedLevel);
    }
}
