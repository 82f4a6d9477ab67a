// Stand-in for Steamworks.NET (the Steam client API), only what an achievement and leaderboard wrapper
// calls: it acts as a running, signed-in Steam client, keeps achievements and leaderboards in memory,
// prints a line per unlock and per score upload, and delivers call results on SteamAPI.RunCallbacks()
// or at the start of the next frame, whichever comes first.
using System;
using System.Collections.Generic;
using Stubs;

namespace Steamworks
{
    public struct SteamAPICall_t
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
    }

    public static class SteamAPI
    {
        // Call results waiting for delivery, by call handle.
        internal static readonly Dictionary<ulong, object> pending = new Dictionary<ulong, object>();
        internal static readonly List<Action> listeners = new List<Action>();
        static ulong lastCall;

        public static bool Init()
        {
            return true;
        }

        // Hands every finished call result to the CallResult waiting for it.
        public static void RunCallbacks()
        {
            foreach (Action deliver in listeners.ToArray()) deliver();
        }

        internal static SteamAPICall_t Queue(object result)
        {
            pending[++lastCall] = result;
            Schedule();
            return new SteamAPICall_t(lastCall);
        }

        internal static void Schedule()
        {
            Engine.Later(RunCallbacks);
        }
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();
        static readonly List<string> boardNames = new List<string>();
        static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return pchName != null;
        }

        public static bool SetAchievement(string pchName)
        {
            if (pchName == null) return false;
            if (achieved.Add(pchName)) Engine.Print("steam: achievement " + pchName);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }

        // Clears the user's stats, and with bAchievementsToo the achievements (leaderboards stay).
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (bAchievementsToo) achieved.Clear();
            return true;
        }

        // Every board name is found.
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            int i = boardNames.IndexOf(pchLeaderboardName);
            if (i < 0)
            {
                boardNames.Add(pchLeaderboardName);
                i = boardNames.Count - 1;
            }
            return SteamAPI.Queue(new LeaderboardFindResult_t
            {
                m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)i + 1), m_bLeaderboardFound = 1
            });
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            ulong id = hSteamLeaderboard.m_SteamLeaderboard;
            if (id == 0 || id > (ulong)boardNames.Count) return SteamAPICall_t.Invalid;
            string name = boardNames[(int)id - 1];
            int old;
            if (!bestScores.TryGetValue(name, out old) || nScore > old) bestScores[name] = nScore;
            Engine.Print("steam: leaderboard " + name + " " + nScore + " (best " + bestScores[name] + ")");
            return SteamAPI.Queue(new LeaderboardScoreUploaded_t { m_bSuccess = 1 });
        }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate callback;
        ulong call;

        public CallResult(APIDispatchDelegate func = null)
        {
            callback = func;
            SteamAPI.listeners.Add(Deliver);
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        // Waits for the result of hAPICall (a newer Set replaces the call waited for).
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) callback = func;
            call = hAPICall.m_SteamAPICall;
            if (SteamAPI.pending.ContainsKey(call)) SteamAPI.Schedule();
        }

        void Deliver()
        {
            object result;
            if (call == 0 || !SteamAPI.pending.TryGetValue(call, out result) || !(result is T)) return;
            SteamAPI.pending.Remove(call);
            call = 0;
            if (callback != null) callback((T)result, false);
        }
    }
}
