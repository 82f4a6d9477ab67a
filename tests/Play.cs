// Test helpers: a fresh save folder and a MainGame scene built as the start builds it.
using System;
using System.IO;
using System.Linq;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    // Points the save folder at a new empty directory and, when day is given, writes a save at that day.
    public static string NewSave(int? day = null, string name = "TESTER")
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
        if (day != null)
        {
            Directory.CreateDirectory(dir + "/SaveData");
            File.WriteAllText(dir + "/SaveData/StatData.json",
                $"{{\"_Day\":{day},\"_Difficulty\":1,\"_StoryChoice\":0,\"_Name\":\"{name}\",\"_CollectionItemIDs\":[]}}");
        }
        return dir;
    }

    // Builds MainGame through the start's builder and plays a moment so the texts are loaded.
    public static void Start(float seconds = 0.5f)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        Engine.RegisterScene("MainGame", MainGameScene.Build);
        Engine.RegisterScene("CreditScene", CreditScene.Build);
        SceneManager.LoadScene("MainGame");
        Engine.Run(seconds);
    }

    // A shift on `day` (days 2 to 5 have no radio dialogue) with one visitor, a prefab name such as
    // "E2_Insider", as the only unit of the day (GAME_VISITOR), entered through door 0 as the player does.
    public static void Shift(string visitor, int day = 2)
    {
        NewSave(day);
        Environment.SetEnvironmentVariable("GAME_VISITOR", visitor);
        try { Start(); }
        finally { Environment.SetEnvironmentVariable("GAME_VISITOR", null); }
        Hover(LVManager.Inst.doorsPos[0].door);
        Hold(0, 1);
        Engine.Run(1.6f);
        Click();
    }

    // Plays until the visitor stands behind a door (at most `seconds`), and points at its door.
    public static UnitManager Visitor(float seconds = 20f)
    {
        for (float t = 0; t < seconds; t += 1f / 60)
        {
            UnitManager unit = UnityEngine.Object.FindObjectOfType<UnitManager>();
            if (unit != null)
            {
                Hover(unit.door);
                return unit;
            }
            Engine.Step();
        }
        throw new Exception("no visitor came");
    }

    // The pointer over this door and no other (DoorManager.ReadyMain is the doors' hover event).
    public static void Hover(DoorManager door)
    {
        foreach (DoorsPos p in LVManager.Inst.doorsPos) p.door.ReadyMain(p.door == door);
    }

    public static T Find<T>(int index = 0) where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>()[index];

    public static void Click(int button = 0)
    {
        Engine.SetMouseButton(button, true);
        Engine.Step();
        Engine.SetMouseButton(button, false);
        Engine.Step();
    }

    public static void Hold(int button, float seconds)
    {
        Engine.SetMouseButton(button, true);
        Engine.Run(seconds);
        Engine.SetMouseButton(button, false);
        Engine.Step();
    }

    public static void Key(KeyCode key)
    {
        Engine.SetKey(key, true);
        Engine.Step();
        Engine.SetKey(key, false);
        Engine.Step();
    }

    public static bool Printed(string text) => Engine.Lines.Any(l => l.Contains(text));
}
