using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchW9
{
    readonly ITestOutputHelper o;
    public ScratchW9(ITestOutputHelper o) { this.o = o; }
    static DoorManager Door(int i) => LVManager.Inst.doorsPos[i].door;

    [Fact]
    public void Trace()
    {
        Play.NewSave(2);
        Play.Start();
        Door(0).ReadyMain(true); Play.Hold(0, 0.7f); Engine.Run(1.6f); Play.Click(0); Door(0).ReadyMain(false);
        var r = RouletteManager.Inst;
        for (int i = 0; i < 12; i++)
        {
            Engine.Run(5f);
            o.WriteLine($"t={Time.time:F1} creation={r.creation} timer={r.creationTimer:F2} c2={r.creation2} t2={r.creationTimer2:F2} posters={string.Join(",", GameManager.Inst.posters.Select(p => p.name + (p.activeSelf ? "" : "-off")))} unit={(GameManager.Inst.units ? GameManager.Inst.units.name : "-")} doors={string.Join("", LVManager.Inst.doorsPos.Select(p => p.door.doorIsOpen ? "O" : "_"))}");
        }
    }
}
