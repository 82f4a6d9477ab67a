// The side room's units (J117) and the artworks (J118), in a day-2 shift with no door visitors; each
// kind plays its rule both ways.
using System;
using Stubs;
using UnityEngine;
using Xunit;

public class SideRoomTests
{
    static RadarUI Radar => EHWManager.Inst.targetRadarUI;
    /// <summary>
    /// Damage count taken when the shift starts; Hurt compares against it.
    /// </summary>
    static int dmg;

    // A day-2 shift, the door visitors held back, the side room's and the artworks' lists holding one kind
    // (the room's list as built when unit is null).
    static void Shift(string unit, string art = null)
    {
        Play.Shift(day: 2, hold: 0.7f);
        Play.Hover(null);
        // Clearing LVManager's creation holds back door visitors, and artwork spawning is on only
        // when an art kind is named.
        LVManager.Inst.creation = false;
        if (unit != null) Only(EHWManager.Inst.units.abnormalData, unit);
        if (art != null) Only(ArtWorkManager.Inst.artWork.abnormalData, art);
        ArtWorkManager.Inst.creation = art != null;
        dmg = GameManager.dmg;
    }

    static void Only(GameObject[] list, string name)
    {
        // Every slot is overwritten with the named entry, so any pick gives that kind; a name that
        // is not found fills the list with null.
        GameObject one = Array.Find(list, u => u.name == name);
        for (int i = 0; i < list.Length; i++) list[i] = one;
    }

    /// <summary>
    /// DoorBTN toggles the side-room door, so the same call both opens and shuts it.
    /// </summary>
    static void Door() => EHWDoorManager.Inst.DoorBTN();

    // Opens the side-room door, points at the room and plays until a new unit stands in it.
    static GameObject Room(string unit = null)
    {
        // The door is opened only if shut. The wait is for the newest child of creationPos to be
        // active, so a later call skips the unit already gone and returns the next one.
        if (unit != null) Shift(unit);
        if (EHWDoorManager.Inst.doorClose) Door();
        EHWManager.Inst.CursorOnEHW(true);
        Transform pos = EHWManager.Inst.creationPos;
        RunWhile(() => pos.childCount == 0 || !pos.GetChild(pos.childCount - 1).gameObject.activeSelf);
        Engine.Step();
        return pos.GetChild(pos.childCount - 1).gameObject;
    }

    // Plays until an artwork hangs, the pointer on it.
    static ArtWorkUnitManager Art()
    {
        ArtWorkUnitManager art = null;
        // The loop keeps looking until an active artwork exists, at most 900 frames.
        RunWhile(() => (art = UnityEngine.Object.FindObjectOfType<ArtWorkUnitManager>()) == null);
        Engine.Step();
        art.OnCursor(true);
        return art;
    }

    static void Hurt(int more, string message = "D1")
    {
        // Checks the hits since the shift began; the message is checked only when a hit is
        // expected, and defaults to "D1".
        Assert.Equal(dmg + more, GameManager.dmg);
        if (more > 0) Assert.Equal(message, GameOverManager.deathMessage);
    }

    /// <summary>
    /// Stops after 900 frames without failing, so the assert that follows is what reports a wait
    /// that never ended.
    /// </summary>
    static void RunWhile(Func<bool> go) { for (int f = 0; f < 900 && go(); f++) Engine.Step(); }

    [Fact]
    public void TheRoomAsBuiltSendsUnitAfterUnitAndACodeGoesWithItsUnit()
    {
        Shift(null);
        UnityEngine.Random.InitState(2);                            // the first unit a NonExistent
        var unit = Room().GetComponent<EHWUnitManager>();
        // A right click shows the code, and setting it then shutting the door removes the unit
        // within 3.2 s. Reopening after that does no harm, and the next Room returns a different
        // unit.
        Play.Click(1);
        Radar.SetCode(unit.workCode);
        Door();
        Engine.Run(3.2f);
        Assert.False(unit.gameObject.activeSelf);
        Door();
        Engine.Run(3.1f);
        Hurt(0);
        Assert.NotSame(unit.gameObject, Room());
    }

