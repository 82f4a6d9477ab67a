// The radio, the days, the endings and the bosses (J65 to J86), played through the start's scene as the
// player does: into a shift through door 0, clicks on the radio, the buttons' methods, the game's own state
// for scores (what collecting posters adds up to).
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays the start scene through Play and Engine and reads the radio's private fields
/// through Wiring and Play.Field. Every test begins from its own save, through Enter, EnterBoss or
/// Play.NewSave. From line n, Next(k) lands on line n + k, which is how the story keys in the
/// comments below are counted: Enter(1) shows S1-1, so Next(9) reaches S1-10.
/// </summary>
public class StoryTests
{
    static RadiosManager Radio => RadiosManager.Inst;
    /// <summary>
    /// This reads the text component of the radio's private _Text label as the radio has left it.
    /// Tests compare it with Shown, not Story, because the tags are already gone.
    /// </summary>
    static string Line => ((LocalizedText)Wiring.Get(Radio, "_Text")).text.text;
    /// <summary>
    /// The name plate's activeSelf tells whether the line has a named speaker.
    /// </summary>
    static GameObject NamePlate => ((LocalizedText)Wiring.Get(Radio, "_NameText")).gameObject;
    static string Name => NamePlate.GetComponent<TMP_Text>().text;
    /// <summary>
    /// Story gives the raw line, tags and all. Shown strips the chat, expr and effct tags, each up
    /// to its first '&gt;', and puts the name in place of &lt;name&gt;. For example,
    /// "&lt;chat1&gt;&lt;expr1&gt;Hi &lt;name&gt;" becomes "Hi TESTER".
    /// </summary>
    static string Story(string key) => LocalizationDrop.Inst.Story.GetLocalizedValue(key);

    // The line as the radio shows it: tags gone, the saved name in.
    static string Shown(string key, string name = "TESTER") =>
        Regex.Replace(Story(key), "<(chat|expr|effct).*?>", "").Replace("<name>", name);

    static void Enter(int day, string name = "TESTER")
    {
        // "TESTER" is also Shown's default name, so the two defaults must stay the same for the
        // line checks to match.
        Play.Shift(day: day, name: name);
        Play.Hover(null);                                           // the pointer off the doors: clicks go to the radio
    }

    // The boss (or deep task) picked in the lobby and its start button.
    static void EnterBoss(int id)
    {
        Play.Lobby(7);
        // 1.6 s of play in the lobby comes first. SetBoss then picks the stage, and StartBossSet
        // starts it, so SetBoss has to come first.
        Engine.Run(1.6f);
        // The ids used in these tests are 1 for the boss, -2 for endless and -3 for blind.
        GameManager.Inst.bossUnit.SetBoss(id);
        GameManager.Inst.bossUnit.StartBossSet();
        // A tenth of a second lets the stage's start take effect before the caller asserts.
        Engine.Run(0.1f);
    }

    // Plays until the line is typed out (the typewriter's event, and the typewriter done with the text as
    // the radio left it); Next then clicks on.
    static void Typed()
    {
        // The typewriter is the TextAnimatorPlayer on the same object as the radio's text label.
        var typewriter = ((LocalizedText)Wiring.Get(Radio, "_Text")).GetComponent<Febucci.UI.TextAnimatorPlayer>();
        Engine.Run(0.05f);                                          // the tags stripped and the text taken up
        // Steps until the radio is ready for the next click and the typewriter shows as many
        // characters as the line has with every <...> tag removed; "<b>Hi</b>" counts 2. The
        // 600-step cap ends the wait on a line that never finishes typing.
        for (int i = 0; i < 600 && (!Radio.nextReady || typewriter.visibleCharacters < Regex.Replace(Line, "<[^<>]*>", "").Length); i++)
            Engine.Step();
    }

    /// <summary>
    /// Each line is typed out before its click. The click then goes on to the next line instead of
    /// only finishing the current one, as the typing test shows.
    /// </summary>
    static void Next(int lines = 1)
    {
        for (int i = 0; i < lines; i++)
        {
            Typed();
            Play.Click();
        }
    }

    // ---- J65 the radio ----

    [Fact]
    public void RadioLinesShowTheirSpeakerExpressionAndTheSavedName()
    {
        // Day 1 with the name KIM. S1-1 fades in with no speaker. S1-2 names a speaker and has KIM
        // in place of <name>.
        Enter(1, "KIM");
        Engine.Run(0.05f);
        // fade is the radio's private FadeActivate. Its fadeIn being active is what an <effct1>
        // line leaves behind.
        FadeActivate fade = Play.Field<FadeActivate>(Radio, "fade");
        Assert.True(fade.fadeIn.activeSelf);                       // <effct1>
        Assert.False(NamePlate.activeSelf);                         // <chat0>: no name plate
        Assert.Equal(Shown("S1-1", "KIM"), Line);

        Next();
        Engine.Run(0.05f);
        // characters[1] is the speaker for <chat1>. Its sprite must be the very expression object
        // at index 1, which is why Assert.Same is used and not Assert.Equal.
        Characters morgana = Play.Field<Characters[]>(Radio, "characters")[1];
        Assert.Equal(Shown("S1-2", "KIM"), Line);                   // <chat1><expr1>, <name> -> KIM
        Assert.Contains("KIM", Line);
        Assert.Equal(Story("char-1"), Name);
        Assert.True(morgana.character.gameObject.activeInHierarchy);
        Assert.Same(morgana.characterExpres[1], morgana.character.sprite);
    }

