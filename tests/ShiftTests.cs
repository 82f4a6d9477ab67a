// The shift (J32-J48, J77): doors, knocking, the camera and the flashlight, visitors, posters and coins
// spawning and collected, HP, oxygen, the fan, the clock, the minute ambience, the logs, the manual, the
// eye check, the day's environment and the easter eggs, played through the start's scene.
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

public class ShiftTests
{
    // Play.Shift with door 0 held 0.7 s, the pointer then off the doors.
    static void Shift(int day)
    {
        Play.Shift(day: day, hold: 0.7f);
        Play.Hover(null);
    }

    static void Open(int i) => Play.Open(Play.Door(i));

    static void Close(int i)
    {
        Play.Click(0);
        Play.Door(i).ReadyMain(false);
    }

    [Fact]
    public void ADoorOpensAfterAHoldClosesOnAClickAndShutsItselfAfter11Seconds()
    {
        // Day 2 starts the game at once, which the first assert confirms before any door is
        // touched.
        Shift(2);
        Assert.True(GameManager.startGame);
        DoorManager door = Play.Door(1);
        // The statistic is read first so the later check is a delta: one count for the open and
        // one for the close make it plus 2.
        int counted = StatisticsManager.Inst.statData.doorOpenClosed;
        door.ReadyMain(true);
        // A 0.3 s hold is too short to open the door; the separate 0.7 s hold after it is enough.
        Play.Hold(0, 0.3f);
        Assert.False(door.doorIsOpen);

        Play.Hold(0, 0.7f);
        Assert.True(door.doorIsOpen);
        Assert.True(door.sideDoor.activeSelf);
        Play.Click(0);
        Assert.False(door.doorIsOpen);
        Assert.False(door.sideDoor.activeSelf);
        Assert.Equal(counted + 2, StatisticsManager.Inst.statData.doorOpenClosed);

        // Reopened, then the door's ready state is cleared: it is still open at 10.5 s and shut by
        // 11.5 s, which puts its self-close between the two.
        Play.Hold(0, 0.7f);
        door.ReadyMain(false);
        Engine.Run(10.5f);
        Assert.True(door.doorIsOpen);
        Engine.Run(1f);
        Assert.False(door.doorIsOpen);
    }

    [Fact]
    public void LockedDoorsAndPausedTimeKeepTheMouseOut()
    {
        Shift(2);
        DoorManager door = Play.Door(2);
        door.ReadyMain(true);
        // doorNoOpen blocks opening by a hold.
        door.doorNoOpen = true;
        Play.Hold(0, 1f);
        Assert.False(door.doorIsOpen);

        door.doorNoOpen = false;
        // noDoor blocks the hold too, but Door(true) still opens the door directly, and a left
        // click then fails to shut it.
        door.noDoor = true;
        Play.Hold(0, 1f);
        Assert.False(door.doorIsOpen);
        door.Door(true);
        Assert.True(door.doorIsOpen);
        Play.Click(0);
        Assert.True(door.doorIsOpen);
        // Shut by Door(false) before noDoor is cleared, so the time-scale check starts from a
        // closed door.
        door.Door(false);

        door.noDoor = false;
        // With time paused, a full 1 s hold does nothing; the same hold opens the door once the
        // scale is back to 1.
        Time.timeScale = 0f;
        Play.Hold(0, 1f);
        Assert.False(door.doorIsOpen);
        Time.timeScale = 1f;
        Play.Hold(0, 1f);
        Assert.True(door.doorIsOpen);
        // doorNoOpen also keeps Door(false) from shutting an open door.
        door.doorNoOpen = true;
        door.Door(false);
        Assert.True(door.doorIsOpen);
    }

    [Fact]
    public void ARightClickOnAClosedDoorKnocksForHalfASecond()
    {
        Shift(2);
        DoorManager door = Play.Door(2);
        door.ReadyMain(true);
        // Cleared so that Printed only sees output from the knock below.
        Engine.Lines.Clear();
        int knocks = StatisticsManager.Inst.statData.knockNumber;
        // The right button is down for exactly one frame; that single Step registers the knock.
        Engine.SetMouseButton(1, true);
        Engine.Step();
        Engine.SetMouseButton(1, false);
        Assert.True(door.knocking);
        Assert.True(Play.Printed("sound: knock"));
        Assert.Equal(knocks + 1, StatisticsManager.Inst.statData.knockNumber);
        // After 0.6 s the knock has ended, so it lasts no more than that.
        Engine.Run(0.6f);
        Assert.False(door.knocking);

        // With the door held open, a right click plays no knock: knocking needs a closed door.
        Play.Hold(0, 0.7f);
        Engine.Lines.Clear();
        Play.Click(1);
        Assert.False(Play.Printed("sound: knock"));
    }