    [Fact]
    public void AWrongCodeAReopenedDoorOrAnOpenDoorWithACodeHurts()
    {
        var unit = Room("D1_EHWUnit").GetComponent<EHWUnitManager>();
        Play.Click(1);
        // The radar text starts with "AN.0-<color=".
        Assert.StartsWith("AN.0-<color=", Radar.codeText.text);
        // The right code with the door left open hurts after 3.1 s and resets the code to 0.
        Radar.SetCode(unit.workCode);
        Engine.Run(3.1f);
        Hurt(1);
        Assert.Equal(0, RadarUI.workCode);

        // Shutting the door for a second and reopening it hurts and removes the unit.
        Radar.SetCode(unit.workCode);
        Door();
        Engine.Run(1f);
        Door();
        Engine.Step();
        Hurt(2);
        Assert.False(unit.gameObject.activeSelf);

        unit = Room().GetComponent<EHWUnitManager>();
        Play.Click(1);
        // For codes 1 to 6, code % 6 + 1 is the next code and is never the unit's own: 6 gives 1,
        // 2 gives 3. Shutting the door on it hurts at once.
        Radar.SetCode(unit.workCode % 6 + 1);
        Door();
        Engine.Step();
        Hurt(3);
        Assert.False(unit.gameObject.activeSelf);
    }

    [Fact]
    public void AbaddonCloneHurtsWhenItsTimerEndsAndLeavesOnItsCodeWhileImagining()
    {
        GameObject clone = Room("D1_AbaddonClone");
        // Left alone, the clone hurts after 5.1 s and leaves.
        Engine.Run(5.1f);
        Hurt(1);
        Assert.False(clone.activeSelf);

        clone = Room();
        Play.Click(1);
        // With its code set and the door shut, imagining removes it with no extra hit.
        Radar.SetCode(clone.GetComponent<EHWUnitManager>().workCode);
        Door();
        EyeManager.Inst.Imagination(true);
        Engine.Step();
        Assert.False(clone.activeSelf);
        Hurt(1);
    }

    [Fact]
    public void EchoUnradarKnocksOnARightClickAndHurtsOnlyWhileArmed()
    {
        var echo = Room("D1_EchoUnradar").GetComponent<EchoUnradar>();
        // The echo has code 0, and a right click right after it appears only knocks; it then
        // leaves unharmed.
        Assert.Equal(0, echo.GetComponent<EHWUnitManager>().workCode);
        Play.Click(1);
        Assert.True(Play.Printed("sound: knock"));
        RunWhile(() => echo.gameObject.activeSelf);
        Hurt(0);

        echo = Room().GetComponent<EchoUnradar>();
        // After 2 s the echo is armed, and a right click hurts and removes it.
        Engine.Run(2f);
        Play.Click(1);
        Hurt(1);
        Assert.False(echo.gameObject.activeSelf);
    }

    [Fact]
    public void RandomCoderFixesItsCodeAfter40TicksThenHurtsIfTheDoorStaysOpen()
    {
        var coder = Room("D1_RandomCoder").GetComponent<RandomCoder>();
        Play.Click(1);
        // After 40 code changes and 3.4 s more with the door open there is no hit yet; the hit
        // comes when the unit leaves.
        RunWhile(() => coder.codeCount < 40);
        Engine.Run(3.4f);
        Hurt(0);
        RunWhile(() => coder.gameObject.activeSelf);
        Hurt(1);

        coder = Room().GetComponent<RandomCoder>();
        Play.Click(1);
        RunWhile(() => coder.codeCount < 40);
        Engine.Step();
        int code = coder.GetComponent<EHWUnitManager>().workCode;
        // Codes 1 to 6 index the string at code - 1, so code 1 expects the text to end with its
        // first letter.
        Assert.EndsWith("ROYGBP"[code - 1].ToString(), Radar.codeText.text);
        // With the fixed code set and the door shut, the unit leaves within 3.2 s with no extra
        // hit.
        Radar.SetCode(code);
        Door();
        Engine.Run(3.2f);
        Assert.False(coder.gameObject.activeSelf);
        Hurt(1);
    }

    [Fact]
    public void NonExistentsFuseBurnsOnlyWhileTheDoorIsOpen()
    {
        GameObject unit = Room("D1_NonExistent");
        Play.Click(1);
        Engine.Run(2f);
        Radar.SetCode(unit.GetComponent<EHWUnitManager>().workCode);
        Door();
        Engine.Run(2.5f);                                           // 4.5 s since the right click
        Assert.True(unit.activeSelf);
        Engine.Run(0.6f);                                           // gone on its code
        Assert.False(unit.activeSelf);
        Hurt(0);

        unit = Room();
        Play.Click(1);
        // With the door left open, the fuse ends in a hit and the camera moves to x = -500.
        RunWhile(() => unit.activeSelf);
        Hurt(1);
        Assert.Equal(-500f, Camera.main.transform.position.x, 0);
    }