    [Fact]
    public void AClickWhileTypingFinishesTheLineAndTheNextClickGoesOn()
    {
        // count runs one ahead of the line on screen. With S1-2 shown it is 3, and the click that
        // goes on makes it 4, with S1-3 shown.
        Enter(1);
        Next();
        // 0.1 s is short of the whole line, so nextReady is still false. The first click only
        // finishes typing, and count stays 3.
        Engine.Run(0.1f);
        Assert.False(Radio.nextReady);
        Play.Click();
        Assert.True(Radio.nextReady);
        Assert.Equal(3, Radio.count);
        Assert.Equal(Shown("S1-2"), Line);

        Play.Click();
        Assert.Equal(4, Radio.count);
        Engine.Run(0.05f);
        Assert.Equal(Shown("S1-3"), Line);
    }

    [Fact]
    public void LeftShiftSkipsTheDayButNotTheEnding()
    {
        // Day 1 starts held by the radio. LeftShift skips the rest of the day's dialogue: play
        // starts and the dialog box closes.
        Enter(1);
        Play.Key(KeyCode.LeftShift);
        Assert.True(GameManager.startGame);
        Assert.False(Radio.dialogBox.gameObject.activeSelf);

        // Day 6 carries the ending, which the same key does not skip. Play stays off, and the box
        // and the story stay on.
        Enter(6);
        Play.Key(KeyCode.LeftShift);
        Assert.False(GameManager.startGame);
        Assert.True(Radio.dialogBox.gameObject.activeSelf);
        Assert.True(Radio.story);
    }

    [Fact]
    public void EffectTagsFadeOutAndSilhouetteTheSpeaker()
    {
        Enter(1);
        Next(9);                                                    // S1-10 <effct2>
        Engine.Run(0.05f);
        Assert.Equal(Shown("S1-10"), Line);
        // fadeOut comes from <effct2>, and the next line's <effct0> turns it off again.
        Assert.True(Play.Field<FadeActivate>(Radio, "fade").fadeOut.activeSelf);

        Next();                                                     // S1-11 <chat3><effct0>
        Engine.Run(0.05f);
        // characters[3] is the <chat3> speaker, named by char--1. It is still shown but tinted
        // pure black (0, 0, 0).
        Characters overseer = Play.Field<Characters[]>(Radio, "characters")[3];
        Assert.False(Play.Field<FadeActivate>(Radio, "fade").fadeOut.activeSelf);
        Assert.Equal(Story("char--1"), Name);
        Assert.Equal(new Color(0, 0, 0), overseer.character.color);
        Assert.True(overseer.character.gameObject.activeInHierarchy);
    }

    // ---- J66 choices ----

    [Fact]
    public void ChoiceButtonsHoldTheDialogueUntilOneIsPicked()
    {
        // S1-12's <effct6> brings up the choice buttons, the third one included.
        Enter(1);
        Next(11);                                                   // S1-12 <effct6>
        Typed();
        GameObject buttons = Play.Field<GameObject>(Radio, "_ChoiceBTN");
        Assert.True(buttons.activeSelf);
        Assert.True(Play.Field<GameObject>(Radio, "_ChoiceBTN3").activeSelf);
        // One more step before the button labels are read, because their texts are filled in a
        // step after the buttons show.
        Engine.Step();
        Assert.Equal(Story("S1-Choice1-1"), Play.Field<LocalizedText>(Radio, "_ChoiceBTNText").text.text);
        Assert.Equal(Story("S1-Choice3-3"), Play.Field<LocalizedText>(Radio, "_ChoiceBTNText3").text.text);
        Play.Click();
        Assert.Equal(13, Radio.count);                              // a click does not go on

        // Choice(0) hides the buttons and resumes the story at S1-13, which also shows
        // _MorganaCassian.
        Radio.Choice(0);
        Engine.Run(0.05f);
        Assert.False(buttons.activeSelf);
        Assert.True(Radio.story);
        Assert.Equal(Shown("S1-13"), Line);
        Assert.True(Radio._MorganaCassian.activeSelf);

        Next();                                                     // S1-14 <effct4>
        Engine.Run(0.05f);
        Assert.True(Play.Field<GameObject>(Radio, "pastScene").activeSelf);
    }

    [Fact]
    public void TheThirdChoiceShowsOneLineAndGoesBackToWork()
    {
        // Choice(2) jumps count to countMax. The dialogue ends on the spot: play starts, the box
        // closes and the third button hides.
        Enter(1);
        Next(11);
        Typed();
        Radio.Choice(2);
        Assert.Equal(Radio.countMax, Radio.count);
        Assert.True(GameManager.startGame);
        Assert.False(Radio.dialogBox.gameObject.activeSelf);
        Assert.False(Play.Field<GameObject>(Radio, "_ChoiceBTN3").activeSelf);
    }

