// The scanner (J62, J63) and the second player's cursor (J64), played through the start's scene: the scanner's
// commands, its patrol and what its scan does with what stands behind a door, its oxygen, its death and the
// add-on 3 revival, the day-0 switch-off; the second cursor switching itself off.
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts a shift through the start's scene and then drives the scanner through its
/// public commands and fields. It reads private parts by name through Play.Field.
/// </summary>
public class ScannerTests
{
    /// <summary>
    /// The scanner is reached through GameManager, so after each Play.Start this reads the current
    /// scene's scanner.
    /// </summary>
    static ScannerManager Scanner => GameManager.Inst.scanner;
    // Play.Shift with door 0 held 0.7 s, the pointer then off the doors.
    static void Shift(int day = 2)
    {
        // The 0.7 s hold is past the roughly 0.52 s a shut door needs. Hover(null) equals no door,
        // so every door's ReadyMain gets false.
        Play.Shift(day: day, hold: 0.7f);
        Play.Hover(null);
    }

    // The scanner's line on screen ("" when none).
    static string Said()
    {
        // An inactive text counts as no line at all. The key is returned, not the shown text, so
        // the checks below match keys such as "sayNo-0".
        LocalizedText text = Play.Field<LocalizedText>(Scanner, "_Text");
        return text.gameObject.activeSelf ? text.key : "";
    }

    // The pings the scanner has put up, by colour.
    static int Pings(Color color) => Object.FindObjectsOfType<Animator>()
        .Count(a => a.name == "Ping(Clone)" && a.transform.GetChild(0).GetComponent<SpriteRenderer>().color.Equals(color));

    /// <summary>
    /// Pings compares colours with Color.Equals, so these values must match a ping's sprite colour
    /// exactly, alpha included.
    /// </summary>
    static readonly Color Red = new Color(1, 0, 0, 1), Cyan = new Color(0, 1, 1, 1);

    // Plays until the scanner stands idle by door i (at most `seconds`).
    static void ArriveAt(int i, float seconds = 8f)
    {
        // This loop steps at 1/60 s, so 8 s allows up to 480 frames. The 1.05 margin accepts a
        // scanner that stops slightly off the door's x.
        for (float t = 0; t < seconds; t += 1f / 60)
        {
            Engine.Step();
            if (Scanner.isIdle && Mathf.Abs(Scanner.transform.position.x - Play.Door(i).transform.position.x) <= 1.05f) return;
        }
        throw new System.Exception("the scanner did not reach door " + i);
    }

    // Door i scanned on command: hovered when the command button (Commander 0) is pressed, then the
    // pointer moves off (the scanner leaves a door the player points at closed).
    static void ScanOnCommand(int i)
    {
        Play.Hover(Play.Door(i));
        // The hover must come before Commander(0), because the command takes the door that is
        // hovered when it is pressed.
        Scanner.Commander(0);
        Play.Hover(null);
        ArriveAt(i);
    }

    // ---- J62: the commands ----

    [Fact]
    public void OpenAllAndCloseAllActOnEveryDoorAndTheListShowsOnCommand()
    {
        Shift();
        // CommanderUI(true) and CommanderUI(false) show and hide the private commanderList, which
        // is read by name.
        Scanner.CommanderUI(true);
        Assert.True(Play.Field<GameObject>(Scanner, "commanderList").activeSelf);

        // Commander(1) opens every door and Commander(2) shuts every door. Both are checked over
        // every entry in doorsPos.
        Scanner.Commander(1);
        Assert.All(LVManager.Inst.doorsPos, p => Assert.True(p.door.doorIsOpen));
        Scanner.Commander(2);
        Assert.All(LVManager.Inst.doorsPos, p => Assert.False(p.door.doorIsOpen));

        Scanner.CommanderUI(false);
        Assert.False(Play.Field<GameObject>(Scanner, "commanderList").activeSelf);
    }

    [Fact]
    public void OpenAllIsRefusedAndEveryDoorShutWhileTheDoorBreakerIsBehindOne()
    {
        Play.Shift("E5_DoorBreaker");
        UnitManager breaker = Play.Visitor();
        // Door 0 is opened by hand before the command, so the refusal must also shut a door that
        // was already open.
        Play.Door(0).Door(true);

        // The command is refused: door 0 is shut too, the scanner says "sayNo-0", and the breaker
        // stays as its door's unitInDoor.
        Scanner.Commander(1);

        Assert.All(LVManager.Inst.doorsPos, p => Assert.False(p.door.doorIsOpen));
        Assert.Equal("sayNo-0", Said());
        Assert.Same(breaker, breaker.door.unitInDoor);
    }

