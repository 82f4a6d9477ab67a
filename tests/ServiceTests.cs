// Statistics (J18), the best score and the leaderboard (J19), achievements (J20), the feedback form (J15,
// with stubs/FormServer as the receiver), Discord presence (J16, with stubs/Discord/Discord as the client),
// the Windows alerts (J22, stubs/user32) and the microphone's recording (J43).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Steamworks;
using Stubs;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests use real child processes and environment variables for the feedback receiver,
/// Discord and the microphones. Each test clears them in a finally block, so later tests do not
/// inherit them.
/// </summary>
public class ServiceTests
{
    /// <summary>
    /// Walks up from the test binary's folder until one of its parents holds stubs/FormServer. If
    /// no parent does, dir becomes null and Path.Combine throws ArgumentNullException.
    /// </summary>
    static string Root()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "FormServer"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    static string Stats(string save) => File.ReadAllText(save + "/SaveData/StatisticsData.json");

    // From the title: the lobby through door 0, then what `lobby` does there, then the shift through the same door.
    static void EnterShift(Action lobby = null)
    {
        // The 1.6 s pause passes the lobby door's 1.5 s lock before door 0 is clicked shut.
        Play.Open(Play.Door(0), 1);
        lobby?.Invoke();
        Engine.Run(1.6f);
        Play.Shut(Play.Door(0));
    }

    // Day 7: in the lobby a proposal (if any) and the endless deep task (boss -2), started with its button;
    // `during` plays in the shift; then the unending button lowers the goal to the score and the day is won.
    static void WinEndlessDay(int proposal = 0, Action during = null)
    {
        Play.Open(Play.Door(0), 1);
        // A proposal of 0 means none is set.
        if (proposal != 0) UnityEngine.Object.FindObjectOfType<LobbyManager>().SetProposal(proposal);
        BossUnitManager boss = UnityEngine.Object.FindObjectOfType<BossUnitManager>();
        boss.SetBoss(-2);
        boss.StartBossSet();
        Engine.Run(1);
        during?.Invoke();
        // The day is played for 15 s after THE_UNENDING, so that the win and its saving and
        // uploads have run before the asserts.
        GameManager.Inst.THE_UNENDING();
        Engine.Run(15);
    }

