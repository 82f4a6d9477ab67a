using Stubs;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScannerTests
{
    readonly ITestOutputHelper o;
    public ScannerTests(ITestOutputHelper o) { this.o = o; }
    static DoorManager Door(int i) => LVManager.Inst.doorsPos[i].door;
    static void Shift(int day)
    {
        Play.NewSave(day);
        Play.Start();
        Door(0).ReadyMain(true);
        Play.Hold(0, 0.7f);
        Engine.Run(1.6f);
        Play.Click(0);
        Door(0).ReadyMain(false);
    }

    [Fact]
    public void Probe()
    {
        Shift(2);
        var ai = AnotherPlayerCursor1.Inst;
        o.WriteLine("ai active " + ai.gameObject.activeSelf + " sc " + GameManager.Inst.scanner.transform.position);
        GameManager.Inst.scanner.gameObject.SetActive(false);
        ai.gameObject.SetActive(true);
        for (int s = 0; s < 40; s++)
        {
            Engine.Run(0.5f);
            string doors = "";
            for (int i = 0; i < 5; i++) doors += (Door(i).doorIsOpen ? "O" : "c") + (Door(i).unitInDoor != null ? "u" : "") + Door(i).itemInDoor.Count;
            o.WriteLine($"{s/2f} pos {ai.transform.position} mode {ai.cursorMode} door {ai.doorID} open {ai.openDoor} tgt {ai.targetPos} {doors} ox {GameManager.Inst.oxygen} c2 {RouletteManager.Inst.creation2}");
        }
    }
}
