// The door visitors, part 2 (J102 to J116): each one alone in the day's unit list, spawned behind a door in a
// shift, played both ways: the player's right move sends it away, the wrong one deals its damage.
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>
/// Each case starts its own shift with Play.Shift instead of waiting for the next visitor, and the
/// checks go through Play.Hurt and Play.Unhurt alone.
/// </summary>
public class VisitorTests2
{
    // Play.Open with the hold this file's timings count on.
    static void Open(DoorManager door) => Play.Open(door, 0.6f);

    // Opens `n` doors other than this one.
    static void OpenOthers(DoorManager door, int n)
    {
        // A door is skipped if it is the given one or already open, and n is tested only after
        // those checks, so n counts only doors actually opened. For example, n 2 with one other
        // door already open opens the next two closed ones; null excludes no door.
        foreach (DoorsPos p in LVManager.Inst.doorsPos)
            if (p.door != door && !p.door.doorIsOpen && n-- > 0) Open(p.door);
    }

    /// <summary>
    /// Matches by exact object name among the SpriteRenderers that FindObjectsOfType returns, which
    /// leaves out inactive objects.
    /// </summary>
    static bool Shown(string name) => System.Array.Exists(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == name);

    // The pointer at a screen offset from the centre in world units at the camera's size: x 4.5 turns
    // the view right (target x 3), 0 brings it back.
    static void Look(float x)
    {
        Camera cam = CameraManager.Inst.cam;
        // Screen.height / 2 pixels span orthographicSize world units, so x units is x *
        // Screen.height / 2 / size pixels. At size 5 on a 1080 px screen, 4.5 units comes to 486
        // px right of centre. A further 0.1 s is then run before the next move.
        Engine.MousePosition = new Vector3(Screen.width / 2f + x * Screen.height / 2f / cam.orthographicSize, Screen.height / 2f, 0f);
        Engine.Run(0.1f);
    }

    [Fact]
    public void DoorManHurtsWhenItsDoorClosesAndGoesWithThreeOpenDoorsAndTheEye()
    {
        Play.Shift("D6_DoorMan", 4);
        UnitManager unit = Play.Visitor();
        // Opening shows it (the Animator's show flag); shutting the door while it shows is the
        // wrong move.
        Open(unit.door);
        Assert.True(unit.GetComponent<Animator>().GetBool("show"));
        Play.Shut(unit.door);
        Play.Hurt("D6");
        Assert.False(unit.gameObject.activeSelf);

        Play.Shift("D6_DoorMan", 4);
        unit = Play.Visitor();
        Open(unit.door);
        // With only its own door open, the eye does nothing; after two more doors are opened, the
        // eye sends it off and closes its door.
        Play.Eye();
        Assert.True(unit.gameObject.activeSelf);
        OpenOthers(unit.door, 2);
        Play.Eye();
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(unit.door.doorIsOpen);
        Play.Unhurt();
    }

    // Steps until the clock's whole second is a multiple of 5 less one, at its .6: a hold of 0.6 s from
    // then opens the door early in the next multiple of 5.
    static void WaitForFiveLessOne()
    {
        while ((int)GameManager.Inst.Second % 5 != 4 || GameManager.Inst.Second % 1f < 0.6f) Engine.Step();
    }

    [Fact]
    public void HealerLetsInOnAMultipleOfFiveAndHurtsOnAnyOtherSecond()
    {
        Play.Shift("D6_Healer", 4);
        UnitManager unit = Play.Visitor();
        Healer healer = unit.GetComponent<Healer>();
        // The first try does not open the door at all.
        Open(unit.door);
        Assert.False(unit.door.doorIsOpen);
        while (!healer._Text.gameObject.activeSelf) Engine.Step();
        Assert.Equal("Hello? Is there anyone there?", healer._Text.text);
        // The wait ends between 14.6 and 14.99 (say); 1.5 s more reaches 16.1 to 16.49, and the
        // 0.6 s hold ends on second 16 or 17, neither a multiple of five, so it hurts.
        WaitForFiveLessOne();
        Engine.Run(1.5f);
        Open(unit.door);
        Play.Hurt("D6");
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(unit.door.doorIsOpen);

        Play.Shift("D6_Healer", 4);
        unit = Play.Visitor();
        healer = unit.GetComponent<Healer>();
        while (!healer._Text.gameObject.activeSelf) Engine.Step();
        WaitForFiveLessOne();
        // Here the hold starts straight after the wait, for example 14.6 + 0.6 = 15.2, second 15,
        // and the check below confirms a multiple of five.
        Open(unit.door);
        Assert.Equal(0, (int)GameManager.Inst.Second % 5);
        Assert.False(unit.gameObject.activeSelf);
        Play.Unhurt();
    }