    static int FreePort()
    {
        // Port 0 makes the OS choose a free port. The listener is stopped so the chosen port can
        // then be given to another process.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact]
    public void CountedActionsAreSavedAndSurviveAReload()
    {
        string save = Play.NewSave(2);
        Play.Start();
        EnterShift();
        // doorOpenClosed 2 comes from EnterShift's open and shut of door 0. The right click on
        // door 1 gives knockNumber 1.
        Play.Knock(Play.Door(1));
        Engine.Run(1);
        Play.Key(KeyCode.R);
        Engine.Run(0.5f);

        Assert.Contains("\"doorOpenClosed\":2,\"knockNumber\":1", Stats(save));
        Assert.Equal(2, StatisticsManager.Inst.statData.doorOpenClosed);
        Assert.Equal(1, StatisticsManager.Inst.statData.knockNumber);
        // statTexts[2] is the on-screen text for doorOpenClosed.
        Assert.Equal("2", StatisticsManager.Inst.statTexts[2].text);
    }

    [Fact]
    public void AWonDayBeatingTheBestSavesItUploadsItAndGrantsItsAchievements()
    {
        // Achievements are reset first, so each one asserted below was granted in this test.
        SteamUserStats.ResetAllStats(true);
        string save = Play.NewSave(7);
        Play.Start();
        WinEndlessDay(proposal: 3);

        int total = GameOverManager.Inst.Pojet;
        Assert.True(total > 0);
        // The trailing space in the match keeps a longer score that starts with the same digits
        // from matching.
        Assert.True(Play.Printed("steam: leaderboard HighScore " + total + " "));
        Assert.Contains("\"highestScore\":" + total + ",", Stats(save));
        foreach (string id in new[] { "STARTDAY_1", "CONTRACT_BREACH", "NO_DAMAGE", "THE_FIRST_PROPOSAL" })
            Assert.True(SteamUserStats.GetAchievement(id, out bool got) && got, id);
        Assert.False(SteamUserStats.GetAchievement("FIRST_DEATH", out bool died) && died);

        // After a retry, a counted action keeps the new best (the counters reload before they save).
        MainManuManager.Inst.GameRetry();
        Engine.Run(0.5f);
        Play.Open(Play.Door(0), 1);
        Assert.Contains("\"highestScore\":" + total + ",\"deathsNumber\":0,\"doorOpenClosed\":2,", Stats(save));
    }

    [Fact]
    public void ALowerTotalKeepsTheStoredBestAndUploadsNothing()
    {
        string save = Play.NewSave(7);
        Directory.CreateDirectory(save + "/SaveData");
        // A stored best of 500 with 3 deaths. The day's total is below 500, so both stored values
        // stay and no leaderboard line is printed.
        File.WriteAllText(save + "/SaveData/StatisticsData.json", "{\"highestScore\":500,\"deathsNumber\":3}");
        Play.Start();
        WinEndlessDay();

        Assert.True(GameOverManager.Inst.Pojet < 500);
        Assert.False(Play.Printed("steam: leaderboard"));
        Assert.Contains("\"highestScore\":500,\"deathsNumber\":3,", Stats(save));
    }

    [Fact]
    public void AWinAfterAHitWithTheScannerOutOfOxygenGrantsSoleSurvivorButNotNoDamage()
    {
        SteamUserStats.ResetAllStats(true);
        Play.NewSave(7);
        Play.Start();
        WinEndlessDay(during: () =>
        {
            // Oxygen at -5 with no add-on kills the scanner. Then one type-0 damage is dealt under
            // the death message "E1".
            GameManager.Inst.scanner.oxygen = -5;
            GameOverManager.deathMessage = "E1";
            GameManager.Inst.DamageType(0);
            Engine.Run(1);
        });

        Assert.False(GameManager.Inst.scanner.enabled);
        Assert.True(SteamUserStats.GetAchievement("SOLE_SURVIVOR", out bool alone) && alone);
        Assert.True(SteamUserStats.GetAchievement("STARTDAY_1", out bool won) && won);
        Assert.False(SteamUserStats.GetAchievement("NO_DAMAGE", out bool unhurt) && unhurt);
        Assert.False(SteamUserStats.GetAchievement("THE_FIRST_PROPOSAL", out bool proposed) && proposed);
    }

    // The error box of ErrorTarget (user32's MessageBox) runs on to its damage; with the one-hit proposal
    // that is a death, which is counted and grants FIRST_DEATH.
    [Fact]
    public void AnErrorBoxRunsOnToADeathThatIsCountedAndGrantsFirstDeath()
    {
        SteamUserStats.ResetAllStats(true);
        string save = Play.NewSave(3);
        Play.Start();
        // The set at index 3 of unitsData is replaced by one holding only I4_ErrorTarget, so it is
        // the only unit that can come.
        GameObject errorTarget = LVManager.Inst.unitsData[3].abnormalData.First(u => u.name == "I4_ErrorTarget");
        LVManager.Inst.unitsData[3] = Wiring.Units(errorTarget);
        EnterShift(() => UnityEngine.Object.FindObjectOfType<LobbyManager>().SetProposal(2));
        Play.Visitor(30);
        // Play.Visitor has left the pointer on the visitor's door, so this right click knocks
        // there. The next 9 s play the error box on to the death.
        Play.Click(1);
        Engine.Run(9);

        Assert.Equal("I4", GameOverManager.deathMessage);
        Assert.True(GameOverManager.Inst.gameOverUI.activeSelf);
        Assert.True(SteamUserStats.GetAchievement("FIRST_DEATH", out bool died) && died);
        Assert.Contains("\"deathsNumber\":1,", Stats(save));
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("exception:"));
    }