    // ---- J67 end of the dialogue ----

    [Fact]
    public void TheLastLineOfTheDayStartsPlay()
    {
        // After choice 0, Next(2) reaches S1-15, the day's last line. Play stays held and door 2
        // stays shut until the click after it.
        Enter(1);
        Next(11);
        Typed();
        Radio.Choice(0);
        Next(2);                                                    // S1-15, the last line shown
        Assert.False(GameManager.startGame);
        Assert.True(Play.Door(2).noDoor);

        // That click ends the dialogue. Unit and roulette creation switch on, no door is locked,
        // the camera is freed, and the scanner's guide shows a sayStartUp- line.
        Next();
        Assert.True(GameManager.startGame);
        Assert.True(LVManager.Inst.creation && RouletteManager.Inst.creation);
        Assert.All(LVManager.Inst.doorsPos, p => Assert.False(p.door.noDoor || p.door.doorNoOpen));
        Assert.False(Radio.dialogBox.gameObject.activeSelf);
        Assert.False(CameraManager.Inst.noCam);
        Assert.True(GameManager.Inst.scanner.guideT.activeSelf);
        Assert.StartsWith("sayStartUp-", Play.Field<LocalizedText>(GameManager.Inst.scanner, "_Text").key);
    }

    [Fact]
    public void TheCreditSceneRadioPlaysAtOnceAndReturnsToTheGame()
    {
        // A save at day 4. CreditsScene loads CreditScene, and the radio starts the S22 set by
        // itself, with no door or click.
        Play.NewSave(4);
        Play.Start();
        MainManuManager.Inst.CreditsScene();
        Engine.Run(0.2f);
        Assert.True(Play.Printed("scene: CreditScene"));
        Assert.Equal(22, Radio.day);                                // days 3 to 5 play the S22 set
        Assert.Equal(Shown("S22-1"), Line);

        Next();
        Engine.Run(0.05f);
        Assert.Equal(Shown("S22-2"), Line);
        // LeftShift ends the credit dialogue. Within 2.2 s the last scene loaded is MainGame and
        // mainGame is set.
        Play.Key(KeyCode.LeftShift);
        Engine.Run(2.2f);
        Assert.Equal("scene: MainGame", Engine.Lines.Last(l => l.StartsWith("scene: ")));
        Assert.True(MainManuManager.Inst.mainGame);
    }

    // ---- J68 one-off lines ----

    [Fact]
    public void AOneOffLineHasNoNamePlateAndClosesAfterThreeSeconds()
    {
        // Day 2 with no coins, so an upgrade attempt makes the radio speak one of the RnoCoin
        // lines without a name plate.
        Enter(2);
        ItemManager.Inst.UpgradeItems(0);                           // no coins: "RnoCoin"
        Engine.Run(0.1f);
        Assert.True(Radio.dialogBox.gameObject.activeSelf);
        Assert.False(NamePlate.activeSelf);
        // Either of the two variants may be picked.
        Assert.Contains(Line, new[] { Story("RnoCoin-0"), Story("RnoCoin-1") });

        // The box is still open at 2.8 s and closed by 3.6 s, so it shuts somewhere between the
        // two.
        Engine.Run(2.7f);
        Assert.True(Radio.dialogBox.gameObject.activeSelf);
        Engine.Run(0.8f);
        Assert.False(Radio.dialogBox.gameObject.activeSelf);
    }

    // ---- J69 to J76 the days ----

    [Fact]
    public void TrainingPausesForThePosterBehindDoorZero()
    {
        // Day 0 is training: a goal of 5 posters, play on at once, and doorsPos[2] and doorsPos[3]
        // holding the same object.
        Enter(0);
        Assert.Equal(5, GameManager.Inst.pointMax);
        Assert.True(GameManager.startGame);
        Assert.Same(LVManager.Inst.doorsPos[2], LVManager.Inst.doorsPos[3]);

        Next(5);                                                    // S0-6
        Engine.Run(0.1f);
        // S0-6 pauses the story with door 0 open and exactly one poster inside. A click on the
        // radio does not go on, and count stays at 7.
        Assert.False(Radio.story);
        Assert.True(Play.Door(0).doorIsOpen);
        PosterManager poster = Assert.Single(Play.Door(0).itemInDoor);
        Play.Click();
        Assert.Equal(7, Radio.count);                               // held at line 6

        // Clicking with 1 on the hovered door takes the poster. point becomes 1, the door closes
        // and locks, and the story resumes at S0-7.
        Play.Hover(Play.Door(0));
        Play.Click(1);                                              // the poster taken
        Assert.Equal(1, GameManager.Inst.point);
        Assert.False(poster.gameObject.activeSelf);
        Assert.True(Radio.story);
        Assert.False(Play.Door(0).doorIsOpen);
        Assert.True(Play.Door(0).noDoor && Play.Door(0).doorNoOpen);
        Engine.Run(0.05f);
        Assert.Equal(Shown("S0-7"), Line);

        Next(2);                                                    // S0-9: the HP bar shown once
        // Five seconds after S0-9 the HP bar's animator object is hidden again.
        Engine.Run(5f);
        Assert.False(Play.Field<Animator>(GameManager.Inst, "HPBarAnim").gameObject.activeSelf);
    }