    [Fact]
    public void TheCameraFollowsThePointerAndZoomsInWhileADoorIsOpen()
    {
        Shift(2);
        Camera cam = Camera.main;
        // After a second at rest the view size is 11, the unzoomed value the end of the test
        // returns to.
        Engine.Run(1f);
        Assert.Equal(11f, cam.orthographicSize, 1);

        // The pointer is 10 world units right of the camera, but the target stops at 8.5, and
        // after 3 s the camera has caught up to it.
        Engine.MousePosition = cam.WorldToScreenPoint(new Vector3(cam.transform.position.x + 10f, cam.transform.position.y, 0f));
        Engine.Run(3f);
        Assert.Equal(8.5f, CameraManager.Inst.target.x);
        Assert.Equal(8.5f, cam.transform.position.x, 1);
        Assert.InRange(GameManager.Inst.rectPos.localPosition.x, 4.8f, 5f);

        // An offset of (-4, +5) from the camera gives a target of (-3, 3), so the target is not
        // simply the pointer's world position.
        Engine.MousePosition = cam.WorldToScreenPoint(new Vector3(cam.transform.position.x - 4f, cam.transform.position.y + 5f, 0f));
        Engine.Run(1f);
        Assert.Equal(new Vector2(-3f, 3f), CameraManager.Inst.target);

        // An open door zooms the view to 9 within half a second; closing it returns the view to
        // 11.
        Open(1);
        Engine.Run(0.5f);
        Assert.Equal(9f, cam.orthographicSize, 1);
        Close(1);
        Engine.Run(0.5f);
        Assert.Equal(11f, cam.orthographicSize, 1);
    }

    [Fact]
    public void TheFlashlightFollowsThePointerOutsideTheLobbyAndItsButtonSwitchesIt()
    {
        // The scene is started from a fresh save rather than through Shift, so no door has been
        // held yet.
        Play.NewSave(2);
        Play.Start();
        Transform light = GameManager.Inst.flashlight;
        Open(0);
        Engine.MousePosition = Camera.main.WorldToScreenPoint(new Vector3(4f, -2f, 0f));
        // While door 0 is open, the light sits on that door's position even though the pointer is
        // elsewhere.
        Engine.Run(1.6f);
        Assert.Equal(Play.Door(0).transform.position, light.position);
        Close(0);

        // Once the door is shut, the light moves to the pointer's world position, compared to one
        // decimal place.
        Engine.MousePosition = Camera.main.WorldToScreenPoint(new Vector3(4f, -2f, 0f));
        Engine.Run(0.5f);
        Vector3 target = Camera.main.ScreenToWorldPoint(Engine.MousePosition);
        Assert.Equal(target.x, light.position.x, 1);
        Assert.Equal(target.y, light.position.y, 1);

        // SetLight toggles: the first call hides the light and the second shows it again.
        GameManager.Inst.SetLight();
        Assert.False(light.gameObject.activeSelf);
        GameManager.Inst.SetLight();
        Assert.True(light.gameObject.activeSelf);
    }

    // The scanner opens doors for coins and knocks on its own; tests that count on shut doors send it off,
    // as a day without it (day 0) has it.
    static void NoScanner() => GameManager.Inst.scanner.gameObject.SetActive(false);

    // The day's unit list holding only the outsider (E1): it waits quietly until its door is knocked on.
    static void OnlyOutsiders()
    {
        LVManager.Inst.units = Wiring.Units(LVManager.Inst.unitsData[0].abnormalData[0]);
    }