    // ErrorDoor minimises the window through user32 (GetActiveWindow, ShowWindow) and then hurts.
    [Fact]
    public void OpeningTheSideDoorOnAHostileFakeDoorMinimisesAndHurts()
    {
        Play.NewSave(3);
        Play.Start();
        // The side door's units are replaced by a set holding only D1_ErrorDoor. Up to 600 Steps
        // then wait for an ErrorDoor to appear after the first DoorBTN.
        EHWManager.Inst.units = Wiring.Units(EHWManager.Inst.units.abnormalData.First(u => u.name == "D1_ErrorDoor"));
        EnterShift();
        EHWDoorManager.Inst.DoorBTN();
        ErrorDoor fake = null;
        for (int i = 0; i < 600 && fake == null; i++)
        {
            Engine.Step();
            fake = UnityEngine.Object.FindObjectOfType<ErrorDoor>();
        }
        Assert.NotNull(fake);
        Engine.Step();
        Assert.True(EHWDoorManager.Inst.doorClose);
        // With the fake's id set to 0, the next DoorBTN opens the side door onto it. The fake
        // disappears and HP drops by one under "D1".
        fake.id = 0;
        float hp = GameManager.Inst.HP;

        EHWDoorManager.Inst.DoorBTN();
        Engine.Step();

        Assert.False(fake.gameObject.activeSelf);
        Assert.Equal("D1", GameOverManager.deathMessage);
        Assert.Equal(hp - 1, GameManager.Inst.HP);
        Assert.True(Play.Printed("log: Stand Alone Windows"));
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("exception:"));
    }

    [Fact]
    public void FeedbackReachesTheReceiverAndEmptyTextSendsNothing()
    {
        string log = Path.Combine(Path.GetTempPath(), "form-" + Guid.NewGuid().ToString("N") + ".log");
        string url = "http://127.0.0.1:" + FreePort();
        // The server's bin subfolder name is taken from the test binary's own path. For example,
        // ".../bin/Debug/net10.0/" is trimmed, its parent is ".../bin/Debug", and the name used is
        // "Debug".
        var info = new ProcessStartInfo("dotnet")
        {
            UseShellExecute = false, RedirectStandardOutput = true,
            ArgumentList = { Path.Combine(Root(), "stubs", "FormServer", "bin", Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/'))), "net10.0", "FormServer.dll") },
        };
        info.Environment["FORM_SERVER_URL"] = url;
        info.Environment["FORM_SERVER_LOG"] = log;
        using Process server = Process.Start(info);
        // The game is given the same URL through FORM_SERVER_URL that the server was started with.
        Environment.SetEnvironmentVariable("FORM_SERVER_URL", url);
        try
        {
            // Reading the first line of the server's output waits until it reports that it is
            // listening, before anything is sent.
            Assert.StartsWith("form server: listening", server.StandardOutput.ReadLine());
            Play.NewSave(2);
            Play.Start();
            Play.Key(KeyCode.Escape);
            FeedbackManager form = UnityEngine.Object.FindObjectOfType<FeedbackManager>();
            LocalizedText result = form.SendFeedbackText;

            // An empty form gives "NoSendFeedback", and no log file means nothing reached the
            // server.
            form.SubmitFeedback();
            Engine.Run(0.2f);
            Assert.Equal("NoSendFeedback", result.key);
            Assert.False(File.Exists(log));

            // With text and the bug category set, the result shows the localised "SendFeedback"
            // text, and the log holds the category, the text and a field with the version and the
            // saved day 2.
            form.transform.Find("FeedbackInput").GetComponent<TMP_InputField>().text = "the door sticks";
            form.categoryBug.isOn = true;
            form.SubmitFeedback();
            Engine.Run(0.2f);
            Assert.Equal("SendFeedback", result.key);
            Assert.Equal(LocalizationDrop.Inst.UiText.GetLocalizedValue("SendFeedback"), result.GetComponent<TMP_Text>().text);
            string sent = File.ReadAllText(log);
            Assert.Contains("form: entry.763638790 = 버그 제보", sent);
            Assert.Contains("form: entry.177374678 = the door sticks", sent);
            Assert.Contains("form: entry.883292606 = v1.0\\n진행 일차: 2\\nOS 버전: ", sent);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FORM_SERVER_URL", null);
            // Killing the server and deleting the log run even when an assert fails. The variable
            // is cleared first, so later tests send nowhere.
            server.Kill();
            File.Delete(log);
        }
    }

    [Fact]
    public void FeedbackWithTheReceiverDownShowsTheFailure()
    {
        // Nothing listens on this free port, so sending fails and an error line is printed.
        Environment.SetEnvironmentVariable("FORM_SERVER_URL", "http://127.0.0.1:" + FreePort());
        try
        {
            Play.NewSave(2);
            Play.Start();
            Play.Key(KeyCode.Escape);
            FeedbackManager form = UnityEngine.Object.FindObjectOfType<FeedbackManager>();
            form.transform.Find("FeedbackInput").GetComponent<TMP_InputField>().text = "hello";
            form.SubmitFeedback();
            Engine.Run(0.2f);

            Assert.Equal("NoSendFeedback", form.SendFeedbackText.key);
            Assert.True(Play.Printed("error: 전송 실패: "));
        }
        finally
        {
            Environment.SetEnvironmentVariable("FORM_SERVER_URL", null);
        }
    }

    [Fact]
    public void DiscordShowsTheSavedDayAndTheLaunchTimeFromTheStart()
    {
        using Process client = Process.Start(new ProcessStartInfo(Path.Combine(Root(), "stubs", "Discord", "Discord")) { UseShellExecute = false });
        try
        {
            // Waits up to 100 × 20 ms, that is 2 s, for a process named Discord to show.
            for (int i = 0; i < 100 && Process.GetProcessesByName("Discord").Length == 0; i++) System.Threading.Thread.Sleep(20);
            // The launch time is taken before the scene starts, so the presence's start time must
            // lie between it and the time after Play.Start.
            long launch = DateTimeOffset.Now.ToUnixTimeSeconds();
            Play.NewSave(2);
            Play.Start();
            string first = Engine.Lines.First(l => l.StartsWith("discord:"));
            Assert.StartsWith("discord: IN THE BACKGATE - DAY II since ", first);
            Assert.InRange(long.Parse(first.Substring(first.LastIndexOf(' ') + 1)), launch, DateTimeOffset.Now.ToUnixTimeSeconds());

            MainManuManager.Inst.GameRetry();
            Engine.Run(0.5f);

            // After a retry the presence line is identical, start time included, and the success
            // log has appeared twice.
            Assert.Equal(first, Engine.Lines.Last(l => l.StartsWith("discord:")));   // the same start time
            Assert.Equal(2, Engine.Lines.Count(l => l == "log: Discord Rich Presence 업데이트에 성공했습니다!"));
        }
        finally
        {
            Application.Quit();
            // Kill(true) also ends the stub client's child processes.
            client.Kill(true);
        }
    }

    [Fact]
    public void WithoutDiscordNothingIsSent()
    {
        Play.NewSave(2);
        Play.Start();
        MainManuManager.Inst.GameRetry();
        Engine.Run(0.5f);

        // With no Discord process running, no presence line and no line mentioning Discord is
        // printed.
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("discord:") || l.Contains("Discord"));
    }

    // Mic keeps the microphone it found for the whole run (a static); each test starts as a new launch.
    static void NewLaunch(string microphones)
    {
        // activeMic is a private static, reset to null through reflection. GAME_MICROPHONES gives
        // the microphones to report, and null means none.
        typeof(Mic).GetField("activeMic", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Environment.SetEnvironmentVariable("GAME_MICROPHONES", microphones);
    }

    // The minute rollover's recording (RecSnd) is played at second 5, amplified tenfold and clamped once
    // its 5 s are recorded, and dropped at second 10.
    [Fact]
    public void AMicrophoneRecordingIsAmplifiedAndPlayedAtSecondFive()
    {
        NewLaunch("USB Mic");
        try
        {
            Play.NewSave(2);
            Play.Start();
            EnterShift();
            Mic.RecSnd();
            // Six seconds pass second 5, when the recording plays, and the "sound: Microphone"
            // line confirms it played.
            Engine.Run(6);
            Assert.True(Play.Printed("sound: Microphone"));
            float[] samples = new float[Mic.aud.clip.samples];
            Mic.aud.clip.GetData(samples, 0);
            // A maximum of exactly 1 and a minimum of exactly -1 show the clamp after the tenfold
            // gain. A sample strictly between 0.5 and 1 shows that not every sample sits at the
            // clamp.
            Assert.Equal(1f, samples.Skip(44100).Max());   // all of it, past its first moment
            Assert.Equal(-1f, samples.Min());
            Assert.Contains(samples, s => s > 0.5f && s < 1f);
            // Five more seconds pass second 10, and by then the clip has been dropped.
            Engine.Run(5);
            Assert.Null(Mic.aud.clip);
        }
        finally
        {
            NewLaunch(null);
        }
    }

    [Fact]
    public void WithoutAMicrophoneNothingIsRecorded()
    {
        // With no microphones reported, RecSnd records nothing: no clip is set and no sound line
        // is printed.
        NewLaunch(null);
        Play.NewSave(2);
        Play.Start();
        EnterShift();
        Mic.RecSnd();
        Engine.Run(6);

        Assert.Null(Mic.aud.clip);
        Assert.False(Play.Printed("sound: Microphone"));
    }
}
