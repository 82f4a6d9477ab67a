// The title and the lobby (J23-J31): the door-open's camera and locks, the lobby's display by day, back to the
// title, the operator name, start rewards, proposals, the scanner add-on, the deep-task choice, and the
// start of the shift, played through the start's scene.
using System.IO;
using System.Linq;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the title screen, the lobby and the start of a shift through scripted input, then checks
/// state held by the GameManager, LobbyManager, ProposalManager and other singletons. Most tests
/// begin with Lobby, which makes a save for the given day and holds the first door until the lobby
/// shows. Enter then waits out the door lock and clicks to begin the shift. Part searches the lobby
/// UI, hidden children included, for an object by name, and Text and Points read TMP text from it
/// or from the in-game UI. Effects of start rewards, proposals and the scanner add-on are checked
/// only after Enter.
/// </summary>
public class LobbyTests
{
    // Play.Lobby with door 0 held 0.7 s.
    static LobbyManager Lobby(int day, string name = "TESTER") => Play.Lobby(day, name, 0.7f);

    // The lobby's door clicked shut once its 1.5 s lock is over: the shift starts.
    static void Enter()
    {
        // 1.6 s is just past the 1.5 s lock, so the click on door 0 counts; a shorter wait would
        // leave the shift unstarted.
        Engine.Run(1.6f);
        Play.Click(0);
    }

    /// <summary>
    /// Searching with includeInactive true lets hidden panels such as NameUI or the NoDay locks be
    /// found and their activeSelf checked; First throws if no object has the name.
    /// </summary>
    static GameObject Part(string name) =>
        GameManager.Inst.lobbyUI.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    static string Text(string name) => Part(name).GetComponent<TMP_Text>().text;

    /// <summary>
    /// The label reads current / max, e.g. "0 / 15" on day 2.
    /// </summary>
    static string Points() => GameManager.Inst.InGameUI.transform.Find("Points").GetComponent<TMP_Text>().text;

    [Fact]
    public void OpeningTheLobbyFliesTheCameraInAndLocksTheFirstThreeDoorsForASecondAndAHalf()
    {
        // Opening the day 2 lobby switches both start texts to day-suffixed keys, hides the icon
        // UI and shows the new-manual notice.
        Lobby(2);
        Assert.False(MainManuManager.Inst.title);
        Assert.Equal("StartDoor2", GameManager.Inst.startText.key);
        Assert.Equal("DoorKnock2", GameManager.Inst.startText2.key);
        Assert.False(GameManager.Inst.IconUIs.activeSelf);
        Assert.True(GameManager.Inst.newManual.activeSelf);
        // Right after opening, doors 0 to 2 are locked and door 3 is not.
        Assert.True(Play.Door(0).doorNoOpen && Play.Door(1).doorNoOpen && Play.Door(2).doorNoOpen);
        Assert.False(Play.Door(3).doorNoOpen);

        // By 1.4 s the camera has zoomed to about 8 and centred on door 0, and door 0's lock has
        // lifted; the other doors are not checked here.
        Engine.Run(1.4f);
        Assert.InRange(CameraManager.Inst.cam.orthographicSize, 7.9f, 8.1f);
        Assert.Equal(Play.Door(0).transform.position.x, CameraManager.Inst.cam.transform.position.x, 1);
        Assert.False(Play.Door(0).doorNoOpen);
    }

    [Fact]
    public void AShortHoldOrAPausedGameOpensNoDoor()
    {
        Play.NewSave(2);
        Play.Start();
        // A 0.3 s hold is too short to open a door, where the 0.7 s hold used by Lobby is enough.
        Play.Open(Play.Door(1), 0.3f);
        Assert.False(Play.Door(1).doorIsOpen);

        // With timeScale 0 even a full 1 s hold opens nothing, so the lobby stays hidden and the
        // title stays up; timeScale is set back to 1 before the asserts.
        Time.timeScale = 0;
        Play.Hold(0, 1f);
        Time.timeScale = 1;
        Assert.False(Play.Door(1).doorIsOpen);
        Assert.False(GameManager.Inst.lobbyUI.activeSelf);
        Assert.True(MainManuManager.Inst.title);
    }