    [Fact]
    public void NeckOpenerCountsClicksOnTheOpenRoomAndHurtsOnTheFourth()
    {
        Room("D7_NeckOpener");
        // The first door call shuts the room; the two clicks made while it is shut are not
        // counted.
        Door();
        Play.Click(1);
        Play.Click(0);
        // Reopened, three clicks do no harm, and the fourth hurts with D7.
        Door();
        Play.Click(0);
        Play.Click(1);
        Play.Click(0);
        Hurt(0);
        Play.Click(1);
        Hurt(1, "D7");
        Assert.True(Radar.gameObject.activeSelf);                   // its code shown after the click
    }

    [Fact]
    public void TheMissingPosterNeedsASecondRightClickAfterItsRevealAndRearmsTheArtworks()
    {
        GameObject poster = Room("EHWPoster");
        // The first right click shows its name; the second is the reveal.
        Play.Click(1);
        Assert.StartsWith("Missing Poster", Radar.codeText.text);
        Play.Click(1);
        Engine.Run(0.7f);
        Door();
        Engine.Step();
        // Right after the door is shut and reopened, a right click gives no point. One 0.1 s later
        // takes the poster, scores 1 and re-arms the artworks.
        Door();
        Play.Click(1);
        Assert.Equal(0, GameManager.Inst.point);
        Engine.Run(0.1f);
        Play.Click(1);
        Assert.Equal(1, GameManager.Inst.point);
        Assert.False(poster.activeSelf);
        Assert.True(ArtWorkManager.Inst.creation);
    }

    [Fact]
    public void TheFakePosterLeavesWhenTheDoorClosesAndHurtsWhenTaken()
    {
        GameObject poster = Room("D7_EHWFakePoster");
        Play.Click(1);
        // Shutting the door removes the fake with no hit.
        Door();
        Engine.Step();
        Assert.False(poster.activeSelf);
        Hurt(0);

        poster = Room();
        // Taking it with two right clicks 0.7 s apart hurts with D7 and takes the point back to 0.
        GameManager.Inst.point = 1;
        Play.Click(1);
        Engine.Run(0.7f);
        Play.Click(1);
        Hurt(1, "D7");
        Assert.Equal(0, GameManager.Inst.point);
    }

    [Fact]
    public void ErrorDoorSlamsTheDoorAndHurtsOnOpeningOrUnlessImaginedAfterItsCheck()
    {
        ErrorDoor Slam(int id)
        {
            // The unit's arrival leaves the door shut. The id is set afterwards to choose how it
            // acts.
            var door = Room("D1_ErrorDoor").GetComponent<ErrorDoor>();
            Assert.True(EHWDoorManager.Inst.doorClose);
            door.id = id;
            return door;
        }
        ErrorDoor err = Slam(0);
        // With id 0, opening the door prints that text, hurts, removes the unit and frees the
        // room.
        Door();
        Engine.Step();
        Assert.True(Play.Printed("Stand Alone Windows"));
        Hurt(1);
        Assert.False(err.gameObject.activeSelf);
        Assert.True(EHWManager.Inst.creation);                      // the room free for the next unit

        err = Slam(1);
        // With id 1, opening the door removes the unit with no hit.
        Door();
        Engine.Step();
        Assert.False(err.gameObject.activeSelf);
        Hurt(0);

        err = Slam(0);
        // Imagining right away is too early: the unit is still there 2.1 s later, and a second
        // imagining then removes it with no hit.
        EyeManager.Inst.Imagination(true);
        Engine.Step();
        EyeManager.Inst.Imagination(false);
        Engine.Run(2.1f);
        Assert.True(err.gameObject.activeSelf);
        EyeManager.Inst.Imagination(true);
        Engine.Step();
        Assert.False(err.gameObject.activeSelf);
        Hurt(0);

        err = Slam(0);
        // Left alone for 6.1 s, the id 0 door hurts.
        Engine.Run(6.1f);
        Hurt(1);
    }

    // Drags the artwork level from 2 units to its right and lets go, then points at it again.
    static void Level(ArtWorkUnitManager art)
    {
        art.OnCursor(false);
        // The tilt is mapped into -180..180 so that the drag direction matches its sign.
        float tilt = art.transform.rotation.eulerAngles.z;
        if (tilt > 180f) tilt -= 360f;
        Vector3 p = Camera.main.WorldToScreenPoint(art.transform.position + new Vector3(2f, 0f, 0f));
        Engine.MousePosition = p;
        Engine.Step();
        Engine.SetMouseButton(0, true);
        Engine.Step();
        // The drag is -tilt / 0.2 pixels sideways: a 10° tilt is undone by dragging 50 px left.
        Engine.MousePosition = p + new Vector3(-tilt / 0.2f, 0f, 0f);
        Engine.Step();
        Engine.SetMouseButton(0, false);
        Engine.Step();
        art.OnCursor(true);
    }