    [Fact]
    public void HealerLeftWaitingHurtsAfterSixteenSeconds()
    {
        Play.Shift("D6_Healer", 4);
        UnitManager unit = Play.Visitor();
        // Unhurt at 15.8 s and hurt by 16.1 s.
        Engine.Run(15.8f);
        Play.Unhurt();
        Engine.Run(0.3f);
        Play.Hurt("D6");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void ADimensionDoorIsEscapedByTenClicksAndHurtsWhenItsGaugeRunsOut()
    {
        Play.Shift("D7_ADimensionDoor", 5);
        UnitManager unit = Play.Visitor();
        var dimension = unit.GetComponent<ADimensionDoor>();
        // Opening turns the camera off and shows a gauge and a click button; 2 s without clicks
        // brings a D7 blow, after which the door is shut and the camera back on.
        Open(unit.door);
        Assert.True(CameraManager.Inst.noCam);
        Assert.True(dimension.repeatGageBar.gameObject.activeSelf);
        Assert.True(dimension.clickB.gameObject.activeInHierarchy);
        Engine.Run(2f);
        Play.Hurt("D7");
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(unit.door.doorIsOpen);
        Assert.False(CameraManager.Inst.noCam);

        Play.Shift("D7_ADimensionDoor", 5);
        unit = Play.Visitor();
        Open(unit.door);
        // Ten left clicks escape it, leaving the door shut, noDoor clear and the camera on.
        for (int i = 0; i < 10; i++) Play.Click();
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(unit.door.doorIsOpen);
        Assert.False(unit.door.noDoor);
        Assert.False(CameraManager.Inst.noCam);
        Play.Unhurt();
    }

    [Fact]
    public void AnotherWallReopensAndHurtsUntilEveryDoorIsOpenThenLeavesAfterItsCloses()
    {
        Play.Shift("D7_AnotherWall", 5);
        UnitManager unit = Play.Visitor();
        // Opening plays openMouthSFX; shut while the other doors are closed, its door comes
        // straight back open, it deals D7 and stays.
        Open(unit.door);
        Assert.True(Play.Printed("sound: openMouthSFX"));
        Play.Shut(unit.door);
        Assert.True(unit.door.doorIsOpen);
        Play.Hurt("D7");
        Assert.True(unit.gameObject.activeSelf);

        Play.Shift("D7_AnotherWall", 5);
        unit = Play.Visitor();
        Open(unit.door);
        // With the four other doors opened too, it leaves after three to six shuts; seven is only
        // a cap for the loop. No time is run between shuts.
        OpenOthers(unit.door, 4);
        int closes = 0;
        while (unit.gameObject.activeSelf && closes < 7)
        {
            Play.Shut(unit.door);
            closes++;
        }
        Assert.False(unit.gameObject.activeSelf);
        Assert.InRange(closes, 3, 6);
        Play.Unhurt();
    }

    [Fact]
    public void ErrorTargetFloodsAfterAKnockGoesWithTheEyeAndHurtsWhenItsTimerEnds()
    {
        Play.Shift("I4_ErrorTarget", 3);
        UnitManager unit = Play.Visitor();
        var error = unit.GetComponent<ErrorTarget>();
        // With no knock, it raises no error in its first second.
        Engine.Run(1f);
        Assert.False(error.error);
        Play.Knock(unit.door);
        // 1.5 s after a knock, error.cam holds more than ten children; the eye then sends it away.
        Engine.Run(1.5f);
        Assert.True(error.cam.childCount > 10);
        Play.Eye();
        Assert.False(unit.gameObject.activeSelf);
        Play.Unhurt();

        Play.Shift("I4_ErrorTarget", 3);
        unit = Play.Visitor();
        Play.Knock(unit.door);
        // Knocked on and left, it is unhurt at 7.9 s and hurt by 8.1 s.
        Engine.Run(7.9f);
        Play.Unhurt();
        Engine.Run(0.2f);
        Play.Hurt("I4");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void EyeBlinkerGoesWhenItsDoorOpensUnderTheEyeAndHurtsWhenItsCountEnds()
    {
        Play.Shift("I4_EyeBlinker", 3);
        UnitManager unit = Play.Visitor();
        Play.Knock(unit.door);
        // 1 s after the knock it is in the doorway and an EyeBlink clone sprite shows.
        Engine.Run(1f);
        Assert.True(unit.inDoor);
        Assert.True(Shown("EyeBlink(Clone)"));
        // The door is opened while the eye is held, which sends it off and removes the sprite.
        EyeManager.Inst.Imagination(true);
        Open(unit.door);
        EyeManager.Inst.Imagination(false);
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(Shown("EyeBlink(Clone)"));
        Play.Unhurt();

        Play.Shift("I4_EyeBlinker", 3);
        unit = Play.Visitor();
        Play.Knock(unit.door);
        // Knocked on and left, it strikes by 6.1 s.
        Engine.Run(6.1f);
        Play.Hurt("I4");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void ProKnockerKnocksBackGarblesTheClockGoesWithTheEyeAndHurtsWhenItsDoorOpens()
    {
        Play.Shift("I1_ProKnocker", 2);
        UnitManager unit = Play.Visitor();
        Play.Knock(unit.door);
        // 4.5 s after the knock the clock is off (noTimer) and an IllusionManager exists; the eye
        // ends it, turning the clock back on and hiding the illusion.
        Engine.Run(4.5f);
        Assert.True(GameManager.Inst.noTimer);
        IllusionManager illusion = Object.FindObjectOfType<IllusionManager>();
        Assert.NotNull(illusion);
        Play.Eye();
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(GameManager.Inst.noTimer);
        Assert.False(illusion.gameObject.activeSelf);
        Play.Unhurt();

        Play.Shift("I1_ProKnocker", 2);
        unit = Play.Visitor();
        // Opening its door is the wrong move.
        Open(unit.door);
        Play.Hurt("I1");
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(unit.door.doorIsOpen);
    }

    [Fact]
    public void ShadowManIgnoresAnEarlyOpeningGoesWithTheEyeAtTheEndAndHurtsWhenOpenedThen()
    {
        Play.Shift("I2_ShadowMan", 2);
        UnitManager unit = Play.Visitor();
        var shadow = unit.GetComponent<ShadowMan>();
        // Before it is ready, opening the door and using the eye do nothing; the door is shut, and
        // the eye is used again once it is ready.
        Open(unit.door);
        Play.Eye();
        Assert.True(unit.gameObject.activeSelf);
        Play.Shut(unit.door);
        while (!shadow.ready) Engine.Step();
        Play.Eye();
        Assert.False(unit.gameObject.activeSelf);
        Play.Unhurt();

        Play.Shift("I2_ShadowMan", 2);
        unit = Play.Visitor();
        shadow = unit.GetComponent<ShadowMan>();
        while (!shadow.ready) Engine.Step();
        Open(unit.door);
        Play.Hurt("I2");
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(unit.door.doorIsOpen);
    }

    [Fact]
    public void CardManAndAltarOpenTheirPanelsWhenTheirDoorOpensAndScanJustLeaves()
    {
        Play.Shift("CardMan", 2);
        UnitManager unit = Play.Visitor();
        // CardMan waits unmoved for 1 s; opening its door removes it and shows the card panel,
        // just as Altar's opening shows its monitor.
        Engine.Run(1f);
        Assert.True(unit.gameObject.activeSelf);
        Open(unit.door);
        Assert.False(unit.gameObject.activeSelf);
        Assert.True(LVManager.Inst.playingCardMan.activeSelf);

        Play.Shift("Altar", 4);
        unit = Play.Visitor();
        Open(unit.door);
        Assert.False(unit.gameObject.activeSelf);
        Assert.True(LVManager.Inst.altarMonitor.activeSelf);

        Play.Shift("Scan", 3);
        unit = Play.Visitor();
        // Scan asks for nothing and is gone one frame after spawning; the single Unhurt checks
        // only this last shift.
        Engine.Step();
        Assert.False(unit.gameObject.activeSelf);
        Assert.True(LVManager.Inst.creation);
        Play.Unhurt();
    }

    [Fact]
    public void FakeItemTakenCostsAPointAndHurtsAndGoesWhenItsDoorCloses()
    {
        Play.Shift("I3_FakeItem", 3);
        UnitManager unit = Play.Visitor();
        // Points are set to 2 so that the one-point cost shows as 1.
        GameManager.Inst.point = 2;
        // Opening readies the item cursor; a right click takes the item, deals I3, costs a point
        // and clears the cursor.
        Open(unit.door);
        Assert.True(CursorManager.itemGet);
        Play.Click(1);
        Play.Hurt("I3");
        Assert.Equal(1, GameManager.Inst.point);
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(CursorManager.itemGet);

        Play.Shift("I3_FakeItem", 3);
        unit = Play.Visitor();
        Open(unit.door);
        // Shutting the door without taking the item sends it off and leaves the cursor clear.
        Play.Shut(unit.door);
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(CursorManager.itemGet);
        Play.Unhurt();
    }

    [Fact]
    public void NoLighterFlickersGoesWithThreeOpenDoorsAndTheEyeAndHurtsWhenItsCountEnds()
    {
        Play.Shift("I5_NoLighter", 4);
        UnitManager unit = Play.Visitor();
        // After 1 s the roulette is off.
        Engine.Run(1f);
        Assert.False(RouletteManager.Inst.creation);
        // Null matches no door, so any three closed doors are opened; the eye then sends it off,
        // restores a white light and turns the roulette on.
        OpenOthers(null, 3);
        Play.Eye();
        Assert.False(unit.gameObject.activeSelf);
        Assert.Equal(Color.white, CameraManager.Inst.lighter.color);
        Assert.True(RouletteManager.Inst.creation);
        Play.Unhurt();

        Play.Shift("I5_NoLighter", 4);
        unit = Play.Visitor();
        // Left alone, it is unhurt at 9.8 s and hurt by 10.1 s.
        Engine.Run(9.8f);
        Play.Unhurt();
        Engine.Run(0.3f);
        Play.Hurt("I5");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void DarkLordTrapsOnCloseIsShakenOffByTenSwingsAndHurtsByItsAttackClip()
    {
        Play.Shift("I6_DarkLord", 4);
        UnitManager unit = Play.Visitor();
        // Its door is open one frame after spawning, and the scanner is stopped.
        Engine.Step();
        Assert.True(unit.door.doorIsOpen);
        Assert.False(GameManager.Inst.scanner.move);
        // Shutting the door traps the player; the first blow comes 6.2 s later while the visitor
        // stays, and after 5 s more HP is 1 and it is gone.
        Play.Shut(unit.door);
        Assert.True(unit.GetComponent<DarkLord>().trap);
        Engine.Run(6.2f);
        Play.Hurt("I6");
        Assert.True(unit.gameObject.activeSelf);
        Engine.Run(5f);
        Assert.Equal(1f, GameManager.Inst.HP);
        Assert.False(unit.gameObject.activeSelf);

        Play.Shift("I6_DarkLord", 4);
        unit = Play.Visitor();
        Play.Shut(unit.door);
        // Ten swings, alternately right and left and each followed by a return to centre, shake it
        // off and free the scanner.
        for (int i = 0; i < 10; i++)
        {
            Look(i % 2 == 0 ? 4.5f : -4.5f);
            Look(0f);
        }
        Assert.False(unit.gameObject.activeSelf);
        Assert.True(GameManager.Inst.scanner.move);
        Play.Unhurt();
    }

    [Fact]
    public void UnderwaterHurtsEveryFewSecondsUntilTheViewTurnsFifteenTimes()
    {
        Play.Shift("I7_Underwater", 5);
        UnitManager unit = Play.Visitor();
        // A right click starts it with the waves sound.
        Play.Click(1);
        Assert.True(Play.Printed("sound: waves"));
        // The first blow comes by 7.1 s; HP is 1 two seconds later and 0 after two more, by which
        // time it is gone.
        Engine.Run(7.1f);
        Play.Hurt("I7");
        Engine.Run(2f);
        Assert.Equal(1f, GameManager.Inst.HP);
        Engine.Run(2f);
        Assert.Equal(0f, GameManager.Inst.HP);
        Assert.False(unit.gameObject.activeSelf);

        Play.Shift("I7_Underwater", 5);
        unit = Play.Visitor();
        // Fifteen turns, alternating sides and returning to centre each time, end it unhurt.
        for (int i = 0; i < 15; i++)
        {
            Look(i % 2 == 0 ? 4.5f : -4.5f);
            Look(0f);
        }
        Assert.False(unit.gameObject.activeSelf);
        Play.Unhurt();
    }

    [Fact]
    public void EchoingGoesWithTheEyeOnlyOnceReadyAndHurtsByItsAttackClip()
    {
        Play.Shift("U3_Echoing", 7);
        UnitManager unit = Play.Visitor();
        // The eye used at once does nothing; used after 2.2 s, it sends it off.
        Play.Eye();
        Assert.True(unit.gameObject.activeSelf);
        Engine.Run(2.2f);
        Play.Eye();
        Assert.False(unit.gameObject.activeSelf);
        Play.Unhurt();

        Play.Shift("U3_Echoing", 7);
        unit = Play.Visitor();
        // Left alone, it strikes by 7.1 s.
        Engine.Run(7.1f);
        Play.Hurt("U3");
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void CassianAlterEgoOpensThreeDoorsShutsThemWhenItsOwnClosesFirstAndHurtsOtherwise()
    {
        Play.Shift("A1_Cassian1", 7);
        UnitManager unit = Play.Visitor();
        // 0.6 s in, exactly three doors are open, and each alter ego stands at the creation
        // position of an open door that is not its own.
        Engine.Run(0.6f);
        int open = 0;
        foreach (DoorsPos p in LVManager.Inst.doorsPos) if (p.door.doorIsOpen) open++;
        Assert.Equal(3, open);
        foreach (GameObject ego in unit.GetComponent<BossUnitCassian>().alterEgo)
        {
            Assert.True(ego.activeInHierarchy);
            Assert.Contains(LVManager.Inst.doorsPos, p => p.door != unit.door && p.door.doorIsOpen && p.creationPos.position == ego.transform.position);
        }
        // Shutting its own door first ends it and closes every door.
        Play.Shut(unit.door);
        Assert.False(unit.gameObject.activeSelf);
        foreach (DoorsPos p in LVManager.Inst.doorsPos) Assert.False(p.door.doorIsOpen);
        Play.Unhurt();

        Play.Shift("A1_Cassian1", 7);
        unit = Play.Visitor();
        Engine.Run(0.6f);
        int oxygen = GameManager.Inst.scanner.oxygen;
        DoorManager alterEgo = null;
        // Picks the last open door in list order that is not its own.
        foreach (DoorsPos p in LVManager.Inst.doorsPos) if (p.door.doorIsOpen && p.door != unit.door) alterEgo = p.door;
        Play.Shut(alterEgo);
        Play.Hurt("A1");
        // Oxygen must fall by at least half, rounded down: from 7, oxygen / 2 is 3 by integer
        // division, so the new value must be 4 or less.
        Assert.True(GameManager.Inst.scanner.oxygen <= oxygen - oxygen / 2);
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void ProKnockerAndShadowManHurtWhenTheirCountRunsOut()
    {
        Play.Shift("I1_ProKnocker", 2);
        UnitManager unit = Play.Visitor();
        Play.Knock(unit.door);
        while (!unit.inDoor) Engine.Step();
        Engine.Run(9.9f);
        Play.Unhurt();
        Engine.Run(0.2f);
        Play.Hurt("I1");
        Assert.False(unit.gameObject.activeSelf);
        Assert.False(GameManager.Inst.noTimer);

        Play.Shift("I2_ShadowMan", 2);
        unit = Play.Visitor();
        // ShadowMan needs no knock: it is unhurt at 9.9 s and hurt by 10.1 s after spawning.
        Engine.Run(9.9f);
        Play.Unhurt();
        Engine.Run(0.2f);
        Play.Hurt("I2");
        Assert.False(unit.gameObject.activeSelf);
    }
}