    [Fact]
    public void CommandZeroFliesToTheHoveredDoorAndScansIt()
    {
        Shift();
        ScanOnCommand(3);

        // After the trip the scanner is in thisDoor mode, its Scan child sits exactly on door 3,
        // and the door is marked doorOnCursorAI.
        Assert.Equal(ScannerManager.Mode.thisDoor, Scanner.cursorMode);
        Transform scan = Scanner.transform.Find("Scan");
        Assert.True(scan.gameObject.activeSelf);
        Assert.Equal(Play.Door(3).transform.position, scan.position);
        Assert.True(Play.Door(3).doorOnCursorAI);
    }

    [Fact]
    public void CommandZeroWithNoDoorReadyBeforeAnyPatrolLeavesTheScannerWandering()
    {
        Shift();
        // Shift leaves no door hovered and the patrol has not begun, so the command changes
        // nothing: the mode stays normal and moveToTarget stays false.
        Scanner.Commander(0);
        Assert.Equal(ScannerManager.Mode.normal, Scanner.cursorMode);
        Assert.False(Scanner.moveToTarget);
    }

    [Fact]
    public void TheRefillTripFillsThePlayersOxygenAtTheCanister()
    {
        Shift();
        // 60 is above the 20 that starts a trip on its own (see the test below), so only
        // Commander(3) sends the scanner here.
        GameManager.Inst.oxygen = 60;
        Scanner.Commander(3);
        Assert.Equal(ScannerManager.Mode.oxygenPlus, Scanner.cursorMode);
        // (-20, -7.5) is the canister's spot, the same target used by the HP trip and by the
        // second cursor. The refill label shows the player's name from the save.
        Assert.Equal(new Vector2(-20f, -7.5f), Scanner.targetPos);
        Assert.Equal("[ TESTER ]", GameManager.Inst.refilOxygenNameText.text);

        // After 7 s the scanner stands on the spot. refilPlayer 0 marks the player's refill, and
        // oxygen is still below 100 while it fills.
        Engine.Run(7f);
        Assert.Equal(new Vector2(-20f, -7.5f), (Vector2)Scanner.transform.position);
        Assert.True(GameManager.Inst.oxygenPlus);
        Assert.Equal(0, GameManager.Inst.refilPlayer);
        Assert.True(GameManager.Inst.oxygen < 100);

        // This loop steps until oxygenPlus clears, for at most 5 s. The refill ends with oxygen at
        // exactly 100, and one more Step puts the scanner back in normal mode.
        for (float t = 0; t < 5f && GameManager.Inst.oxygenPlus; t += 1f / 60) Engine.Step();
        Assert.False(GameManager.Inst.oxygenPlus);
        Assert.Equal(100, GameManager.Inst.oxygen);
        Engine.Step();
        Assert.Equal(ScannerManager.Mode.normal, Scanner.cursorMode);
    }

    [Fact]
    public void TheScannersOwnRefillRunsTheGaugeAtOnceAndFillsItsPool()
    {
        Shift();
        Scanner.oxygen = 30;
        // Commander(4) needs no trip: the gauge shows at once, refilPlayer is 1 and the label is
        // the scanner's.
        Scanner.Commander(4);
        Assert.True(GameManager.Inst.refilOxygenGage.activeSelf);
        Assert.Equal(1, GameManager.Inst.refilPlayer);
        Assert.Equal("[ V.E.I.L. ]", GameManager.Inst.refilOxygenNameText.text);

        // After 5.1 s the refill is over. A range of 97 to 100 is asserted for the scanner's
        // oxygen, not an exact 100.
        Engine.Run(5.1f);
        Assert.False(GameManager.Inst.oxygenPlus);
        Assert.InRange(Scanner.oxygen, 97, 100);
    }