    [Fact]
    public void AVisitorComesBehindADoorWhenTheTimerRunsOutAndTheNextWaitsUntilItLeaves()
    {
        Shift(2);
        NoScanner();
        OnlyOutsiders();
        LVManager lv = LVManager.Inst;
        // The first creation timer on day 2 falls between 7.5 and 10 s.
        Assert.InRange(lv.creationTimer, 7.5f, 10f);

        // The creation timer does not move at all during 3 s with a door open.
        Open(1);
        float timer = lv.creationTimer;
        Engine.Run(3f);
        Assert.Equal(timer, lv.creationTimer);
        Close(1);

        // Run to 0.2 s short of the timer, nothing has spawned; 0.4 s more crosses it and a
        // visitor appears.
        Engine.Run(lv.creationTimer - 0.2f);
        Assert.Null(GameManager.Inst.units);
        Engine.Run(0.4f);
        GameObject visitor = GameManager.Inst.units;
        Assert.NotNull(visitor);
        UnitManager unit = visitor.GetComponent<UnitManager>();
        // The visitor is parented to its own door's creationPos, and that door's unitInDoor points
        // back to it.
        int at = System.Array.FindIndex(lv.doorsPos, p => p.door == unit.door);
        Assert.Same(lv.doorsPos[at].creationPos, visitor.transform.parent);
        Assert.Same(unit, unit.door.unitInDoor);
        Assert.False(lv.creation);
        Assert.Equal(1, GameManager.creationUnit);

        // No second visitor comes in 6 s while the first one stays.
        Engine.Run(6f);
        Assert.Equal(1, GameManager.creationUnit);

        // A knock on the visitor's door, then 8.2 s: the visitor is gone, the door is empty and
        // creation is re-armed, so the next timer brings visitor 2.
        unit.door.ReadyMain(true);
        Play.Click(1);
        unit.door.ReadyMain(false);
        Engine.Run(8.2f);
        Assert.False(visitor.activeSelf);
        Assert.Null(unit.door.unitInDoor);
        Assert.True(lv.creation);
        Engine.Run(lv.creationTimer + 0.1f);
        Assert.Equal(2, GameManager.creationUnit);
    }

    [Fact]
    public void ClicksAtTheLastSecondPutTheVisitorOffAndHoldingRightHurriesIt()
    {
        Shift(2);
        NoScanner();
        LVManager lv = LVManager.Inst;
        // A left click with 0.9 s left pushes the timer up to about 1.1 s.
        lv.creationTimer = 0.9f;
        Play.Click(0);
        Assert.InRange(lv.creationTimer, 1.1f, 1.15f);

        // Holding the right button for 0.5 s takes a timer of 5 down to 1.5 or less, far more than
        // the 0.5 s that passed.
        lv.creationTimer = 5f;
        Engine.SetMouseButton(1, true);
        Engine.Run(0.5f);
        Engine.SetMouseButton(1, false);
        Assert.InRange(lv.creationTimer, 0.9f, 1.5f);
    }

    // The timer set by a spawn, for each of n spawns forced in a row (the visitor sent away at once).
    static float[] SpawnTimers(int n)
    {
        // Each pass sets the timer just above zero so that the next Step spawns. The timer read
        // afterwards is the freshly drawn one. GameManager.Inst.units must then hold the new
        // visitor for SetActive to work.
        var timers = new float[n];
        for (int i = 0; i < n; i++)
        {
            LVManager.Inst.creationTimer = 0.001f;
            Engine.Step();
            timers[i] = LVManager.Inst.creationTimer;
            GameManager.Inst.units.SetActive(false);
        }
        return timers;
    }

    [Fact]
    public void SpawnTimersFollowTheDayTheModeAndTheFan()
    {
        // Day 5 in normal mode: all 8 timers fall between 2 and 3 s.
        Shift(5);
        OnlyOutsiders();
        Assert.All(SpawnTimers(8), t => Assert.InRange(t, 2f, 3f));

        // Hard mode widens the range to 2–5 s, and at least one of the 8 draws must be above 3.
        GameManager.Inst.gameModes = GameManager.mode.hard;
        float[] hard = SpawnTimers(8);
        Assert.All(hard, t => Assert.InRange(t, 2f, 5f));
        Assert.Contains(hard, t => t > 3f);

        GameManager.Inst.gameModes = GameManager.mode.normal;
        // With the fan on in normal mode, each timer is exactly 1.2 or 1.8.
        GameManager.Inst.fan.SetActive(true);
        Assert.All(SpawnTimers(8), t => Assert.Contains(t, new[] { 1.2f, 1.8f }));
    }