    static void DoubleClick() { Play.Click(0); Play.Click(0); }

    [Fact]
    public void ErrorArtworkLeftCrookedOrWithFewerThanThreeBarsHurtsAndLevelledAndBarredDoesNot()
    {
        Shift("EHWPoster", "D1_ErrorArtwork");
        // Double-clicking an untouched artwork removes it and costs two hits.
        ArtWorkUnitManager art = Art();
        DoubleClick();
        Assert.False(art.gameObject.activeSelf);
        Hurt(2);

        art = Art();
        Play.Click(1);
        Assert.Equal("AN.\n<죽어>", Radar.codeText.text);
        // A 2.1 s hold adds three bars. After levelling, the double click removes the artwork with
        // no further hit.
        Play.Hold(0, 2.1f);
        Assert.Equal(3, art.damaged);
        Level(art);
        Assert.Equal(0f, art.transform.rotation.eulerAngles.z);
        DoubleClick();
        Assert.False(art.gameObject.activeSelf);
        Hurt(2);
    }

    [Fact]
    public void DoNotTouchMeHurtsAndAddsTwoMinutesOnlyForAKeyWhileArmed()
    {
        Shift("EHWPoster", "D1_DoNotTouchMe");
        ArtWorkUnitManager art = Art();
        // A key pressed as soon as it hangs does no harm, and the artwork leaves by itself.
        Play.Key(KeyCode.Space);
        RunWhile(() => art.gameObject.activeSelf);
        Hurt(0);

        var touch = Art().GetComponent<DoNotTouchMe>();
        // After 2 s it is armed: a key hurts, adds two minutes and removes it.
        Engine.Run(2f);
        float minute = GameManager.Inst.Minute;
        Play.Key(KeyCode.Space);
        Hurt(1);
        Assert.Equal(minute + 2f, GameManager.Inst.Minute);
        Assert.False(touch.gameObject.activeSelf);
    }

    [Fact]
    public void LongTimeNoLifeHurtsOnEveryFourthKeyAndAfterFourSecondsUnlessImagined()
    {
        Shift("EHWPoster", "D1_LongTimeNoLife");
        ArtWorkUnitManager art = Art();
        // Three keys do no harm and the fourth hurts. Imagining then removes the artwork with no
        // extra hit.
        for (int i = 0; i < 3; i++) Play.Key(KeyCode.Space);
        Hurt(0);
        Play.Key(KeyCode.Space);
        Hurt(1);
        EyeManager.Inst.Imagination(true);
        Engine.Step();
        EyeManager.Inst.Imagination(false);
        Assert.False(art.gameObject.activeSelf);
        Hurt(1);

        art = Art();
        // Left alone for 4.1 s, it hurts and grows to x-scale 3, then leaves with no further hit.
        Engine.Run(4.1f);
        Hurt(2);
        Assert.Equal(3f, art.transform.localScale.x);
        RunWhile(() => art.gameObject.activeSelf);
        Hurt(2);
    }

    [Fact]
    public void YourPosterCostsAPointForEachBarAndItsRemovalButLeavesFreeWhenTheDoorCloses()
    {
        Shift("EHWPoster", "D1_YourPoster");
        // This door call opens the room, so the later call shuts it.
        Door();
        GameManager.Inst.point = 2;
        ArtWorkUnitManager art = Art();
        Play.Click(1);
        Assert.Equal("AN.\n포스터", Radar.codeText.text);
        // A 0.7 s hold costs one point and one hit.
        Play.Hold(0, 0.7f);
        Assert.Equal(1, GameManager.Inst.point);
        Hurt(1);
        // Shutting the door removes the artwork with no further cost.
        Door();
        Engine.Step();
        Assert.False(art.gameObject.activeSelf);
        Hurt(1);

        Door();
        art = Art();
        // With the room open again, the double click removes the artwork, takes the last point and
        // costs a hit.
        DoubleClick();
        Assert.False(art.gameObject.activeSelf);
        Assert.Equal(0, GameManager.Inst.point);
        Hurt(2);
    }
}
