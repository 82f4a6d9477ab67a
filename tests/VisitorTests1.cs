// The door visitors, part 1 (J87 to J101): each one alone in the day's unit list, spawned by LVManager
// behind a door in a shift and played both ways: the player's right move sends it away unhurt, the
// wrong one costs one HP with its death code in the log and the manual.
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a named shift with Play.Shift and takes the visitor it spawns. For the second
/// case in the same test it fetches the next visitor with Next, so HP lost to the first visitor in
/// that shift carries over.
/// </summary>
public class VisitorTests1
{
    // Play.Open with a hold just long enough to open the door (about 0.52 s).
    static void Open(DoorManager door) => Play.Open(door, 0.55f);

    /// <summary>
    /// Steps the engine frame by frame, counting each Engine.Step as 1/60 s, until done holds or
    /// the seconds run out, then asserts done so that a timeout fails the test. The condition is
    /// checked before each step, so nothing is stepped if it already holds; 4 seconds allows at
    /// most 240 steps.
    /// </summary>
    static void Until(System.Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 1f / 60) Engine.Step();
        // Checked again because the loop also ends when time runs out with done still false.
        Assert.True(done());
    }

    // Plays until the visitor's blow lands (at most `seconds`).
    static void Hit(float seconds) => Until(() => GameManager.Inst.HP < 3f, seconds);

    /// <summary>
    /// True once the camera has moved more than 20 units from the origin along x or y; z is not
    /// looked at.
    /// </summary>
    static bool Thrown(Vector3 cam) => Mathf.Abs(cam.x) > 20f || Mathf.Abs(cam.y) > 20f;

    // The visitor after this one (the gone one is inactive, so Play.Visitor passes it by).
    static UnitManager Next(UnitManager gone, float seconds = 30f)
    {
        // Fails here, before any search, if the previous visitor is still active after its right
        // or wrong move.
        Assert.False(gone.gameObject.activeSelf);
        return Play.Visitor(seconds);
    }

    // Play.Hurt, and the code highlighted in the manual and shown in a log box.
    static void Hurt(string code, float hp = 2f)
    {
        // Beyond what Play.Hurt checks, the manual's highlight must sit under an object named
        // after the code.
        Play.Hurt(code, hp);
        Assert.Equal(code, GameManager.manual.manualHilight.parent.name);
        // One more frame is run before the log box is searched.
        Engine.Step();
        // Inactive TMP_Text children count too (the true argument), and an entry matches only if
        // it begins with the code and a colon, such as "E1:".
        Assert.Contains(GameManager.Inst.logBoxtr.GetComponentsInChildren<TMP_Text>(true), t => t.text.StartsWith(code + ":"));
        // No engine output line so far may start with "exception:".
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("exception:"));
    }

    // The door DoorBreaker moved to (0, 3 or 4), where it knocks.
    static DoorManager KnockedAt(UnitManager unit) =>
        LVManager.Inst.doorsPos.First(p => Vector3.Distance(p.creationPos.position, unit.transform.position) < 0.01f).door;

    [Fact]
    public void OutsiderLeavesAfterAnsweringAndHurtsWhenItsDoorOpensAfterTheAnswer()
    {
        Play.Shift("E1_Outsider");
        UnitManager unit = Play.Visitor();
        // Knocked on and left shut, it is in the doorway 0.6 s later and leaves without harm by
        // 8.8 s after the knock.
        Play.Knock(unit.door);
        Engine.Run(0.6f);
        Assert.True(unit.inDoor);
        Engine.Run(8.2f);
        Play.Unhurt(unit);

        unit = Next(unit);
        Play.Knock(unit.door);
        Engine.Run(0.6f);
        // Opening after the knock is the wrong move: the blow leaves the door shut and the visitor
        // gone.
        Open(unit.door);
        Hurt("E1");
        Assert.False(unit.door.doorIsOpen);
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void OpenManOpensDoorZeroMarksD1AndLeavesWithoutHarm()
    {
        Play.Shift("D1_OpenMan");
        UnitManager unit = Play.Visitor();
        // It needs no move from the player: after a single frame door 0 stands open with the open
        // light on and D1 highlighted, and no HP is lost.
        Engine.Step();
        Play.Unhurt(unit);
        Assert.True(Play.Door(0).doorIsOpen);
        Assert.True(GameManager.Inst.openLight.activeSelf);
        Assert.Equal("D1", GameManager.manual.manualHilight.parent.name);
        Assert.True(LVManager.Inst.creation);
    }

    [Fact]
    public void FakeItemBoxGoesWhenItsDoorClosesAndFillsBothSlotsWithPenaltiesWhenTaken()
    {
        Play.Shift("FakeItemBox");
        UnitManager unit = Play.Visitor();
        // Opened and shut again without taking anything, it leaves unhurt and item slot 0 stays
        // empty.
        Open(unit.door);
        Play.Shut(unit.door);
        Play.Unhurt(unit);
        Assert.False(ItemManager.Inst.ItemsID[0].itemBox.activeSelf);

        // Each fake item used costs one of three at random: an HP (I2), the visitor timer, or a point.
        // The player takes fake boxes until one costs an HP.
        for (int box = 0; box < 5 && GameManager.Inst.HP == 3f; box++)
        {
            unit = Next(unit);
            Open(unit.door);
            // A right click at the open door takes the fake box; the visitor is then gone and both
            // item slots hold the same id.
            Play.Click(1);
            Assert.False(unit.gameObject.activeSelf);
            Assert.True(LVManager.Inst.creation);
            Assert.Equal(new[] { 66, 66 }, ItemManager.Inst.id);
            for (int i = 0; i < 2; i++)
            {
                // Snapshots taken before each use, so that exactly one change can be seen: hurt is
                // HP one lower, late is a timer that was above 0 falling to exactly 0, and lost is
                // points one lower.
                float hp = GameManager.Inst.HP, timer = LVManager.Inst.creationTimer;
                int point = GameManager.Inst.point;
                ItemManager.Inst.UseItem(i);
                Assert.False(ItemManager.Inst.ItemsID[i].itemBox.activeSelf);
                bool hurt = GameManager.Inst.HP == hp - 1, late = timer > 0f && LVManager.Inst.creationTimer == 0f, lost = GameManager.Inst.point == point - 1;
                Assert.Equal(1, (hurt ? 1 : 0) + (late ? 1 : 0) + (lost ? 1 : 0));
            }
            Play.Shut(unit.door);
        }
        // The loop stops after the first box whose use cost an HP, or after five boxes; I2 is then
        // checked as that blow.
        Hurt("I2");
    }

    [Fact]
    public void InsiderIsShutOutByClosingItsFlungDoorAndJumpsWhenLeftOpen()
    {
        Play.Shift("E2_Insider");
        UnitManager unit = Play.Visitor();
        // It flings its own door open within 4 s; shutting that door 0.3 s later keeps it out
        // unhurt.
        Until(() => unit.door.doorIsOpen, 4f);
        Engine.Run(0.3f);
        Play.Shut(unit.door);
        Play.Unhurt(unit);

        unit = Next(unit);
        Until(() => unit.door.doorIsOpen, 4f);
        // Left open for 1 s, the door is locked against the player, and the blow lands within the
        // next 0.5 s.
        Engine.Run(1f);
        Assert.True(unit.door.doorNoOpen);
        Hit(0.5f);
        Hurt("E2");
        // By 1.3 s after the blow it is gone and the door is usable again.
        Engine.Run(1.3f);
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(unit.door.doorNoOpen);
    }

    [Fact]
    public void OpenAppearIsShutOutByClosingTheDoorAndHurtsWhenLeftOpen()
    {
        Play.Shift("E3_OpenAppear");
        UnitManager unit = Play.Visitor();
        // Opening puts it in the doorway at once, and shutting straight away sends it off.
        Open(unit.door);
        Assert.True(unit.inDoor);
        Play.Shut(unit.door);
        Play.Unhurt(unit);

        unit = Next(unit);
        Open(unit.door);
        // Left open, it does no damage through 9.5 s; the blow lands within 1 s after that, so
        // between 9.5 and 10.5 s after opening, and the door ends shut.
        Engine.Run(9.5f);
        Assert.Equal(3f, GameManager.Inst.HP);
        Hit(1f);
        Hurt("E3");
        Assert.False(unit.door.doorIsOpen);
    }

    [Fact]
    public void BehindCloserThrowsTheCameraShutsItsDoorAndLeavesWithoutHarm()
    {
        Play.Shift("E4_BehindCloser");
        UnitManager unit = Play.Visitor();
        // For its first 3 s it stays active without standing in the doorway.
        Engine.Run(3f);
        Assert.True(unit.gameObject.activeSelf);
        Assert.False(unit.inDoor);

        // Opening is the right move here, even though it throws the camera more than 20 units and
        // highlights E4, because no HP is lost.
        Open(unit.door);
        Assert.True(Thrown(CameraManager.Inst.cam.transform.position));
        Assert.Equal("E4", GameManager.manual.manualHilight.parent.name);
        // The door then shuts by itself within 4 s while the visitor is still active, and the
        // visitor goes within 2 s more.
        Until(() => !unit.door.doorIsOpen, 4f);
        Assert.True(unit.gameObject.activeSelf);
        Until(() => !unit.gameObject.activeSelf, 2f);
        Play.Unhurt(unit);
    }

    [Fact]
    public void DoorBreakerRunsWhenItsDoorOpensAfterTheKnockAndBreaksInWhenLeft()
    {
        Play.Shift("E5_DoorBreaker");
        UnitManager unit = Play.Visitor();
        var breaker = unit.GetComponent<DoorBreaker>();
        // Waits for the knock flag, then finds the door it knocks at by position rather than
        // through unit.door.
        Until(() => breaker.knock, 3f);
        DoorManager door = KnockedAt(unit);
        Assert.Contains(door.doorID, new[] { 0, 3, 4 });
        // The roulette is off before the right move and on after it.
        Assert.False(RouletteManager.Inst.creation);
        Open(door);
        // Opening the knocked door and waiting 1.8 s sends it away unhurt.
        Engine.Run(1.8f);
        Play.Unhurt(unit);
        Assert.True(RouletteManager.Inst.creation);

        unit = Next(unit);
        breaker = unit.GetComponent<DoorBreaker>();
        Until(() => breaker.knock, 3f);
        door = KnockedAt(unit);
        // Left alone, the knocked door opens by itself within 3.2 s of the knock and is locked;
        // the blow follows within 1.1 s and unlocks it.
        Until(() => door.doorIsOpen, 3.2f);
        Assert.True(door.doorNoOpen);
        Assert.Equal(3f, GameManager.Inst.HP);
        Hit(1.1f);
        Hurt("E5");
        Assert.False(door.doorNoOpen);
    }

    [Fact]
    public void OutsideRunnerGoesWhenItsDoorClosesOnTheRunnerAndHurtsWhenItsTimeRunsOut()
    {
        Play.Shift("E6_OutsideRunner", 3);
        UnitManager unit = Play.Visitor();
        // One frame after spawning, every door is open and locked.
        Engine.Step();
        Assert.All(LVManager.Inst.doorsPos, p => Assert.True(p.door.doorIsOpen && p.door.doorNoOpen));
        var runner = unit.GetComponent<OutsideRunner>().runner;
        // Once its runner shows, within 7 s, its own door is unlocked and shutting it is the right
        // move.
        Until(() => runner.activeSelf, 7f);
        Assert.False(unit.door.doorNoOpen);
        Play.Shut(unit.door);
        Play.Unhurt(unit);

        unit = Next(unit);
        // Left alone, the second one strikes within 10.5 s.
        Hit(10.5f);
        Hurt("E6");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void VisceraDoorOpenedByTheEyeGoesWhenClosedAndHurtsWhenThePlayerOpensIt()
    {
        Play.Shift("E7_VisceraDoor", 4);
        UnitManager unit = Play.Visitor();
        // Holding the eye for a single frame is enough to open its door; shutting the door 0.5 s
        // later sends it away.
        EyeManager.Inst.Imagination(true);
        Engine.Step();
        EyeManager.Inst.Imagination(false);
        Assert.True(unit.door.doorIsOpen);
        Engine.Run(0.5f);
        Play.Shut(unit.door);
        Play.Unhurt(unit);

        unit = Next(unit);
        // If the player opens the door instead, the blow lands within 0.6 s with the camera zoomed
        // to size 1.
        Open(unit.door);
        Hit(0.6f);
        Assert.Equal(1f, CameraManager.Inst.cam.orthographicSize);
        Hurt("E7");
        // 0.6 s later it is gone and its door is shut.
        Engine.Run(0.6f);
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(unit.door.doorIsOpen);
        // Its own shake, started as it goes, runs on after the damage's shake ends, then stops.
        Engine.Run(0.8f);
        Assert.NotEqual(Vector3.zero, CameraManager.Inst.cam.transform.rotation.eulerAngles);
        Engine.Run(0.5f);
        Assert.Equal(Vector3.zero, CameraManager.Inst.cam.transform.rotation.eulerAngles);
    }

    [Fact]
    public void DownerIsLiftedByLookingUpThroughItsOpenDoorAndPullsDownWhenLeft()
    {
        Play.Shift("E8_Downer", 5);
        UnitManager unit = Play.Visitor();
        var downer = unit.GetComponent<Downer>();
        // The knock shows its _Uper object.
        Play.Knock(unit.door);
        Assert.True(downer._Uper.activeSelf);
        Open(unit.door);
        // Holding the pointer at the top centre of the screen for 1.2 s raises the camera target
        // to at least 2.5, which sends it away unhurt.
        Engine.MousePosition = new Vector3(Screen.width / 2f, Screen.height, 0f);
        Engine.Run(1.2f);
        Assert.True(CameraManager.Inst.target.y >= 2.5f);
        Play.Unhurt(unit);

        // The pointer goes back to the centre and the door is shut, so the second visitor starts
        // from a level view and a closed door.
        Engine.MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Play.Shut(unit.door);
        unit = Next(unit);
        // Knocked and left alone, it pulls down within 3.5 s.
        Play.Knock(unit.door);
        Hit(3.5f);
        Hurt("E8");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void ProOpenerGoesWithTheEyeAndHurtsAfterThirtyFlips()
    {
        Play.Shift("D2_ProOpener");
        UnitManager unit = Play.Visitor();
        // After 1 s it is still there; the eye then sends it away.
        Engine.Run(1f);
        Assert.True(unit.gameObject.activeSelf);
        Play.Eye();
        Play.Unhurt(unit);

        unit = Next(unit);
        // Left alone, the second one strikes between 2.8 and 3.3 s after spawning.
        Engine.Run(2.8f);
        Assert.True(unit.gameObject.activeSelf);
        Hit(0.5f);
        Hurt("D2");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void FakeDoorGoesWithThreeOpenDoorsAndHurtsWhenItsOpenedDoorCloses()
    {
        Play.Shift("D3_FakeDoor", 3);
        UnitManager unit = Play.Visitor();
        // The first two doors in list order other than its own.
        DoorManager[] others = LVManager.Inst.doorsPos.Select(p => p.door).Where(d => d != unit.door).Take(2).ToArray();
        // With its own door and two others open, three in all, it leaves unhurt; the other two are
        // shut again for the next visitor.
        Open(others[0]);
        Open(others[1]);
        Open(unit.door);
        Play.Unhurt(unit);
        Play.Shut(others[0]);
        Play.Shut(others[1]);

        unit = Next(unit);
        // With only its own door open, the camera zooms out past size 12 and the side door is
        // hidden; shutting the door then is the wrong move.
        Open(unit.door);
        Assert.True(CameraManager.Inst.cam.orthographicSize > 12f);
        Assert.False(unit.door.sideDoor.activeSelf);
        Play.Shut(unit.door);
        Hurt("D3");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void DoorShakerGoesWithTheEyeInItsLastSecondsAndHurtsWhenItsDoorOpens()
    {
        Play.Shift("D4_DoorShaker", 3);
        UnitManager unit = Play.Visitor();
        // Once knocked on, it stands in the doorway; the eye used at once does not send it off,
        // but the eye used 7 s later does.
        Play.Knock(unit.door);
        Assert.True(unit.inDoor);
        Play.Eye();
        Assert.True(unit.gameObject.activeSelf);
        Engine.Run(7f);
        Play.Eye();
        Play.Unhurt(unit);

        unit = Next(unit);
        // Opening its door is the wrong move; the blow leaves the door closed and the visitor
        // gone.
        Open(unit.door);
        Hurt("D4");
        Assert.False(unit.door.doorIsOpen);
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void NoCloseManGoesAfterItsReopensAreUsedUpAndHurtsWhenItsTimeRunsLow()
    {
        Play.Shift("D5_NoCloseMan", 4);
        UnitManager unit = Play.Visitor();
        // Its door is open one frame after spawning.
        Engine.Step();
        Assert.True(unit.door.doorIsOpen);
        int closes = 0;
        // Shuts the door again every 0.7 s until it leaves; the cap of seven ends the loop if it
        // never does, and the range check then fails.
        while (unit.gameObject.activeSelf && closes < 7)
        {
            Play.Shut(unit.door);
            closes++;
            Engine.Run(0.7f);
        }
        Assert.InRange(closes, 4, 6);
        Play.Unhurt(unit);

        unit = Next(unit);
        // Left alone, it does no harm through 8 s, then strikes within 1 s with a blow that throws
        // the camera; it is gone 1.6 s later.
        Engine.Run(8f);
        Assert.Equal(3f, GameManager.Inst.HP);
        Hit(1f);
        Assert.True(Thrown(CameraManager.Inst.cam.transform.position));
        Hurt("D5");
        Engine.Run(1.6f);
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void WalkerHunterLeavesAfterItsReachAndHurtsWhenItsHandTouchesTheCursor()
    {
        Play.Shift("D5_WalkerHunter", 4);
        UnitManager unit = Play.Visitor();
        // After 2.2 s its door is open with noDoor set; 3 s later it leaves unhurt with the door
        // closed.
        Engine.Run(2.2f);
        Assert.True(unit.door.doorIsOpen);
        Assert.True(unit.door.noDoor);
        Engine.Run(3f);
        Play.Unhurt(unit);
        Assert.False(unit.door.doorIsOpen);

        unit = Next(unit);
        var walker = unit.GetComponent<WalkerHunter>();
        // With the pointer held at the screen centre, its hand is within 0.5 world units of the
        // cursor after 3.5 s. OnCursor is then called directly and deals a D5 blow, the same code
        // NoCloseMan uses.
        Engine.MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Engine.Run(3.5f);
        Vector2 cursor = Camera.main.ScreenToWorldPoint(Engine.MousePosition);
        Assert.True(Vector2.Distance(cursor, walker.hand.transform.position) < 0.5f);
        walker.OnCursor();
        Hurt("D5");
        Assert.False(unit.gameObject.activeSelf);
    }

    // ---- the other wrong moves ----

    [Fact]
    public void OutsideRunnerAlsoHurtsWhenItsDoorClosesEarlyOrAClickFindsAnotherDoorShut()
    {
        Play.Shift("E6_OutsideRunner", 3);
        UnitManager unit = Play.Visitor();
        // Shutting its door at 3.2 s, before the runner has come, is a wrong move even though the
        // door is already unlocked.
        Engine.Run(3.2f);
        Assert.False(unit.door.doorNoOpen);
        Play.Shut(unit.door);
        Hurt("E6");
        Assert.False(unit.gameObject.activeSelf);

        unit = Next(unit);
        Engine.Run(3.2f);
        // Shutting some other door and then clicking is the second wrong move; HP is expected at 1
        // because the first blow in this shift still counts.
        Play.Shut(LVManager.Inst.doorsPos.First(p => p.door != unit.door).door);
        Play.Click();
        Hurt("E6", 1f);
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void FakeDoorAlsoHurtsOnARightClickAtItsOpenDoor()
    {
        Play.Shift("D3_FakeDoor", 3);
        UnitManager unit = Play.Visitor();
        // A right click at its open door is wrong as well; the blow shuts the door.
        Open(unit.door);
        Play.Click(1);
        Hurt("D3");
        Assert.False(unit.door.doorIsOpen);
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void VisceraDoorAndDoorShakerHurtWhenTheirTimeRunsOut()
    {
        Play.Shift("E7_VisceraDoor", 4);
        UnitManager unit = Play.Visitor();
        // Never opened, it does no harm through 9.5 s and strikes within 1.5 s after that.
        Engine.Run(9.5f);
        Assert.Equal(3f, GameManager.Inst.HP);
        Hit(1.5f);
        Hurt("E7");

        // A new shift starts at full HP again, as the check of 3 below shows.
        Play.Shift("D4_DoorShaker", 3);
        unit = Play.Visitor();
        Play.Knock(unit.door);
        // Knocked on and left, DoorShaker strikes between 9.5 and 10.5 s after the knock.
        Engine.Run(9.5f);
        Assert.Equal(3f, GameManager.Inst.HP);
        Hit(1f);
        Hurt("D4");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void DownerFallsFasterWhileTheEyeIsHeldOnceKnocked()
    {
        Play.Shift("E8_Downer", 5);
        UnitManager unit = Play.Visitor();
        // Holding the eye for 3 s before any knock costs nothing.
        Play.Eye(3f);
        Play.Unhurt();
        Play.Knock(unit.door);
        // Once it is knocked, holding the eye brings the blow within 1 s, where the earlier test
        // allowed up to 3.5 s.
        EyeManager.Inst.Imagination(true);
        Hit(1f);
        EyeManager.Inst.Imagination(false);
        Hurt("E8");
        Assert.False(unit.gameObject.activeSelf);
    }
}