    [Fact]
    public void DayOneLocksTheDoorsWhileTheRadioTalks()
    {
        // Day 1 sets a goal of 10 and unit set 1. Play is held, the camera is locked with its
        // animator on, and every door is locked while the radio talks.
        Enter(1);
        Assert.Equal(10, GameManager.Inst.pointMax);
        Assert.Same(LVManager.Inst.unitsData[1], LVManager.Inst.units);
        Assert.False(GameManager.startGame);
        Assert.True(Radio.story);
        Assert.True(CameraManager.Inst.noCam && CameraManager.Inst.camAnim.enabled);
        Assert.All(LVManager.Inst.doorsPos, p => Assert.True(p.door.noDoor && p.door.doorNoOpen));
    }

    [Fact]
    public void DaysTwoToFiveStartAtOnce()
    {
        // Day 4 sets a goal of 25 and unit set 4, and starts creating units and roulettes with no
        // story shown.
        Enter(4);
        Assert.True(GameManager.startGame);
        Assert.Equal(25, GameManager.Inst.pointMax);
        Assert.Same(LVManager.Inst.unitsData[4], LVManager.Inst.units);
        Assert.True(LVManager.Inst.creation && RouletteManager.Inst.creation);
        Assert.False(Radio.story);
        Assert.False(Radio.dialogBox.gameObject.activeSelf);
    }

    [Fact]
    public void DaysFromSevenStartAtOnceWithTheLastUnitSet()
    {
        // Day 8 sets a goal of 30 with unit set 6. The unending button stays hidden; it shows only
        // in endless mode.
        Enter(8);
        Assert.True(GameManager.startGame);
        Assert.Equal(30, GameManager.Inst.pointMax);
        Assert.Same(LVManager.Inst.unitsData[6], LVManager.Inst.units);
        Assert.False(GameManager.Inst.unendingBTN.activeSelf);
    }

    [Fact]
    public void DDayPlaysTheEndLinesOpensTheDoorsAndReachesTheEnding()
    {
        // Day 6 hides the in-game UI, shows the score as "0 / ??" and turns on showEnding2.
        Enter(6);
        Assert.False(GameManager.Inst.InGameUI.activeSelf);
        Assert.Equal("0 / ??", Play.Field<TMP_Text>(GameManager.Inst, "pointText").text);
        Assert.True(Play.Field<GameObject>(Radio, "showEnding2").activeSelf);
        Next(18);                                                   // S6-end1-19
        Assert.False(GameManager.Inst.scanner.gameObject.activeSelf);
        Assert.False(GameManager.startGame);
        Next();                                                     // S6-end1-20: play starts
        Assert.True(GameManager.startGame);
        Assert.True(Play.Door(0).doorIsOpen);
        Assert.All(LVManager.Inst.doorsPos, p => Assert.False(p.door.noDoor));

        Next(7);                                                    // S6-end1-27 <effct5>
        Typed();
        Engine.Step();
        Assert.Equal(Story("S6-end1-Choice1-1"), Play.Field<LocalizedText>(Radio, "_ChoiceBTNText").text.text);
        Radio.Choice(0);
        // dmg is read before the <effct3> line. That line adds one to it and sets the death
        // message to "??".
        int dmg = GameManager.dmg;
        Next(5);                                                    // S6-end1-33 <effct3>
        Engine.Run(0.05f);
        Assert.Equal(dmg + 1, GameManager.dmg);
        Assert.Equal("??", GameOverManager.deathMessage);

        Next(6);                                                    // S6-end1-39 <effct8>
        Engine.Run(0.05f);
        // <effct8> sets ending. Once that line is typed out, a step closes the dialog box, and 2 s
        // later the error UI is up.
        Assert.True(Radio.ending);
        Typed();
        Engine.Step();
        Assert.False(Radio.dialogBox.gameObject.activeSelf);        // Day5Scene has begun
        Engine.Run(2f);
        Assert.True(Play.Field<GameObject>(GameOverManager.Inst, "errUI").activeSelf);
    }