    [Theory]
    [InlineData(0, "Training", "goalDayTRAINING", "ManualTuto", null, 0)]
    [InlineData(1, "Day I", "goalDay1", "NewManualText", "<wiggle>E3, E4", 1)]
    [InlineData(2, "Day II", "goalDay2", "NewManualText", "<wiggle>E5, D2, I2", 2)]
    [InlineData(5, "Day V", "goalDay5", "NewManualText", "<wiggle>E8, D7, D8, I7, I8", 5)]
    [InlineData(6, "D-DAY", "goalDay6", "MemoLoopWhy", null, 6)]
    [InlineData(7, "DAY ?", "goalDay7", "MemoLoop", null, 6)]
    public void TheLobbyShowsTheDayItsGoalItsMemoAndItsLocks(int day, string label, string goal, string memo,
        string newManual, int unlocked)
    {
        Lobby(day);
        Assert.Equal(label, Text("Day"));
        Assert.Equal(goal, Part("Goal").GetComponent<LocalizedText>().key);
        Assert.Equal(LocalizationDrop.Inst.UiText.GetLocalizedValue(goal), Text("Goal"));
        Assert.Equal(memo, Part("Memo").GetComponent<LocalizedText>().key);
        Assert.Equal(newManual != null, Part("NewManual").activeSelf);
        if (newManual != null) Assert.Equal(newManual, Text("NewManual"));
        // NoDay i shows for every slot at or past the unlock count, e.g. day 2 hides NoDay0 and
        // NoDay1 and shows NoDay2 to NoDay5.
        for (int i = 0; i < 6; i++) Assert.Equal(i >= unlocked, Part("NoDay" + i).activeSelf);
        // Each later panel has a threshold day; on day 2, for example, AddScanner and NoReward
        // show while NoProposal, NoProposal2, NoBoss and Day7 do not.
        Assert.Equal(day >= 1, Part("AddScanner").activeSelf);
        Assert.Equal(day >= 2, Part("NoReward").activeSelf);
        Assert.Equal(day >= 3, Part("NoProposal").activeSelf);
        Assert.Equal(day >= 5, Part("NoProposal2").activeSelf);
        Assert.Equal(day >= 7, Part("NoBoss").activeSelf);
        Assert.Equal(day >= 7, Part("Day7").activeSelf);
        Assert.Equal(day >= 1 && day <= 5, GameManager.Inst.newManual.activeSelf);
    }

    [Fact]
    public void BackToTheTitleClosesTheDoorsWithoutStartingTheShiftAndTheLobbyOpensAgain()
    {
        LobbyManager lobby = Lobby(2);
        Engine.Run(1.6f);
        // BackTotheMainManu is called once the lock has run out, and one frame is stepped so its
        // changes settle before the checks.
        lobby.BackTotheMainManu();
        Engine.Step();

        Assert.True(MainManuManager.Inst.title);
        Assert.False(GameManager.startGame);
        Assert.False(Play.Door(0).doorIsOpen);
        Assert.False(GameManager.Inst.lobbyUI.activeSelf);
        Assert.True(GameManager.Inst.IconUIs.activeSelf);
        Assert.Equal("StartDoor", GameManager.Inst.startText.key);
        // The camera returns to the title framing: size 12 at height 1.4.
        Assert.Equal(12, CameraManager.Inst.cam.orthographicSize);
        Assert.Equal(1.4f, CameraManager.Inst.cam.transform.position.y);

        // Holding door 0 again reopens the lobby, so going back leaves nothing that blocks a
        // second entry.
        Play.Hold(0, 0.7f);
        Assert.True(GameManager.Inst.lobbyUI.activeSelf);
        Assert.False(MainManuManager.Inst.title);
    }

