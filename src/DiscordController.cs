/*
 * Shows the player's current day as a Discord Rich Presence activity, keeping a single instance
 * alive across scenes. Start reads the save through Load, turns the stored day into a status line
 * and calls InitializeDiscord, which creates the shared client once and sends the activity. Update
 * then pumps the client's callbacks and re-sends the activity when the day changes. OnSceneLoaded
 * repeats the load and send on each scene load, and an exception in Update disposes the client and
 * stops further work.
 */
using System;
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class DiscordController : MonoBehaviour
{
    /// <summary>
    /// Static, so a client made once is reused by later InitializeDiscord calls instead of being
    /// created again.
    /// </summary>
    public static Discord.Discord discord;
    /// <summary>
    /// Set true when InitializeDiscord begins and cleared on failure; Update does nothing while it
    /// is false.
    /// </summary>
    private bool isDiscordRunning = false;
    /// <summary>
    /// Unix seconds taken once in Start and sent as the start time on every update, so the elapsed
    /// time shown does not reset on scene loads.
    /// </summary>
    private static long lastTimestamps;
    public AchievementData statData;
    /// <summary>
    /// Last day sent to Discord; Update compares it with statData._Day to notice a change.
    /// </summary>
    private int lastDay;
    public string _Day;

    private bool IsDiscordRunning()
    {
        // Looks only for a running process named Discord; if none is found, Start skips all
        // Discord setup and Update stays idle.
        return Process.GetProcessesByName("Discord").Length > 0;
    }

    private static long GetTimestamps()
    {
        // Whole seconds since the Unix epoch, the unit the activity timestamp takes.
        return DateTimeOffset.Now.ToUnixTimeSeconds();
    }

    void Start()
    {
        // The copy carried over from an earlier scene survives, and the newly loaded one destroys
        // itself before it touches Discord.
        if (FindObjectsOfType<DiscordController>().Length > 1)
        {
            Destroy(gameObject); // 새로 생성된 인스턴스 파괴
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject); // 씬 전환 시 유지
        }
        // Text that stays in place if Discord is not running or setup fails before the day is
        // read.
        _Day = "Accessing The BACKGATE...";
        if (IsDiscordRunning()) // Discord가 실행 중인 경우에만 초기화
        {
            try
            {
                Load();
                lastTimestamps = GetTimestamps();
                lastDay = statData._Day;
                // Subscribed only after the save has loaded with Discord running;
                // OnApplicationQuit removes it again.
                SceneManager.sceneLoaded += OnSceneLoaded;
                if (lastDay == 0)
                {
                    _Day = "IN THE BACKGATE - TRAINING";
                }
                else if (lastDay == 1)
                {
                    _Day = "IN THE BACKGATE - DAY I";
                }
                else if (lastDay == 2)
                {
                    _Day = "IN THE BACKGATE - DAY II";
                }
                else if (lastDay == 3)
                {
                    _Day = "IN THE BACKGATE - DAY III";
                }
                else if (lastDay == 4)
                {
                    _Day = "IN THE BACKGATE - DAY IV";
                }
                else if (lastDay == 5)
                {
                    _Day = "IN THE BACKGATE - DAY V";
                }
                else if (lastDay == 6)
                {
                    _Day = "IN THE BACKGATE - D-DAY";
                }
                else if (lastDay >= 7)
                {
                    _Day = "IN THE BACKGATE - DAY ?";
                }
                InitializeDiscord();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("Discord 초기화 실패: " + ex.Message);
                isDiscordRunning = false;
            }
        }
    }

    void Update()
    {
        if (isDiscordRunning)
        {
            try
            {
                // Must run every frame so the client processes its queued events, including the
                // UpdateActivity result callback.
                discord.RunCallbacks();

                // Re-sends the activity, with the new day's text, when the saved day changes.
                if (statData._Day != lastDay)
                {
                    // Reuses the scene handler to reload the save and resend; that handler ignores
                    // its scene arguments.
                    OnSceneLoaded(default, default); // ✅ 날짜가 변경될 때 디스코드 상태 업데이트
                    lastDay = statData._Day;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Discord가 비활성화됨: " + e.Message);
                isDiscordRunning = false;
                // Disposing and nulling the static client makes the next InitializeDiscord call
                // build a new one.
                discord.Dispose();
                discord = null;
            }
        }
    }

    void OnApplicationQuit()
    {
        if (discord != null) discord.Dispose();
        // Unsubscribes from the static event so it no longer calls into this object.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void Load()
  {
    // Checks the same file that AchievementData.Save writes; when it is missing, the folder is
    // created and a default record is written.
    if (!File.Exists(Application.persistentDataPath + "/SaveData/StatData.json"))
    {
      Directory.CreateDirectory(Application.persistentDataPath + "/SaveData");
      statData.NewSaveData();
    }
    else
    {
      AchievementData json1 = JsonManager.LoadJsonFile<AchievementData>(Application.persistentDataPath, "/SaveData/StatData");
      // Copies the values into statData instead of replacing the reference, so everything holding
      // statData sees them.
      json1.SetAchievements(json1._CollectionItemIDs, json1._Day, json1._Difficulty, json1._StoryChoice, json1._Name, statData);
    }
  }

  /// <summary>
  /// Reloads the save on every scene and on a day change seen in Update, so the presence follows the
  /// day reached.
  /// </summary>
  void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Load();
        lastDay = statData._Day;
        if (lastDay == 0)
        {
            _Day = "IN THE BACKGATE - TRAINING";
        }
        else if (lastDay == 1)
        {
            _Day = "IN THE BACKGATE - DAY I";
        }
        else if (lastDay == 2)
        {
            _Day = "IN THE BACKGATE - DAY II";
        }
        else if (lastDay == 3)
        {
            _Day = "IN THE BACKGATE - DAY III";
        }
        else if (lastDay == 4)
        {
            _Day = "IN THE BACKGATE - DAY IV";
        }
        else if (lastDay == 5)
        {
            _Day = "IN THE BACKGATE - DAY V";
        }
        else if (lastDay == 6)
        {
            _Day = "IN THE BACKGATE - D-DAY";
        }
        else if (lastDay >= 7)
        {
            _Day = "IN THE BACKGATE - DAY ?";
        }
        InitializeDiscord();
    }

  void InitializeDiscord()
    {
        // Reads the save before the client is touched; the activity text comes from _Day, which
        // the caller has already set.
        Load();
        try
        {
            // Set before the client exists so Update starts pumping callbacks; the catch clears it
            // again.
            isDiscordRunning = true;

            if (discord == null)
            {
                // Created only when no client exists, so repeated calls from scene loads update
                // the same connection.
                discord = new Discord.Discord(0L, (ulong)Discord.CreateFlags.Default);
            }

            var activityManager = discord.GetActivityManager();
            // Registers the command line Discord can use to launch the game.
            activityManager.RegisterCommand("The ENDLESS BACKGATE.exe --full-screen --no-hax");

            var activity = new Discord.Activity
            {
                Type = Discord.ActivityType.Playing,
                Details = _Day,
                Timestamps =
                {
                    Start = lastTimestamps
                },
                Assets =
        {
            LargeImage = "564db341970fe514"
        },
                Instance = true
            };
           
            // The result arrives later through discord.RunCallbacks in Update, not during this
            // call.
            activityManager.UpdateActivity(activity, result =>
            {
                if (result == Discord.Result.Ok)
                    UnityEngine.Debug.Log("Discord Rich Presence 업데이트에 성공했습니다!");
                else
                    UnityEngine.Debug.LogError("Discord Rich Presence 업데이트에 실패했습니다.");
            });

            UnityEngine.Debug.Log("Discord Rich Presence 초기화 성공!");
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Discord 연결 실패: " + e.Message);
            isDiscordRunning = false;
            // Nulled without Dispose, so the next call builds a fresh client.
            discord = null;
        }
    }

    private IEnumerator CheckDiscordProcess()
    {
        yield return new WaitForSeconds(5);
        if (!isDiscordRunning)
        {
            UnityEngine.Debug.Log("Discord 재연결 시도...");
            InitializeDiscord();
        }
    }
}