    [Fact]
    public void TheDayNineFinalPosterHoldsTheLastPointForTheEnding()
    {
        // Day 9 at 29 points. One step turns the ending on: countMax 19, creation off, and doors 1
        // and 2 unable to open.
        Enter(9);
        GameManager.Inst.point = 29;
        Engine.Step();
        Assert.True(GameManager.Inst.ending);
        Assert.True(Radio.ending);
        Assert.Equal(19, Radio.countMax);
        Assert.False(LVManager.Inst.creation || RouletteManager.Inst.creation);
        Assert.True(Play.Door(1).doorNoOpen && Play.Door(2).doorNoOpen);
        Engine.Run(0.05f);
        Assert.Equal(Shown("S9-1"), Line);

        // Clicking with 1 takes the final poster. point reaches 30, the eye button hides, and the
        // radio jumps straight to S9-6.
        Play.Click(1);
        Assert.Equal(30, GameManager.Inst.point);
        Assert.False(Play.Field<GameObject>(GameManager.Inst, "eyeBTN").activeSelf);
        Engine.Run(0.05f);
        Assert.Equal(Shown("S9-6"), Line);
        Engine.Run(0.5f);
        Assert.False(GameOverManager.Inst.gameWin);                 // the ending holds the win back
        Play.Click(1);
        Assert.Equal(30, GameManager.Inst.point);                   // the final poster comes once
    }

    [Fact]
    public void EndlessModeMovesTheGoalOnUntilTheUnendingButton()
    {
        // Boss id -2 is endless: a goal of 999 with the unending button shown.
        EnterBoss(-2);
        Assert.True(GameManager.startGame);
        Assert.Equal(999, GameManager.Inst.pointMax);
        Assert.True(GameManager.Inst.unendingBTN.activeSelf);

        // At 998 points one step moves the goal on by 11, to 1009. The shown score keeps "??" and
        // there is no win.
        GameManager.Inst.point = 998;
        Engine.Step();
        Assert.Equal(1009, GameManager.Inst.pointMax);
        Assert.Equal("998 / ??", Play.Field<TMP_Text>(GameManager.Inst, "pointText").text);
        Assert.False(GameOverManager.Inst.gameWin);

        // THE_UNENDING ends the run at 12 points. After the 12 s tally the total is 5 + 12 + 100 =
        // 117, under the Deep Task::ENDLESS line.
        GameManager.Inst.point = 12;
        GameManager.Inst.THE_UNENDING();
        Engine.Run(12f);
        Assert.True(GameOverManager.Inst.gameWin);
        Assert.Contains("Deep Task::ENDLESS", Play.Field<TMP_Text>(GameOverManager.Inst, "_InfoText").text);
        Assert.Equal(5 + 12 + 100, GameOverManager.Inst.Pojet);
    }

    [Fact]
    public void TheBlindTaskAddsItsHundred()
    {
        // Boss id -3 is blind with a goal of 30. Reaching it gives 5 + 30 + 100 = 135.
        EnterBoss(-3);
        Assert.Equal(30, GameManager.Inst.pointMax);
        GameManager.Inst.point = 30;
        Engine.Run(12f);
        Assert.Contains("Deep Task::BLIND", Play.Field<TMP_Text>(GameOverManager.Inst, "_InfoText").text);
        Assert.Equal(5 + 30 + 100, GameOverManager.Inst.Pojet);
    }

    // ---- J77 to J81 win, next day, game over, the ending ----

    [Fact]
    public void TheWinCheckRunsFromTheFirstStepEvenAtTheTitle()
    {
        // A save at day 2 at the title, with no shift entered. Setting point to pointMax wins
        // within one 0.04 s fixed step, and the step after that has time stopped at 0.
        Play.NewSave(2);
        Play.Start();
        Assert.False(GameOverManager.Inst.gameWin);
        GameManager.Inst.point = GameManager.Inst.pointMax;
        Engine.Run(0.04f);                                          // a fixed step
        Assert.True(GameOverManager.Inst.gameWin);
        Assert.True(Play.Field<GameObject>(GameOverManager.Inst, "gameWinUI").activeSelf);
        Engine.Step();
        Assert.Equal(0f, Time.timeScale);
    }

    // Day 2 won with one hit taken: Stable +3, 15 posters, damage -3.
    static void WinDayTwoHurt()
    {
        // One hit of type 0 with the message E1, then 15 points and a step to reach the win.
        Enter(2);
        GameOverManager.deathMessage = "E1";
        GameManager.Inst.DamageType(0);
        GameManager.Inst.point = 15;
        Engine.Step();
    }

    [Fact]
    public void TheWinTallyAddsEachTermAndKeepsTheRecord()
    {
        // After the full 12 s tally the total is 3 + 15 - 3 = 15. The next-day button appears only
        // once the tally is done.
        WinDayTwoHurt();
        // GAME_DATA_PATH is the folder whose SaveData files the test reads back.
        string dir = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        Assert.False(Play.Field<GameObject>(GameOverManager.Inst, "nextDayBTN").activeSelf);
        Engine.Run(12f);
        string info = Play.Field<TMP_Text>(GameOverManager.Inst, "_InfoText").text;
        Assert.Contains("Stable", info);
        Assert.Contains("Posters Recovered: 15", info);
        Assert.Contains("Damage: 1", info);
        Assert.Equal(3 + 15 - 3, GameOverManager.Inst.Pojet);
        Assert.EndsWith("15", Play.Field<TMP_Text>(GameOverManager.Inst, "_TotalText").text);
        Assert.True(Play.Field<GameObject>(GameOverManager.Inst, "nextDayBTN").activeSelf);
        Assert.Contains("\"highestScore\":15", File.ReadAllText(dir + "/SaveData/StatisticsData.json"));
        Assert.True(Play.Printed("steam: leaderboard HighScore 15"));
    }

