// Test helpers: a fresh save folder, a MainGame scene built as the start builds it, the player's moves in it
// and the checks the test classes share.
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

    public static DoorManager Door(int i) => LVManager.Inst.doorsPos[i].door;

    // From the title into the lobby as the player does, door 0 held `hold` seconds. `visitor`, a prefab name
    // such as "E2_Insider", is the day's only unit (GAME_VISITOR) when given.
    public static LobbyManager Lobby(int day = 2, string name = "TESTER", float hold = 1f, string visitor = null)
    {
        NewSave(day, name);
        Environment.SetEnvironmentVariable("GAME_VISITOR", visitor);
        try { Start(); }
        finally { Environment.SetEnvironmentVariable("GAME_VISITOR", null); }
        Open(Door(0), hold);
        return GameManager.Inst.lobbyUI.GetComponent<LobbyManager>();
    }

    // A shift on `day` (days 2 to 5 have no radio dialogue): the lobby, then its door clicked shut once its
    // 1.5 s lock is over. The pointer stays on door 0.
    public static void Shift(string visitor = null, int day = 2, float hold = 1f, string name = "TESTER")
    {
        Lobby(day, name, hold, visitor);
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

    // The player hovers the door and holds the left button (about 0.52 s opens a shut door).
    public static void Open(DoorManager door, float seconds = 0.7f)
    {
        Hover(door);
        Hold(0, seconds);
    }

    public static void Shut(DoorManager door)
    {
        Hover(door);
        Click();
    }

    public static void Knock(DoorManager door)
    {
        Hover(door);
        Click(1);
    }

    // The eye button held for a moment (its EventTrigger: pointer down, pointer up).
    public static void Eye(float seconds = 0.1f)
    {
        EyeManager.Inst.Imagination(true);
        Engine.Run(seconds);
        EyeManager.Inst.Imagination(false);
        Engine.Step();
    }

    // One HP lost (down to `hp`), the code as the death message, and no exception.
    public static void Hurt(string code, float hp = 2f)
    {
        Assert.Equal(hp, GameManager.Inst.HP);
        Assert.Equal(code, GameOverManager.deathMessage);
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("exception:"));
    }

    // No HP lost and no exception; the visitor, when given, gone.
    public static void Unhurt(UnitManager gone = null)
    {
        if (gone != null) Assert.False(gone.gameObject.activeSelf);
        Assert.Equal(3f, GameManager.Inst.HP);
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("exception:"));
    }

    // A field by name, public or private (as the builders set it).
    public static T Field<T>(object o, string name) => (T)Wiring.Get(o, name);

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