    [Fact]
    public void AnItemParkedOnTheScannerGoesBackIntoTheFirstFreeSlot()
    {
        Shift();
        ItemManager items = ItemManager.Inst;
        // Slot 0 gets item 13 and slot 1 gets item 7, so both slots are full.
        items.SetCustomItem(0, 13);
        items.SetCustomItem(1, 7);

        // Commander(6) parks slot 0's item (13) on the scanner: the scanner's item slot shows and
        // slot 0's box is hidden. Commander(5) then puts 13 back in slot 0 and sets setItemSlot to
        // -1.
        Scanner.Commander(6);
        Assert.Equal(13, Scanner.setItemSlot);
        Assert.True(items._ItemSlot.gameObject.activeSelf);
        Assert.False(items.ItemsID[0].itemBox.activeSelf);

        Scanner.Commander(5);
        Assert.Equal(-1, Scanner.setItemSlot);
        Assert.False(items._ItemSlot.gameObject.activeSelf);
        Assert.Equal(13, items.id[0]);

        // Parked on command, it stays there though a slot is free; parked by a draw or the trader
        // (both slots full, here by hand), it moves to a slot once one is free.
        Scanner.Commander(6);
        Engine.Step();
        Assert.Equal(13, Scanner.setItemSlot);
        Assert.False(items.ItemsID[0].itemBox.activeSelf);
        Scanner.Commander(5);
        // Here an item is parked by setting setItemSlot directly while both slots are full.
        // RemoveItems(1) frees slot 1, and one Step later item 8 has moved into it.
        Scanner.setItemSlot = 8;
        items.RemoveItems(1);
        Engine.Step();
        Assert.Equal(-1, Scanner.setItemSlot);
        Assert.Equal(8, items.id[1]);
    }

    // ---- J63: on its own ----

    [Fact]
    public void TheScannerWaitsThreeSecondsThenPatrolsTheDoorsInOrder()
    {
        Shift();
        // After 2.8 s the scanner has not moved, which is still inside its 3 s wait.
        Vector3 start = Scanner.transform.position;
        Engine.Run(2.8f);
        Assert.Equal(start, Scanner.transform.position);

        var visits = new System.Collections.Generic.List<int>();
        Vector2 last = Scanner.targetPos;
        for (float t = 0; t < 30f; t += 1f / 60)
        {
            Engine.Step();
            // A visit is recorded only when the target changes while the scanner is moving in
            // normal mode, so other trips and idle frames are skipped. The door recorded is the
            // one within 1 unit of the target's x; First throws if no door is that close.
            if (Scanner.targetPos != last && Scanner.moveToTarget && Scanner.cursorMode == ScannerManager.Mode.normal)
                visits.Add(Enumerable.Range(0, 5).First(i => Mathf.Abs(Scanner.targetPos.x - Play.Door(i).transform.position.x) <= 1f));
            last = Scanner.targetPos;
        }
        Assert.True(visits.Count >= 5, string.Join(",", visits));
        // Each visit must be the door after the previous one, wrapping from 4 to 0. For example,
        // the sequence 3, 4, 0, 1, 2 passes.
        for (int k = 1; k < visits.Count; k++) Assert.Equal((visits[k - 1] + 1) % 5, visits[k]);
    }

    [Theory]
    [InlineData("D3_FakeDoor", true)]     // 80%: opened, red ping
    [InlineData("E3_OpenAppear", true)]   // opened, its count +0.5
    [InlineData("E2_Insider", false)]     // red ping only
    [InlineData("E1_Outsider", false)]    // knocked on, red ping
    public void AScanReactsToTheVisitorBehindTheDoorByName(string visitor, bool opens)
    {
        // Each case makes the named prefab the day's only visitor, then scans its door on command.
        Play.Shift(visitor);
        UnitManager unit = Play.Visitor();
        int door = System.Array.FindIndex(LVManager.Inst.doorsPos, p => p.door == unit.door);
        // The visitor's count, the knock sounds and the red pings are taken before the scan, so
        // the checks below compare against them.
        float count = unit.inDoorCount;
        int knocks = Engine.Lines.Count(l => l == "sound: knock");
        int pings = Pings(Red);

        ScanOnCommand(door);

        Assert.Equal(opens, unit.door.doorIsOpen);
        Assert.StartsWith("sayThisDoorAnomaie-", Said());
        Assert.Equal(pings + 1, Pings(Red));
        if (visitor.StartsWith("E3")) Assert.True(unit.inDoorCount >= count + 0.4f);
        if (visitor.StartsWith("E1")) Assert.True(Engine.Lines.Count(l => l == "sound: knock") > knocks);
    }

    [Fact]
    public void AScanCollectsTheCoinsBehindADoorAndShutsIt()
    {
        Shift();
        RouletteManager.Inst.createPoster(false, true);
        // With these arguments, createPoster leaves something in one door's itemInDoor, and the
        // test finds that door by it.
        int door = Enumerable.Range(0, 5).First(i => Play.Door(i).itemInDoor.Count > 0);
        int coins = GameManager.Inst.coin;

        Play.Hover(Play.Door(door));
        Scanner.Commander(0);
        // Unlike ScanOnCommand, the hover is kept here. The loop stops as soon as the coin count
        // rises, for at most 15 s.
        for (float t = 0; t < 15f && GameManager.Inst.coin == coins; t += 1f / 60) Engine.Step();

        Assert.Equal(coins + 1, GameManager.Inst.coin);
        Assert.Empty(Play.Door(door).itemInDoor);
        // 0.6 s after the coin is taken, the door is shut and its doorOnCursorAI mark is cleared.
        Engine.Run(0.6f);
        Assert.False(Play.Door(door).doorIsOpen);
        Assert.False(Play.Door(door).doorOnCursorAI);
    }