    [Fact]
    public void AValidNameIsSavedUpperCasedAndThePanelCloses()
    {
        LobbyManager lobby = Lobby(2, "");
        GameObject panel = Part("NameUI");
        TMP_InputField field = Part("NameInput").GetComponent<TMP_InputField>();
        Assert.True(panel.activeSelf);

        // The field filters as text is set: letters and digits stay and the "!!" is dropped;
        // SetName then upper-cases it, so "kim01" is saved as "KIM01".
        field.text = "kim01!!";
        Assert.Equal("kim01", field.text);
        lobby.SetName();
        Engine.Run(1f);

        Assert.Equal("KIM01", Text("Name"));
        Assert.False(panel.activeSelf);
        // The name is written under _Name in StatData.json, and after Enter the in-game OxygenName
        // label shows the same name.
        Assert.Contains("\"_Name\":\"KIM01\"", File.ReadAllText(Application.persistentDataPath + "/SaveData/StatData.json"));
        Enter();
        Assert.Equal("KIM01", GameManager.Inst.InGameUI.transform.Find("OxygenName").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void AnEmptyOrRefusedNameIsNotSavedAndResetNameReopensTheField()
    {
        LobbyManager lobby = Lobby(2, "KIM");
        GameObject panel = Part("NameUI");
        TMP_InputField field = Part("NameInput").GetComponent<TMP_InputField>();
        Assert.False(panel.activeSelf);

        // ResetName reopens the panel with an empty field.
        lobby.ResetName();
        Engine.Run(1f);
        Assert.True(panel.activeSelf);
        Assert.Equal("", field.text);

        // A word, only blanks and only symbols are tried in turn; none replaces the saved name,
        // and the panel stays open.
        field.text = "MrEthel";
        lobby.SetName();
        field.text = "   ";
        lobby.SetName();
        field.text = "#!";
        lobby.SetName();
        Engine.Run(1f);
        Assert.Equal("KIM", MainManuManager.Inst.statData._Name);
        Assert.Equal("KIM", Text("Name"));
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void TwoRewardsArePickedAndAppliedAtTheStart()
    {
        LobbyManager lobby = Lobby(2);
        // Rewards 3 and 4 fill both slots, giving "2/2"; after Enter the coin is between 10 and
        // 20, HP is 4 and the soul HP bar shows.
        lobby.SetReward(3);
        lobby.SetReward(4);
        Assert.Equal("2/2", Text("RewardCount"));
        Enter();

        Assert.InRange(GameManager.Inst.coin, 10, 20);
        Assert.Equal(4, GameManager.Inst.HP);
        Assert.True(GameManager.Inst.soulHPBar.activeSelf);
    }

    [Fact]
    public void AThirdRewardRestartsThePickAndAResetNeverCountsBelowZero()
    {
        LobbyManager lobby = Lobby(2);
        // Resetting a reward that was never picked leaves the count at 0/2 rather than going below
        // zero.
        lobby.ResetReward(3);
        Assert.Equal("0/2", Text("RewardCount"));
        lobby.SetReward(1);
        lobby.SetReward(3);
        // A third pick after 1 and 3 clears both and keeps only the new one: the count reads 1/2,
        // rewardID is 2 and rewardID2 stays -1 as the empty slot.
        lobby.SetReward(2);
        Assert.Equal("1/2", Text("RewardCount"));
        Assert.Equal(2, ProposalManager.Inst.rewardID);
        Assert.Equal(-1, ProposalManager.Inst.rewardID2);
        // Picking 1 gives 2/2, resetting 2 leaves only 1 at 1/2, and picking 2 again makes the
        // pair 1 and 2 used at the start.
        lobby.SetReward(1);
        lobby.ResetReward(2);
        Assert.Equal("1/2", Text("RewardCount"));
        lobby.SetReward(2);
        Enter();

        // With rewards 1 and 2 both item boxes are filled, the second with item 7 and the first
        // with another item, and the coin stays 0.
        ItemManager items = ItemManager.Inst;
        Assert.True(items.ItemsID[0].itemBox.activeSelf && items.ItemsID[1].itemBox.activeSelf);
        Assert.NotEqual(7, items.id[0]);
        Assert.Equal(7, items.id[1]);
        Assert.Equal(0, GameManager.Inst.coin);
    }

    [Fact]
    public void ProposalsAreAppliedAtTheStart()
    {
        LobbyManager lobby = Lobby(2);
        lobby.SetProposal(1);
        lobby.SetProposal(3);
        // Picking 5 twice and then resetting 5 still leaves 5 chosen once, so proposalID is
        // exactly 1, 3, 5.
        lobby.SetProposal(5);
        lobby.SetProposal(5);
        lobby.ResetProposal(5);
        Assert.Equal(new[] { 1, 3, 5 }, ProposalManager.Inst.proposalID);
        Enter();

        // With these proposals the shift runs at time scale 1.35, the goal lands between 20 and
        // 25, and both the fan and the gas show.
        Assert.Equal(1.35f, Time.timeScale);
        Assert.InRange(GameManager.Inst.pointMax, 20, 25);
        Assert.Equal("0 / " + GameManager.Inst.pointMax, Points());
        Assert.True(GameManager.Inst.fan.activeSelf && GameManager.Inst.gas.activeSelf);
    }

    [Fact]
    public void ProposalRulesAreEnforcedWhilePlaying()
    {
        LobbyManager lobby = Lobby(2);
        // Proposals 3, 4, 6, 7 and 8 together set the goal to 100.
        foreach (int id in new[] { 3, 4, 6, 7, 8 }) lobby.SetProposal(id);
        Enter();
        Assert.Equal(100, GameManager.Inst.pointMax);

        // The creation timer starts between 0 and 1, and a custom item put in box 1 is taken away
        // on the next frame, leaving its id at -1.
        Assert.InRange(LVManager.Inst.creationTimer, 0, 1);
        ItemManager.Inst.SetCustomItem(1, 3);
        Engine.Step();
        Assert.False(ItemManager.Inst.ItemsID[1].itemBox.activeSelf);
        Assert.Equal(-1, ItemManager.Inst.id[1]);

        // With 7 points, a single hit takes HP to 2 and points to 3.
        GameManager.Inst.point = 7;
        GameOverManager.deathMessage = "E1";
        GameManager.Inst.DamageType(0);
        Engine.Step();
        Assert.Equal(2, GameManager.Inst.HP);
        Assert.Equal(3, GameManager.Inst.point);
    }

    [Fact]
    public void TheOneHitProposalTakesEveryHPAtTheFirstHit()
    {
        LobbyManager lobby = Lobby(2);
        // Proposal 2 alone makes a single hit drop HP to 0.
        lobby.SetProposal(2);
        Enter();
        GameOverManager.deathMessage = "E1";
        GameManager.Inst.DamageType(0);
        Engine.Step();
        Assert.Equal(0, GameManager.Inst.HP);
    }

    // The inspector's poster-a-minute flag: a minute with both spawners off does not end it.
    [Fact]
    public void ThePosterAMinuteGoesOnAfterAMinuteWithNoSpawner()
    {
        Lobby(2);
        Enter();
        // Wiring.Set writes the private flag directly; minute 1 is stepped with both spawners off,
        // then minutes 2 to 10 with them on, and a point total between 1 and 9 shows the flag
        // still counted after that first minute.
        Wiring.Set(ProposalManager.Inst, "gameTimePoster", true);
        LVManager.Inst.creation = RouletteManager.Inst.creation = false;
        GameManager.Inst.Minute = 1;
        Engine.Step();
        LVManager.Inst.creation = RouletteManager.Inst.creation = true;
        for (int m = 2; m <= 10; m++)
        {
            GameManager.Inst.Minute = m;
            Engine.Step();
        }
        Assert.InRange(GameManager.Inst.point, 1, 9);
    }

    [Fact]
    public void TheScannerAddOnIsPickedOnceAndCanBeTakenBack()
    {
        LobbyManager lobby = Lobby(2);
        // SetAddScanner fills the single slot and ResetAddScanner empties it, also putting
        // addScanner back to 0; choice 4 is then kept for the start.
        lobby.SetAddScanner(1);
        Assert.Equal("1/1", Text("ScannerCount"));
        lobby.ResetAddScanner();
        Assert.Equal("0/1", Text("ScannerCount"));
        Assert.Equal(0, GameManager.Inst.scanner.addScanner);
        lobby.SetAddScanner(4);
        Enter();
        // Half a second into the shift the oxygen max is 150, oxygen has fallen by at most 10, and
        // addScanner reads 9 rather than the chosen 4.
        Engine.Run(0.5f);

        Assert.Equal(150, GameManager.Inst.scanner.oxygenMax);
        Assert.InRange(GameManager.Inst.scanner.oxygen, 140, 150);
        Assert.Equal(9, GameManager.Inst.scanner.addScanner);
    }

    [Fact]
    public void TheDeepTaskClosesEveryDoorAndStartsTheBossStage()
    {
        Lobby(7);
        BossUnitManager boss = GameManager.Inst.bossUnit;
        // SetBoss(-2) followed by ReSetBoss puts the choice back to 0; boss 1 is then chosen and
        // started after the 1.6 s lock.
        boss.SetBoss(-2);
        boss.ReSetBoss();
        Assert.Equal(0, boss.bossID);
        boss.SetBoss(1);
        Engine.Run(1.6f);
        boss.StartBossSet();

        // The deep task shuts and removes every door, starts the story radio without starting the
        // shift, and sets oxygen to 50.
        Assert.True(LVManager.Inst.doorsPos.All(p => !p.door.doorIsOpen && p.door.noDoor));
        Assert.True(RadiosManager.Inst.story);
        Assert.False(GameManager.startGame);
        Assert.Equal(50, GameManager.Inst.oxygen);
        Assert.False(GameManager.Inst.lobbyUI.activeSelf);
    }

    [Fact]
    public void TheEndlessTaskStartsAtOnceWithAnOpenGoal()
    {
        Lobby(7);
        // Choice -2 started without a reset starts the shift at once, with a goal of 999 and every
        // door present and shut.
        GameManager.Inst.bossUnit.SetBoss(-2);
        Engine.Run(1.6f);
        GameManager.Inst.bossUnit.StartBossSet();

        Assert.True(GameManager.startGame);
        Assert.Equal(999, GameManager.Inst.pointMax);
        Assert.True(LVManager.Inst.doorsPos.All(p => !p.door.doorIsOpen && !p.door.noDoor));
    }

    [Fact]
    public void AClickOnTheOpenLobbyDoorStartsTheDaysShift()
    {
        Lobby(2);
        Enter();
        Assert.True(GameManager.startGame);
        Assert.True(LVManager.Inst.creation);
        // Day 2 makes unitsData[2] the active units, with a goal of 15.
        Assert.Same(LVManager.Inst.unitsData[2], LVManager.Inst.units);
        Assert.Equal("0 / 15", Points());
        Assert.True(GameManager.Inst.InGameUI.activeSelf);
        Assert.False(GameManager.Inst.lobbyUI.activeSelf);
        Assert.False(CameraManager.Inst.noCam);
    }

    [Fact]
    public void OnAStoryDayTheShiftOpensWithTheRadioAndLockedDoors()
    {
        Lobby(1);
        // A click without the 1.6 s wait opens door 0 but does not start the shift.
        Play.Click(0);
        Assert.True(Play.Door(0).doorIsOpen);
        Assert.False(GameManager.startGame);

        // On day 1, Enter loads unitsData[1] with a goal of 10 but leaves startGame false: the
        // story radio runs first, every door is removed and locked, and the camera is held.
        Enter();
        Assert.Equal("0 / 10", Points());
        Assert.Same(LVManager.Inst.unitsData[1], LVManager.Inst.units);
        Assert.True(RadiosManager.Inst.story);
        Assert.False(GameManager.startGame);
        Assert.True(LVManager.Inst.doorsPos.All(p => p.door.noDoor && p.door.doorNoOpen));
        Assert.True(CameraManager.Inst.noCam);
    }
}
