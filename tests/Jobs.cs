using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of shared/JOBS.md through the start's scenes and frames, on a saved progress of its own.
public class Jobs : IDisposable
{
    readonly StringWriter log = new StringWriter();

    public Jobs()
    {
        PlayerPrefs.file = Path.GetTempFileName();
        Console.SetOut(log);
        Program.Start();
    }

    public void Dispose() => File.Delete(PlayerPrefs.file);

    static void Type(params string[] lines) => Array.ForEach(lines, line => Program.Type(line));
    static MainMenuScript Menu => Object.FindObjectOfType<MainMenuScript>();

    [Fact]
    public void MenuOpens()
    {
        PlayerPrefs.SetInt("TotalCredit", 42);
        PlayerPrefs.SetInt("UnlockedLevel", 1);
        PlayerPrefs.SetInt("volume", 1);
        Program.Start();
        var menu = Menu;
        Assert.Equal(new[] { true, false, false, false }, new[] { menu.MainMenuPanel, menu.LevelsPanel, menu.GaragePanel, menu.SettingPanel }.Select(p => p.activeSelf));
        Assert.Equal("42", menu.TotalCredit.text);
        Assert.False(menu.BuyBtn.activeSelf || menu.LockImg.activeSelf);
        Assert.Equal(new[] { false, false, true }, menu.LevelLocks.Select(l => l.activeSelf));
        Assert.Same(menu.OffSound, menu.soundbtn.GetComponent<Image>().sprite);
        Assert.Equal(0, AudioListener.volume);
    }
}
