// The start: the host's part that Unity's editor and player would do. It registers the scenes, built
// and wired as the Inspector would with blank art, loads scene 0, then turns each typed line into a
// button click, a touch or a wait, runs a frame and prints a short state.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine(State());
        string line;
        while (!PlayerLoop.quit && (line = Console.ReadLine()) != null) Console.WriteLine(Type(line));
    }

    public static void Start()
    {
        PlayerLoop.scenes[0] = Menu;
        for (int i = 1; i <= 3; i++) PlayerLoop.scenes[i] = Level;
        PlayerLoop.Start(0);
        PlayerLoop.Frame();
    }

    // "Method [arg]" clicks a button of the scene's script; coin, finish and crash make the bike
    // touch the next coin, the finish or the obstacle; "wait N" runs N seconds of frames.
    public static string Type(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null: break;
                case "coin": Touch(GameObject.FindGameObjectWithTag("Coin")); break;
                case "finish": Touch(Object.FindObjectOfType<MissionComplete>().gameObject); break;
                case "crash": Touch(GameObject.FindGameObjectWithTag("Obstacle")); break;
                case "wait":
                    for (int n = (int)(double.Parse(words[1]) / PlayerLoop.step); n > 1; n--) PlayerLoop.Frame();
                    break;
                default:
                    var script = Script();
                    var button = script.GetType().GetMethod(words[0]) ?? throw new MissingMethodException("no button " + words[0]);
                    object arg = words.Length < 2 ? null : int.TryParse(words[1], out var number) ? number : words[1];
                    if (Blocked(script as MainMenuScript, words[0], arg)) throw new InvalidOperationException("that button is disabled or locked");
                    button.Invoke(script, button.GetParameters().Length == 0 ? null : new[] { arg });
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
        PlayerLoop.Frame();
        return State();
    }

    // What the event system does: a disabled garage arrow takes no click, and a lock covers its
    // level's button.
    static bool Blocked(MainMenuScript menu, string method, object arg) => menu != null && method switch
    {
        "changeitem" => !(arg as string == "nextitem" ? menu.StoreNextBtn : menu.StorePreBtn).GetComponent<Button>().interactable,
        "SetLevelNo" => menu.LevelLocks[(int)arg - 1].activeSelf,
        _ => false
    };

    static MonoBehaviour Script() => (MonoBehaviour)Object.FindObjectOfType<MainMenuScript>() ?? Object.FindObjectOfType<Gamemanager>();

    // What physics would do: both sides of a trigger hear of the other's collider.
    static void Touch(GameObject other)
    {
        var bike = GameObject.FindGameObjectWithTag("Player");
        bike.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        other.SendMessage("OnTriggerEnter", bike.GetComponent<Collider>());
    }

    // The scene script's fields that show: panels and buttons, the active items of each array,
    // texts, and the loading bar's fill.
    static string State()
    {
        var script = Script();
        var shown = script.GetType().GetFields().Select(f => f.GetValue(script) switch
        {
            GameObject g when g.activeSelf => f.Name + Looks(g),
            GameObject[] all => f.Name + "=" + string.Join(",", all.Where(g => g.activeSelf).Select(g => g.name)),
            Text text => f.Name + "=" + text.text,
            Image image => f.Name + "=" + image.fillAmount.ToString("0.##"),
            _ => null
        });
        return $"scene {Application.loadedLevel} | time {Time.timeScale} | volume {AudioListener.volume} | quality {QualitySettings.GetQualityLevel()} | "
            + string.Join(" ", shown.Where(s => s != null));
    }

    static string Looks(GameObject g) =>
        (g.GetComponent<Button>().interactable ? "" : "(off)") + (g.GetComponent<Image>().sprite is Sprite s ? "[" + s.name + "]" : "");

    static void Menu()
    {
        var menu = Wire(new GameObject("MainMenu").AddComponent<MainMenuScript>());
        menu.LoadingPanel.SetActive(false);
        menu.StoreItems = Enumerable.Range(0, 4).Select(i => Thing("Bike" + i, i == 0)).ToArray();
        menu.ItemPrices = new[] { 0, 100, 250, 500 };
        menu.CurrentItemPrice.text = "0";
        menu.LevelLocks = Enumerable.Range(1, 3).Select(i => Thing("Level" + i + "Lock")).ToArray();
        new GameObject("Camera").AddComponent<CamRotation>();
        new GameObject("AllMissionsTimes").AddComponent<AllMissionsTimes>().missionTimes = new[] { 60, 90, 120 };
        new GameObject("Admanager").AddComponent<Admanager>();
    }

    static void Level()
    {
        var manager = Wire(new GameObject("Gamemanager").AddComponent<Gamemanager>());
        manager.LoadingPanel.SetActive(false);
        manager.Bikes = Enumerable.Range(0, 4).Select(i => Bike("Bike" + i)).ToArray();
        new GameObject("Camera").AddComponent<BikeCamera>();
        for (int i = 1; i <= 3; i++) Thing("Coin" + i, tag: "Coin");
        var finish = Thing("Finish");
        finish.AddComponent<AudioSource>();
        finish.AddComponent<MissionComplete>().CompletePanel = manager.CompletePanel;
        Thing("Obstacle", tag: "Obstacle");
    }

    static GameObject Bike(string name)
    {
        var bike = Thing(name, tag: "Player");
        bike.AddComponent<AudioSource>();
        bike.AddComponent<CoinCounter>().CoinSound = new AudioClip { name = "CoinSound" };
        bike.AddComponent<BikeAnimation>();
        return bike;
    }

    static GameObject Thing(string name, bool active = true, string tag = "Untagged")
    {
        var thing = new GameObject(name) { tag = tag };
        thing.AddComponent<Collider>();
        thing.SetActive(active);
        return thing;
    }

    // Each panel, button, text, bar and icon of the script gets an object of its own, named as its
    // field; each sprite is a blank one.
    static T Wire<T>(T script)
    {
        foreach (var f in typeof(T).GetFields())
        {
            if (f.FieldType == typeof(Sprite)) f.SetValue(script, new Sprite { name = f.Name });
            else if (f.FieldType == typeof(GameObject)) f.SetValue(script, UI(f.Name));
            else if (f.FieldType == typeof(Image)) f.SetValue(script, UI(f.Name).GetComponent<Image>());
            else if (f.FieldType == typeof(Text)) f.SetValue(script, UI(f.Name).AddComponent<Text>());
        }
        return script;
    }

    static GameObject UI(string name)
    {
        var ui = new GameObject(name);
        ui.AddComponent<Image>();
        ui.AddComponent<Button>();
        return ui;
    }
}