    [Fact]
    public void AKeyDuringTheTallyShowsTheSameTotalAtOnce()
    {
        WinDayTwoHurt();
        Engine.Run(6f);                                             // state and posters are in
        Assert.Equal(3 + 15, GameOverManager.Inst.Pojet);
        // Space in the middle of the tally jumps to the same total as the full run, 18 - 3 = 15,
        // and shows the next-day button.
        Play.Key(KeyCode.Space);
        Assert.Equal(3 + 15 - 3, GameOverManager.Inst.Pojet);
        Assert.EndsWith("15", Play.Field<TMP_Text>(GameOverManager.Inst, "_TotalText").text);
        Assert.True(Play.Field<GameObject>(GameOverManager.Inst, "nextDayBTN").activeSelf);
    }

    [Fact]
    public void NextDaySavesTheDayAfterAndReloads()
    {
        // Day 2 won at 15. After the tally GoTitle saves day 3 and reloads MainGame, so there are
        // two MainGame loads: the start's and the reload.
        Enter(2);
        string dir = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        GameManager.Inst.point = 15;
        Engine.Run(12f);                                            // the tally, then the next-day button
        GameOverManager.Inst.GoTitle();
        GameOverManager.Inst.GoTitle();                             // runs once
        Assert.Contains("\"_Day\":3", File.ReadAllText(dir + "/SaveData/StatData.json"));
        Engine.Run(2.1f);
        Assert.Equal(2, Engine.Lines.Count(l => l == "scene: MainGame"));
        Assert.Equal(3, MainManuManager.Inst.statData._Day);
    }

    [Fact]
    public void NextDayAfterTheEndingDayGoesBackToItAndShowsTheEndContent()
    {
        // Day 8 comes after the ending. GoTitle shows NoNextDay, sets endContent and saves day 7,
        // not 9, and after the reload the end content UI is up.
        Enter(8);
        string dir = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        GameManager.Inst.point = 30;
        Engine.Run(12f);
        GameOverManager.Inst.GoTitle();
        Assert.Equal("NoNextDay", Play.Field<TMP_Text>(GameOverManager.Inst, "_Day5NectDayext").text);
        Assert.True(GameManager.endContent);
        Engine.Run(2.1f);
        Assert.Contains("\"_Day\":7", File.ReadAllText(dir + "/SaveData/StatData.json"));
        Assert.True(GameManager.Inst.endContentUI.gameObject.activeSelf);
    }