    [Fact]
    public void PostersOrItemBoxesAndCoinsComeBehindClosedDoorsOnTheirTimers()
    {
        Shift(2);
        RouletteManager roulette = RouletteManager.Inst;
        // The poster list is emptied, and the coin timer is set to 100 so it cannot fire during
        // the poster checks.
        GameManager.Inst.posters.Clear();
        roulette.creationTimer2 = 100f;
        Assert.True(roulette.creation);
        Assert.True(roulette.creation2);

        // The poster timer stands still while the left button is held.
        Engine.SetMouseButton(0, true);
        float timer = roulette.creationTimer;
        Engine.Run(1f);
        Assert.Equal(timer, roulette.creationTimer);
        Engine.SetMouseButton(0, false);

        // One second with the right button held takes the timer from 3 to between 0.3 and 0.4, and
        // nothing spawns yet.
        roulette.creationTimer = 3f;
        Engine.SetMouseButton(1, true);
        Engine.Run(1f);
        Engine.SetMouseButton(1, false);
        Assert.InRange(roulette.creationTimer, 0.3f, 0.4f);
        Assert.Empty(GameManager.Inst.posters);

        roulette.creationTimer = 0.001f;
        Engine.Step();
        // The spawn is either a non-coin poster listed in its door's itemInDoor or an item box
        // listed in itemBoxInDoor. Its door is found by matching its parent against each door's
        // creationPos.
        GameObject spawned = Assert.Single(GameManager.Inst.posters);
        Assert.False(roulette.creation);
        DoorManager door = LVManager.Inst.doorsPos.First(p => p.creationPos == spawned.transform.parent).door;
        PosterManager poster = spawned.GetComponent<PosterManager>();
        if (poster != null)
        {
            Assert.False(poster.coin);
            Assert.Contains(poster, door.itemInDoor);
        }
        else
        {
            Assert.NotNull(spawned.GetComponent<ItemBoxManager>());
            Assert.Contains(spawned, door.itemBoxInDoor);
        }

        // The coin timer adds a coin poster as the second list entry and redraws itself between 4
        // and 6 s.
        roulette.creationTimer2 = 0.001f;
        Engine.Step();
        Assert.Equal(2, GameManager.Inst.posters.Count);
        Assert.True(GameManager.Inst.posters[1].GetComponent<PosterManager>().coin);
        Assert.InRange(roulette.creationTimer2, 4f, 6f);
    }

    [Fact]
    public void InTrainingEverySpawnIsAPoster()
    {
        Shift(0);
        Play.Key(KeyCode.LeftShift);
        RouletteManager roulette = RouletteManager.Inst;
        // Creation is re-armed by hand each pass because a spawn clears it; all ten spawns must be
        // non-coin posters.
        for (int i = 0; i < 10; i++)
        {
            roulette.creation = true;
            roulette.creationTimer = 0.001f;
            roulette.creationTimer2 = 100f;
            Engine.Step();
            Assert.False(roulette.creation);
            PosterManager poster = GameManager.Inst.posters.Last().GetComponent<PosterManager>();
            Assert.NotNull(poster);
            Assert.False(poster.coin);
        }
    }

    // A poster (or coin) spawned at once, as the timer does at 0.
    static PosterManager Spawn(bool coin)
    {
        // The poster is taken from the list before the Step, so the new entry is the one returned.
        RouletteManager.Inst.createPoster(false, coin);
        PosterManager p = GameManager.Inst.posters.Last().GetComponent<PosterManager>();
        Engine.Step();
        return p;
    }

    [Fact]
    public void ARightClickIntoTheOpenDoorTakesThePosterAndTheCoin()
    {
        Shift(2);
        PosterManager poster = Spawn(false);
        // Creation is cleared by hand so the test can check that collecting the poster re-arms it.
        RouletteManager.Inst.creation = false; // as after a spawn: the collected poster re-arms it
        Open(poster.door.doorID);
        Assert.True(CursorManager.itemGet);
        Engine.Lines.Clear();
        // A right click into the open door takes the poster: the point count becomes 1, "1 / 15"
        // is shown, and the poster leaves both its door's list and the poster list.
        Play.Click(1);
        Assert.Equal(1, GameManager.Inst.point);
        Assert.Contains("1 / 15", Texts());
        Assert.True(Play.Printed("sound: poster"));
        Assert.False(poster.gameObject.activeSelf);
        Assert.DoesNotContain(poster, poster.door.itemInDoor);
        Assert.DoesNotContain(poster.gameObject, GameManager.Inst.posters);
        Assert.True(RouletteManager.Inst.creation);
        Close(poster.door.doorID);

        // A coin taken the same way adds to coin and shows "$1".
        PosterManager coin = Spawn(true);
        Open(coin.door.doorID);
        Play.Click(1);
        Assert.Equal(1, GameManager.Inst.coin);
        Assert.Contains("$1", Texts());
        Close(coin.door.doorID);

        coin = Spawn(true);
        // GetItem collects a coin directly, without any door or click.
        coin.GetItem();
        Assert.Equal(2, GameManager.Inst.coin);
        Assert.False(coin.gameObject.activeSelf);
    }