    [Fact]
    public void AScanOpensTheDoorOnAPosterOrAnItemBoxWithACyanPing()
    {
        Shift();
        RouletteManager.Inst.createPoster(false, false);
        int door = Enumerable.Range(0, 5).First(i => Play.Door(i).itemInDoor.Count > 0);
        Play.Hover(Play.Door(door));
        Scanner.Commander(0);
        Play.Hover(null);
        for (float t = 0; t < 15f && !Play.Door(door).doorIsOpen; t += 1f / 60) Engine.Step();
        Assert.True(Play.Door(door).doorIsOpen);
        Assert.StartsWith("sayThisDoorPoster-", Said());
        // Exactly one cyan ping is expected, since no scan had run before in this shift.
        Assert.Equal(1, Pings(Cyan));

        // The first door is shut by hand, so the second case starts with every door closed.
        Play.Door(door).Door(false);
        RouletteManager.Inst.createPoster(true, false);
        door = Enumerable.Range(0, 5).First(i => Play.Door(i).itemBoxInDoor.Count > 0);
        ScanOnCommand(door);
        Assert.True(Play.Door(door).doorIsOpen);
        Assert.StartsWith("sayThisDoorItemBox-", Said());
    }

    [Fact]
    public void AtTwentyPercentThePlayersOxygenSendsTheScannerOnARefillTrip()
    {
        Shift();
        Engine.Run(1f);
        // Setting oxygen to 20 is enough to start the trip on the very next Step. After 15 s more
        // it is back between 90 and 100.
        GameManager.Inst.oxygen = 20;
        Engine.Step();
        Assert.Equal(ScannerManager.Mode.oxygenPlus, Scanner.cursorMode);
        Assert.Equal(new Vector2(-20f, -7.5f), Scanner.targetPos);

        Engine.Run(15f);
        Assert.InRange(GameManager.Inst.oxygen, 90, 100);
    }

    [Fact]
    public void ItsOwnOxygenWarnsAtTwentyAndAtFiveSendsItDown()
    {
        Shift();
        Engine.Run(1f);
        // At 20 the scanner only warns. At 5 it also switches to moveDown, with a target y between
        // -8 and -6, and a later Commander(0) on a hovered door leaves it in moveDown.
        Scanner.oxygen = 20;
        Engine.Step();
        Assert.StartsWith("sayNoOxygen20-", Said());

        Scanner.oxygen = 5;
        Engine.Step();
        Assert.StartsWith("sayNoOxygen-", Said());
        Assert.Equal(ScannerManager.Mode.moveDown, Scanner.cursorMode);
        Assert.InRange(Scanner.targetPos.y, -8f, -6f);
        Play.Hover(Play.Door(1));
        Scanner.Commander(0);
        Engine.Step();
        Assert.Equal(ScannerManager.Mode.moveDown, Scanner.cursorMode);
    }

    [Fact]
    public void WithAddOnOneItFetchesAnHPWhenThePlayerIsDownToOne()
    {
        Shift();
        // With add-on 1 and the player's HP at 1, the scanner starts an hpPlus trip to the
        // canister spot.
        Scanner.addScanner = 1;
        GameManager.Inst.HP = 1f;
        Engine.Step();
        Assert.Equal(ScannerManager.Mode.hpPlus, Scanner.cursorMode);
        Assert.Equal(new Vector2(-20f, -7.5f), Scanner.targetPos);

        // This loop steps until HP changes, for at most 15 s. HP then stands at 2 with refilID 1
        // and the "RefilHP" text, and one Step later the add-on is spent (0) and the mode is back
        // to normal.
        for (float t = 0; t < 15f && GameManager.Inst.HP == 1f; t += 1f / 60) Engine.Step();
        Assert.Equal(2f, GameManager.Inst.HP);
        Assert.Equal(1, GameManager.Inst.refilID);
        Assert.Equal("RefilHP", GameManager.Inst.refilText.key);
        Engine.Step();
        Assert.Equal(0, Scanner.addScanner);
        Assert.Equal(ScannerManager.Mode.normal, Scanner.cursorMode);
    }