    [Fact]
    public void DeathShowsTheMessageTheTipAndStopsTime()
    {
        // Three type 0 hits on day 2 are fatal. The game-over UI shows the message D2 and a tip
        // key TIP_0 to TIP_6, whose text comes in on the next step; time stops and the camera's
        // dead value is 1 or 2.
        Enter(2);
        for (int i = 0; i < 3; i++)
        {
            GameOverManager.deathMessage = "D2";
            GameManager.Inst.DamageType(0);
        }
        Engine.Step();
        Assert.True(GameOverManager.Inst.gameOverUI.activeSelf);
        Assert.Equal("D2", GameOverManager.Inst._DeathMessageText.text);
        Assert.Contains("DEAD", Play.Field<TMP_Text>(GameOverManager.Inst, "_DeathInforText").text);
        LocalizedText tip = Play.Field<LocalizedText>(GameOverManager.Inst, "_TIPText");
        Assert.Matches("^TIP_[0-6]$", tip.key);
        Engine.Step();
        Assert.Equal(LocalizationDrop.Inst.UiText.GetLocalizedValue(tip.key), tip.text.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(GameManager.startGame);
        Assert.Contains(CameraManager.Inst.camAnim.GetInteger("dead"), new[] { 1, 2 });

        GameManager.Inst.HP = 1;                                    // brought back (the AI cursor's revive)
        // HP above zero on the next step undoes the game over: the UI closes, play resumes and
        // time returns to 1.
        Engine.Step();
        Assert.False(GameOverManager.Inst.gameOverUI.activeSelf);
        Assert.True(GameManager.startGame);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DeathMessagesWithTheirOwnTextAndTheEndlessDays()
    {
        // At 1 HP, a type 2 hit with NoOxygen shows its own text from the key NoOxygenATK and sets
        // the plain message's alpha to 0.
        Enter(2);
        GameOverManager.deathMessage = "NoOxygen";
        GameManager.Inst.HP = 1;
        GameManager.Inst.DamageType(2);
        Engine.Run(0.1f);
        LocalizedText death = Play.Field<LocalizedText>(GameOverManager.Inst, "deathTextText");
        Assert.Equal(LocalizationDrop.Inst.UiText.GetLocalizedValue("NoOxygenATK"), death.text.text);
        Assert.Equal(0f, GameOverManager.Inst._DeathMessageText.color.a);

        // On day 6 the death screen reads "[ ENDLESS DAY ]" and REMOVED, and shows the tip
        // TIP_NoDay?.
        Enter(6);
        GameOverManager.deathMessage = "E3";
        GameManager.Inst.HP = 1;
        GameManager.Inst.DamageType(0);
        Engine.Run(0.1f);
        Assert.Equal("[ ENDLESS DAY ]", Play.Field<TMP_Text>(GameOverManager.Inst, "gameOverTitleText").text);
        Assert.Contains("REMOVED", Play.Field<TMP_Text>(GameOverManager.Inst, "_DeathInforText").text);
        Assert.Equal(LocalizationDrop.Inst.UiText.GetLocalizedValue("TIP_NoDay?"),
            Play.Field<LocalizedText>(GameOverManager.Inst, "_TIPText").text.text);
    }

    [Fact]
    public void TheGlitchEndingSavesTheDayAfterAndReloadsIntoTheDaySevenLobby()
    {
        // A day 6 save named KIM. ending is set by hand and EndText runs the glitch ending, whose
        // error text carries the saved name.
        Play.NewSave(6, "KIM");
        Play.Start();
        Radio.ending = true;                                        // what an <effct8> line sets
        Radio.EndText();
        Engine.Run(5f);
        TMP_Text err = Play.Field<TMP_Text>(GameOverManager.Inst, "errUIText");
        Assert.Contains("/ACCESS_ATTEMPT_NAME:KIM", err.text);
        // 30.5 s later the day text reads "Fated or Absolute" with only one MainGame load. The
        // reload comes within 2.5 s more and saves day 7.
        Engine.Run(30.5f);
        Assert.Equal("Fated or Absolute", GameManager.Inst.dayText2.text);
        Assert.Equal(1, Engine.Lines.Count(l => l == "scene: MainGame"));
        Engine.Run(2.5f);
        Assert.Equal(2, Engine.Lines.Count(l => l == "scene: MainGame"));
        Assert.Equal(7, MainManuManager.Inst.statData._Day);       // the day after the ending, saved
        // In the reloaded scene, opening door 0 shows the lobby with "DAY ?" and the day 7 boss
        // choice.
        Play.Open(Play.Door(0), 1f);
        LobbyManager lobby = GameManager.Inst.lobbyUI.GetComponent<LobbyManager>();
        Assert.Equal("DAY ?", Play.Field<TMP_Text>(lobby, "dayLobbyText").text);
        Assert.True(Play.Field<GameObject>(lobby, "_Day7UI").activeSelf);  // the boss choice
    }

    // ---- J82 to J86 the boss stage ----

    [Fact]
    public void TheBossStageStartsWithItsRadioAndManual()
    {
        // Boss 1 starts on radio set 7 with 42 lines. Play is held, reminiscence is shown, oxygen
        // is 50 in both the game and the scanner, and the manual's keys are replaced by the
        // boss's.
        EnterBoss(1);
        Assert.Equal(7, Radio.day);
        Assert.Equal(42, Radio.countMax);
        Assert.True(Radio.story);
        Assert.False(GameManager.startGame);
        Assert.True(Play.Field<GameObject>(GameManager.Inst.bossUnit, "reminiscence").activeSelf);
        Assert.Equal(50, GameManager.Inst.oxygen);
        Assert.Equal(50, GameManager.Inst.scanner.oxygen);
        LocalizedText[] manual = GameManager.manual._ManualLogTexts;
        Assert.Equal("ManualNo", manual.First(t => t.name == "E1").key);
        Assert.Equal("Manual-Boss1-3", manual.First(t => t.name == "U3").key);
        Engine.Run(0.05f);
        Assert.Equal(Shown("S7-1"), Line);

        // LeftShift and a step start play at time scale 1.25, the speed for page 1.
        Play.Key(KeyCode.LeftShift);
        Engine.Step();
        Assert.True(GameManager.startGame);
        Assert.Equal(1.25f, Time.timeScale);                        // page 1
    }

    [Fact]
    public void TenPointsTurnThePageStopPlayAndStartItsRadio()
    {
        // Door 1 is opened first. At 12 points one step turns to page 2, cuts point to 10, closes
        // the door, locks every door and starts radio set 8 with 47 lines.
        EnterBoss(1);
        Play.Key(KeyCode.LeftShift);
        Play.Door(1).Door(true);
        GameManager.Inst.point = 12;
        Engine.Step();
        BossUnitManager boss = GameManager.Inst.bossUnit;
        Assert.Equal(2, boss.page);
        Assert.Equal(10, GameManager.Inst.point);
        Assert.False(GameManager.startGame);
        Assert.False(Play.Door(1).doorIsOpen);
        Assert.All(LVManager.Inst.doorsPos, p => Assert.True(p.door.noDoor && p.door.doorNoOpen && !p.door.doorOpenReady));
        Assert.Equal(8, Radio.day);
        Assert.Equal(47, Radio.countMax);
        Engine.Run(0.05f);
        Assert.Equal(Shown("S8-1"), Line);

        // Time scale is reset to 1 before the step, and page 2 sets it back to 1.4.
        Play.Key(KeyCode.LeftShift);
        Time.timeScale = 1f;                                        // as after the menu
        Engine.Step();
        Assert.Equal(1.4f, Time.timeScale);
    }

    [Fact]
    public void PageThreeHealsThenItsCutsceneBringsTheAlterEgos()
    {
        // Page 2 is reached at 10 points. At 20 points page 3 begins, raising HP from 1 to 3, with
        // a 29-line set.
        EnterBoss(1);
        Play.Key(KeyCode.LeftShift);
        GameManager.Inst.point = 10;
        Engine.Step();
        Play.Key(KeyCode.LeftShift);
        GameManager.Inst.HP = 1;
        GameManager.Inst.point = 20;
        Engine.Step();
        BossUnitManager boss = GameManager.Inst.bossUnit;
        Assert.Equal(3, boss.page);
        Assert.Equal(3f, GameManager.Inst.HP);
        Assert.Equal(29, Radio.countMax);

        Play.Key(KeyCode.LeftShift);                                // the dialogue's end starts the cutscene
        Assert.True(boss.cutScence);
        Assert.True(Play.Field<GameObject>(boss, "anotherCassian").activeSelf);
        Assert.All(MainManuManager.Inst.uiList, c => Assert.False(c.enabled));
        Assert.False(GameManager.startGame);
        Engine.Run(9f);                                             // 11 s at time scale 1.25
        Assert.True(GameManager.startGame);
        Assert.False(Play.Field<GameObject>(boss, "anotherCassian").activeSelf);
        Assert.True(Play.Field<GameObject>(boss, "bossDayUI").activeSelf);
        // After the cutscene the level's unit set is anotherCassianUnits itself.
        Assert.Same(Play.Field<AbnormalData>(boss, "anotherCassianUnits"), LVManager.Inst.units);
        Assert.All(MainManuManager.Inst.uiList, c => Assert.True(c.enabled));
        Assert.True(Play.Door(0).noDoor);
        Engine.Run(2.5f);                                           // 3 s more
        Assert.False(Play.Door(0).noDoor);
        Assert.True(LVManager.Inst.creation);
    }

    [Fact]
    public void TheLastPageLiftsTheGoal()
    {
        EnterBoss(1);
        BossUnitManager boss = GameManager.Inst.bossUnit;
        Play.Key(KeyCode.LeftShift);
        // With page set to 3 by hand, 29 points and a step turn to page 4: a goal of 99,
        // infinityPoint on and radio set 10.
        boss.page = 3;                                              // past the cutscene
        GameManager.Inst.point = 29;
        Engine.Step();
        Assert.Equal(4, boss.page);
        Assert.Equal(99, GameManager.Inst.pointMax);
        Assert.True(GameManager.Inst.infinityPoint);
        Assert.Equal(10, Radio.day);
        Engine.Run(0.05f);
        Assert.Equal(Shown("S10-1"), Line);
    }

    // The boss day won on its last page with 30 posters and full HP: Normal +5, posters +30, doubled.
    static void WinBossDay()
    {
        // No step is run here; the caller's Engine.Run brings the win.
        EnterBoss(1);
        Play.Key(KeyCode.LeftShift);
        GameManager.Inst.bossUnit.page = 4;
        GameManager.Inst.point = 30;
    }

    [Fact]
    public void ABossWinDoublesTheScoreAndShowsTheClearBeforeTheReload()
    {
        // After the full tally the total is (5 + 30) * 2 = 70.
        WinBossDay();
        string dir = System.Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        Engine.Run(12f);
        Assert.Contains("Fated or Absolute", Play.Field<TMP_Text>(GameOverManager.Inst, "_InfoText").text);
        Assert.Equal((5 + 30) * 2, GameOverManager.Inst.Pojet);

        GameOverManager.Inst.GoTitle();
        // 4.2 s after GoTitle the boss clear UI is up before any reload. The reload comes within 6
        // s more and saves day 7 again.
        Engine.Run(4.2f);
        Assert.True(GameOverManager.Inst.BossClearUI.activeSelf);
        Assert.Equal(1, Engine.Lines.Count(l => l == "scene: MainGame"));
        Engine.Run(6f);
        Assert.Equal(2, Engine.Lines.Count(l => l == "scene: MainGame"));
        Assert.Contains("\"_Day\":7", File.ReadAllText(dir + "/SaveData/StatData.json"));
    }

    [Fact]
    public void AKeyDuringABossDaysTallyDoublesTheWholeTotal()
    {
        // Space at 6 s doubles the whole running total, 35 to 70, the same as the full tally, and
        // _TotalText ends in 70.
        WinBossDay();
        Engine.Run(6f);                                             // state and posters are in
        Play.Key(KeyCode.Space);
        Assert.Equal((5 + 30) * 2, GameOverManager.Inst.Pojet);     // as the full tally
        Assert.EndsWith("70", Play.Field<TMP_Text>(GameOverManager.Inst, "_TotalText").text);
    }
}