    [Fact]
    public void APosterSeenAndLeftBehindAClosedDoorIsGone()
    {
        Shift(2);
        PosterManager poster = Spawn(false);
        RouletteManager.Inst.creation = false;
        // Opening and then closing the door, with no click in between, removes the poster on the
        // next frame: no point is scored, and creation is re-armed.
        Open(poster.door.doorID);
        Close(poster.door.doorID);
        Engine.Step();
        Assert.False(poster.gameObject.activeSelf);
        Assert.Equal(0, GameManager.Inst.point);
        Assert.True(RouletteManager.Inst.creation);
    }

    // Every shown text.
    static string Texts() => string.Join("\n",
        Object.FindObjectsOfType<TMPro.TMP_Text>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.text));

    [Fact]
    public void DamageCostsAnHpInNormalModeAllInHardModeAndNoneInPeacefulMode()
    {
        Shift(2);
        NoScanner();
        GameManager gm = GameManager.Inst;
        int oxygen = gm.oxygen;
        RectTransform hilight = GameManager.manual.manualHilight, e1 = (RectTransform)GameManager.manual._ManualLogTexts[0].transform;
        hilight.offsetMax = e1.offsetMin = new Vector2(-4, -30);   // the highlight's own size, the entry's place in its list
        // The death message names the manual entry whose place the highlight moves to: its parent
        // becomes the object named E1.
        GameOverManager.deathMessage = "E1";
        gm.DamageType(0);
        Engine.Step();
        Assert.Equal(Vector2.zero, hilight.offsetMax);   // fitted to the entry, which keeps its place
        Assert.Equal(new Vector2(-4, -30), e1.offsetMin);
        // Going from 3 HP to 2 turns off the first bar and leaves the other two on.
        Assert.Equal(2f, gm.HP);
        Assert.Equal(new[] { false, true, true }, gm.HPBar.Select(b => b.activeSelf));
        // One hit also costs between 10 and 22 oxygen.
        Assert.InRange(oxygen - gm.oxygen, 10, 22);
        Assert.Equal(1, GameManager.dmg);
        Assert.Equal("E1", GameManager.manual.manualHilight.parent.name);
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "DamageFilter(Clone)");

        // In peaceful mode a hit leaves HP at 2.
        gm.gameModes = GameManager.mode.peacefull;
        gm.DamageType(0);
        Assert.Equal(2f, gm.HP);

        // In hard mode one hit takes HP to 0, hides every bar and shows the game-over UI.
        gm.gameModes = GameManager.mode.hard;
        gm.DamageType(0);
        Engine.Step();
        Assert.Equal(0f, gm.HP);
        Assert.All(gm.HPBar, b => Assert.False(b.activeSelf));
        Assert.True(GameOverManager.Inst.gameOverUI.activeSelf);
    }

    [Fact]
    public void TheMiddleButtonShowsTheHpBarsForAWhile()
    {
        Shift(2);
        GameObject bars = ((Animator)Wiring.Get(GameManager.Inst, "HPBarAnim")).gameObject;
        // After 4.6 s into the shift the bars are hidden; a middle click shows them, and after
        // another 4.6 s they are hidden again.
        Engine.Run(4.6f);
        Assert.False(bars.activeSelf);
        Play.Click(2);
        Assert.True(bars.activeSelf);
        Engine.Run(4.6f);
        Assert.False(bars.activeSelf);
    }

    [Fact]
    public void OxygenDrainsEachSecondAndBelowMinus10ItHurtsEverySecond()
    {
        Shift(2);
        NoScanner();
        GameManager gm = GameManager.Inst;
        int oxygen = gm.oxygen;
        // Oxygen falls by 1 to 10 over 5 s, and the current value is shown with a percent sign.
        Engine.Run(5f);
        Assert.InRange(oxygen - gm.oxygen, 1, 10);
        Assert.Contains(gm.oxygen + "%", Texts());

        // Below -10 the display reads "0%", and the death message becomes NoOxygen. After 1.05 s
        // HP is still 2; a hit lands within the next second, taking it to 1.
        gm.oxygen = -11;
        Engine.Run(1.05f);
        Assert.Contains("0%", Texts());
        Assert.Equal("NoOxygen", GameOverManager.deathMessage);
        Assert.Equal(2f, gm.HP);
        Engine.Run(1f);
        Assert.Equal(1f, gm.HP);
    }

    [Fact]
    public void OnDay1TheScannersLowOxygenIsLogged()
    {
        Shift(1);
        // Left Shift is pressed before the start is checked; after that, scanner oxygen at 15 adds
        // one log within about a second.
        Play.Key(KeyCode.LeftShift);
        Assert.True(GameManager.startGame);
        NoScanner();
        GameManager gm = GameManager.Inst;
        int logs = gm.logBoxtr.childCount;
        gm.scanner.oxygen = 15;
        Engine.Run(1.05f);
        Assert.Equal(logs + 1, gm.logBoxtr.childCount);
        Assert.Equal(LocalizationDrop.Inst.UiText.GetLocalizedValue("OxygenLog"),
            gm.logBoxtr.GetChild(logs).GetComponentInChildren<TMPro.TMP_Text>().text);
    }

    [Fact]
    public void TheRefillGaugeCountsDownThenRefillsOxygenOrHp()
    {
        Shift(2);
        NoScanner();
        GameManager gm = GameManager.Inst;
        gm.oxygen = 40;
        // Both refill selectors are set to 0, so this refill targets the player's oxygen.
        gm.refilID = gm.refilPlayer = 0;
        gm.refilOxygenGage.SetActive(gm.oxygenPlus = true);
        Engine.Run(1f);
        // After 1 s the gauge shows a reading of 3.xx or 4.xx seconds, so it counts down from
        // about 5.
        Assert.Matches(@"^[34]\.\d\ds$", ((TMPro.TMP_Text)Wiring.Get(gm, "refilOxygenGageText")).text);
        Engine.Run(4.1f);
        // After about 5.1 s oxygen is refilled to 98–100, and the flag and gauge both switch off.
        Assert.InRange(gm.oxygen, 98, 100);
        Assert.False(gm.oxygenPlus);
        Assert.False(gm.refilOxygenGage.activeSelf);

        gm.scanner.oxygen = 10;
        // refilPlayer 1 sends the refill to the scanner's oxygen instead.
        gm.refilPlayer = 1;
        gm.oxygenPlus = true;
        Engine.Run(5.1f);
        Assert.InRange(gm.scanner.oxygen, gm.scanner.oxygenMax - 2, gm.scanner.oxygenMax);

        // After PlusHP at 2 HP the first bar is off. Refill id 1 then brings HP to 3 and turns
        // that bar back on.
        gm.HP = 2f;
        gm.PlusHP();
        Assert.False(gm.HPBar[0].activeSelf);
        gm.refilID = 1;
        gm.oxygenPlus = true;
        Engine.Run(5.1f);
        Assert.Equal(3f, gm.HP);
        Assert.True(gm.HPBar[0].activeSelf);
    }

    [Fact]
    public void FromDay4TheFanAndGasComeOnAtHalfTheGoal()
    {
        Shift(3);
        GameManager gm = GameManager.Inst;
        // On day 3, reaching half the goal does not start the fan.
        gm.point = gm.pointMax / 2;
        Engine.Step();
        Assert.False(gm.fan.activeSelf);

        // A new shift replaces the managers, so gm is fetched again. On day 4 the switch lies
        // between 12 points (off) and 13 (fan and gas on).
        Shift(4);
        gm = GameManager.Inst;
        gm.point = 12;
        Engine.Step();
        Assert.False(gm.fan.activeSelf);
        gm.point = 13;
        Engine.Step();
        Assert.True(gm.fan.activeSelf);
        Assert.True(gm.gas.activeSelf);
    }

    [Fact]
    public void TheClockCountsTheShiftUnlessItIsStopped()
    {
        Shift(2);
        GameManager gm = GameManager.Inst;
        // 2.05 s into the shift the clock reads 00:00:02.
        Engine.Run(2.05f);
        Assert.Equal("00:00:02", gm.TimeText.text);
        // Moving StartSec back by 59.5 s makes the minute roll over within 0.6 s.
        gm.StartSec = Time.time - 59.5f;
        Engine.Run(0.6f);
        Assert.Equal(1f, gm.Minute);
        Assert.StartsWith("00:01:0", gm.TimeText.text);
        // With noTimer set, the shown text stays the same for more than a second.
        gm.noTimer = true;
        string shown = gm.TimeText.text;
        Engine.Run(1.1f);
        Assert.Equal(shown, gm.TimeText.text);
    }

    // Plays n minute rollovers of the shift clock.
    static void Minutes(int n)
    {
        for (int i = 0; i < n; i++)
        {
            // Setting StartSec back 60 s forces a rollover, and 1.1 s of play lets that minute's
            // effects run before the next pass.
            GameManager.Inst.StartSec = Time.time - 60f;
            Engine.Run(1.1f);
        }
    }

    [Fact]
    public void EachNewMinutePlaysTheAmbience()
    {
        Shift(2);
        Engine.Lines.Clear();
        // Ten rollovers are played, and each of the four clips must have been printed at least
        // once.
        Minutes(10);
        foreach (string clip in new[] { "newWave", "elevat", "lAsTwAve", "waterDrop" })
            Assert.True(Play.Printed("sound: " + clip), clip);
    }

    // Whether the easter-egg image flickers at the next minute rollover.
    static bool FlickersOnANewMinute()
    {
        GameObject egg = (GameObject)Wiring.Get(GameManager.Inst, "easterEggImage");
        // The image is read two frames after the forced rollover. Running 1.5 s before returning
        // lets the next call start fresh.
        GameManager.Inst.StartSec = Time.time - 60f;
        Engine.Step();
        Engine.Step();
        bool shown = egg.activeSelf;
        Engine.Run(1.5f);
        return shown;
    }

    [Fact]
    public void TheEasterEggFlickersOnNewMinutesFromDay4Only()
    {
        Shift(3);
        // Ten rollovers on day 3 show no flicker; on day 7 at least one of ten does.
        Assert.DoesNotContain(true, Enumerable.Range(0, 10).Select(_ => FlickersOnANewMinute()).ToArray());

        Shift(7);
        Assert.Contains(true, Enumerable.Range(0, 10).Select(_ => FlickersOnANewMinute()).ToArray());
    }

    [Fact]
    public void ALogShowsItsTextUnderTheLogsForThreeSeconds()
    {
        Shift(2);
        GameManager gm = GameManager.Inst;
        gm.Log("OxygenLog");
        Engine.Step();
        // The newest log box is the last child of logBoxtr.
        GameObject box = gm.logBoxtr.GetChild(gm.logBoxtr.childCount - 1).gameObject;
        Assert.True(box.activeSelf);
        Assert.Equal(LocalizationDrop.Inst.UiText.GetLocalizedValue("OxygenLog"), box.GetComponentInChildren<TMPro.TMP_Text>().text);
        Engine.Run(3.1f);
        Assert.False(box.activeSelf);
    }

    [Fact]
    public void TheManualOpensOnTabTurnsPagesAndClosesOnXOrEscape()
    {
        // Tab opens the manual and pauses time on page 0. On day 3, entries 6 and 7 read E6 and
        // access-denied, and I4 is shown while I5 is denied.
        Shift(3);
        ManualManager manual = GameManager.manual;
        GameObject panel = manual.rectTransform.gameObject;
        Play.Key(KeyCode.Tab);
        Assert.True(panel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(manual.manuals[0].activeSelf);
        string[] keys = manual._ManualLogTexts.Select(t => t.key).ToArray();
        Assert.Equal("Manual-E6", keys[5]);
        Assert.Equal("ManualAccessDenied", keys[6]);
        Assert.Equal("Manual-I4", manual._ManualLogTexts.First(t => t.name == "I4").key);
        Assert.Equal("ManualAccessDenied", manual._ManualLogTexts.First(t => t.name == "I5").key);

        // D moves to the next page and S jumps to page 5; a second ShowCollection(1) toggles the
        // item's label back.
        Play.Key(KeyCode.D);
        Assert.True(manual.manuals[1].activeSelf);
        Assert.False(manual.manuals[0].activeSelf);
        Play.Key(KeyCode.S);
        Assert.True(manual.manuals[5].activeSelf);
        manual.ShowCollection(1);
        Assert.True(manual._CollectionItem[1]._CollectionItem.activeSelf);
        Assert.Equal("LearnClose", manual._CollectionItem[1]._CollectionLearnMore.key);
        manual.ShowCollection(1);
        Assert.Equal("LearnMore", manual._CollectionItem[1]._CollectionLearnMore.key);

        // X closes the manual and restores time.
        Play.Key(KeyCode.X);
        Assert.False(panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Escape from the manual opens the main menu with time still paused, and Tab then leaves
        // the manual shut.
        Play.Key(KeyCode.Tab);
        Play.Key(KeyCode.Escape);
        Assert.False(panel.activeSelf);
        Assert.True(MainManuManager.Manu);
        Assert.Equal(0f, Time.timeScale);
        Play.Key(KeyCode.Tab);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void TheEyeSendsAReadyVisitorAwayAndTheScannerDown()
    {
        Shift(2);
        // The day's list holds only the ShadowMan. Setting inDoorCount to 2.4 makes it ready on
        // the following frame.
        LVManager.Inst.units = Wiring.Units(LVManager.Inst.unitsData[2].abnormalData.First(u => u.name == "I2_ShadowMan"));
        LVManager.Inst.creationTimer = 0.001f;
        Engine.Step();
        GameObject visitor = GameManager.Inst.units;
        Engine.Step();
        visitor.GetComponent<UnitManager>().inDoorCount = 2.4f;
        Engine.Step();
        Assert.True(visitor.GetComponent<ShadowMan>().ready);

        Assert.True(((GameObject)Wiring.Get(GameManager.Inst, "eyeBTN")).activeInHierarchy);
        Engine.Lines.Clear();
        // With the eye button shown, imagining removes the ready visitor, plays its sound and
        // sends the scanner into moveDown.
        EyeManager.Inst.Imagination(true);
        Engine.Step();
        Assert.True(EyeManager._Imagination);
        Assert.False(visitor.activeSelf);
        Assert.True(Play.Printed("sound: GoAbnormal"));
        Assert.Equal(ScannerManager.Mode.moveDown, GameManager.Inst.scanner.cursorMode);
        EyeManager.Inst.Imagination(false);
        Assert.False(EyeManager._Imagination);
    }

    [Fact]
    public void TheGateNumberShowsAndTheAreasRollFromDay2ExceptDay6()
    {
        Play.NewSave(2);
        Play.Start();
        EnvironmentManager env = EnvironmentManager.Inst;
        string gate = Play.Field<TMPro.TMP_Text>(env, "gateText").text;
        // The gate text starts with "gate " and three digits. Substring(5, 3) takes those digits,
        // which also appear in the gate ID text while it is still hidden.
        Assert.Matches(@"^gate \d{3}", gate);
        TMPro.TMP_Text gateId = Play.Field<TMPro.TMP_Text>(env, "gateIDText");
        Assert.Contains(gate.Substring(5, 3), gateId.text);
        Assert.False(gateId.gameObject.activeSelf);
        Assert.Equal("toDay2", Play.Field<LocalizedText>(env, "dayIDText").key);
        string[] areas = { "iceArea", "rainArea", "CCTVArea", "anotherArea" };
        // ShowEnvironment is called 60 times so that each rolled area has come up at least once;
        // the gate ID and all ice doors are then shown.
        for (int i = 0; i < 60; i++) env.ShowEnvironment();
        Assert.True(gateId.gameObject.activeSelf);
        Assert.All(areas, a => Assert.True(Play.Field<GameObject>(env, a).activeSelf, a));
        Assert.All((GameObject[])Wiring.Get(env, "iceDoor"), d => Assert.True(d.activeSelf));

        // On day 6 none of the areas, the gate ID or the ruin doors appear, while on day 0 the
        // ruin doors are shown.
        Play.NewSave(6);
        Play.Start();
        env = EnvironmentManager.Inst;
        for (int i = 0; i < 60; i++) env.ShowEnvironment();
        Assert.False(Play.Field<TMPro.TMP_Text>(env, "gateIDText").gameObject.activeSelf);
        Assert.All(areas, a => Assert.False(Play.Field<GameObject>(env, a).activeSelf, a));
        Assert.All((GameObject[])Wiring.Get(env, "ruinDoors"), d => Assert.False(d.activeSelf));

        Play.NewSave(0);
        Play.Start();
        Assert.All((GameObject[])Wiring.Get(EnvironmentManager.Inst, "ruinDoors"), d => Assert.True(d.activeSelf));
    }

    [Fact]
    public void TheGoalIsNotReachedOnTheTitleButIsWhenThePostersAreIn()
    {
        Play.NewSave(2);
        // Play.Start(1f) stays on the title: the points are below the goal, and there is no win.
        Play.Start(1f);
        Assert.False(GameOverManager.Inst.gameWin);
        Assert.True(GameManager.Inst.point < GameManager.Inst.pointMax);

        Shift(2);
        Engine.Run(0.5f);
        Assert.False(GameOverManager.Inst.gameWin);
        // Within 0.05 s of the points reaching pointMax, the shift is won.
        GameManager.Inst.point = GameManager.Inst.pointMax;
        Engine.Run(0.05f);
        Assert.True(GameOverManager.Inst.gameWin);
    }
}
