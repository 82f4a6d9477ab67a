// Stand-in for the Discord Game SDK (namespace Discord): a client that works only while a process named
// "Discord" runs (stubs/Discord/Discord stands in for the Discord app), as the real SDK needs its app.
// UpdateActivity prints the activity and answers Ok on the next RunCallbacks.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Stubs;

namespace Discord
{
    public enum Result
    {
        Ok = 0,
        ServiceUnavailable = 1,
        InternalError = 4,
        NotRunning = 26,
    }

    [Flags]
    public enum CreateFlags
    {
        Default = 0,
        NoRequireDiscord = 1,
    }

    public enum ActivityType
    {
        Playing,
        Streaming,
        Listening,
        Watching,
    }

    public class ResultException : Exception
    {
        public ResultException(Result result) : base(result.ToString())
        {
        }
    }

    public struct ActivityTimestamps
    {
        public long Start;
    }

    public struct ActivityAssets
    {
        public string LargeImage;
    }

    public struct Activity
    {
        public ActivityType Type;
        public string Details;
        public ActivityTimestamps Timestamps;
        public ActivityAssets Assets;
        public bool Instance;
    }

    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);

        readonly Discord owner;

        internal ActivityManager(Discord owner)
        {
            this.owner = owner;
        }

        public void RegisterCommand(string command)
        {
        }

        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            Engine.Print("discord: " + activity.Details + " since " + activity.Timestamps.Start);
            if (callback != null) owner.queued.Add(() => callback(Result.Ok));
        }
    }

    public class Discord : IDisposable
    {
        internal readonly List<Action> queued = new List<Action>();
        ActivityManager activityManager;
        bool disposed;
        long lastCheck = Environment.TickCount64;

        public Discord(long clientId, ulong flags)
        {
            if (!AppRunning()) throw new ResultException(Result.NotRunning);
        }

        static bool AppRunning()
        {
            Process[] found = Process.GetProcessesByName("Discord");
            foreach (Process p in found) p.Dispose();
            return found.Length > 0;
        }

        public ActivityManager GetActivityManager()
        {
            if (activityManager == null) activityManager = new ActivityManager(this);
            return activityManager;
        }

        // Runs the queued callbacks. Fails with NotRunning once the app has gone (checked at most once a
        // second of wall-clock time).
        public void RunCallbacks()
        {
            if (disposed) throw new ResultException(Result.InternalError);
            if (Environment.TickCount64 - lastCheck >= 1000)
            {
                lastCheck = Environment.TickCount64;
                if (!AppRunning()) throw new ResultException(Result.NotRunning);
            }
            Action[] run = queued.ToArray();
            queued.Clear();
            foreach (Action a in run) a();
        }

        public void Dispose()
        {
            disposed = true;
            queued.Clear();
        }
    }
}