    [Fact]
    public void AtMinusFiveTheScannerDiesAndLosesItsParkedItemUnlessAddOnThreeRevivesItOnce()
    {
        Shift();
        // With add-on 3, oxygen at -5 revives the scanner: oxygen returns to 100, addScanner
        // becomes 9 and the fade plays.
        Scanner.addScanner = 3;
        Scanner.oxygen = -5;
        Engine.Step();
        Assert.True(Scanner.enabled);
        Assert.Equal(100, Scanner.oxygen);
        Assert.Equal(9, Scanner.addScanner);
        Assert.True(GameManager.Inst.fade.fadeIn.activeSelf);

        ItemManager.Inst.SetCustomItem(0, 13);
        ItemManager.Inst.SetCustomItem(1, 7);
        // Both slots are full and item 5 is parked on the scanner with its slot shown, so the
        // death must clear setItemSlot to -1 and hide that slot.
        Scanner.setItemSlot = 5;
        ItemManager.Inst._ItemSlot.gameObject.SetActive(true);
        // A second -5, now with addScanner at 9, is not revived: the scanner is disabled, shows "[
        // NONE ]", its commands are hidden and it says "sayDieNoOxygen-".
        Scanner.oxygen = -5;
        Engine.Step();

        Assert.False(Scanner.enabled);
        Assert.Equal("[ NONE ]", Scanner.nameText.text);
        Assert.Equal(-1, Scanner.setItemSlot);
        Assert.False(ItemManager.Inst._ItemSlot.gameObject.activeSelf);
        Assert.False(Scanner.commanderAllUI.activeSelf);
        Assert.StartsWith("sayDieNoOxygen-", Said());
        Vector3 at = Scanner.transform.position;
        // 3 s later the dead scanner has not moved.
        Engine.Run(3f);
        Assert.Equal(at, Scanner.transform.position);
    }

    [Fact]
    public void OnTheTrainingDayTheScannerAndItsPanelsAreOff()
    {
        // The save is at day 0 and only the scene is built; no lobby or shift is entered.
        Play.NewSave(0);
        Play.Start();
        Assert.False(Scanner.gameObject.activeSelf);
        Assert.False(Scanner.commanderAllUI.activeSelf);
        Assert.False(Play.Field<GameObject>(Scanner, "oxygenUI").activeSelf);
    }

    // ---- J64: the second player's cursor ----
    // Nothing in src switches it on again; switched on by hand, it keeps to its modes and heads for the
    // middle only while the security alarm's dots are being scanned.

    [Fact]
    public void SwitchedOnByHandTheSecondCursorGoesToRefillAndToTheMiddleOnlyWhileTheAlarmScans()
    {
        // The shift runs on day 3 with Event_SecurityAlarm as its visitor. The cursor stays
        // inactive until SetActive(true) is called by hand.
        Play.Shift("Event_SecurityAlarm", day: 3);
        AnotherPlayerCursor1 cursor = AnotherPlayerCursor1.Inst;
        GameManager.Inst.oxygen = 20;
        cursor.gameObject.SetActive(true);
        Engine.Run(0.5f);
        Assert.Equal(AnotherPlayerCursor1.Mode.oxygenPlus, cursor.cursorMode);
        Assert.Equal(new Vector2(-20f, -7.5f), cursor.targetPos);

        // A creationTimer of 0.05 brings the alarm in within 0.2 s. While the alarm is scanning,
        // the cursor's mode is securityScan and its target is Vector2.zero.
        LVManager.Inst.creationTimer = 0.05f;
        Engine.Run(0.2f);
        SecurityAlarmManager alarm = Object.FindObjectOfType<SecurityAlarmManager>();
        Assert.True(alarm.scanning);
        Assert.Equal(AnotherPlayerCursor1.Mode.securityScan, cursor.cursorMode);
        Assert.Equal(Vector2.zero, cursor.targetPos);
        // Scanning is called as many times as the alarm's scanCount at this moment. Once that is
        // done, the cursor has left securityScan within 0.1 s.
        for (int n = alarm.scanCount; n > 0; n--) alarm.Scanning();
        Engine.Run(0.1f);
        Assert.NotEqual(AnotherPlayerCursor1.Mode.securityScan, cursor.cursorMode);
    }

    [Fact]
    public void TheSecondCursorSwitchesItselfOffAndNothingInAShiftSwitchesItOn()
    {
        // A day-3 shift where the cursor exists but is inactive, and it is still inactive after 20
        // s of play.
        Shift(3);
        AnotherPlayerCursor1 cursor = AnotherPlayerCursor1.Inst;
        Assert.NotNull(cursor);
        Assert.False(cursor.gameObject.activeSelf);
        Engine.Run(20f);
        Assert.False(cursor.gameObject.activeSelf);
    }
}
