// Stand-in for UnityEngine's Microphone. The devices come from GAME_MICROPHONES (comma-separated names;
// none when unset). A recording is a quiet 440 Hz sine (amplitude 0.15) of the asked length, and the
// position advances with time since Start; the clip holds the samples up to the position.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Microphone
    {
        class Recording
        {
            public AudioClip clip;
            public bool loop;
            public float startTime;
        }

        static readonly Dictionary<string, Recording> recordings = new Dictionary<string, Recording>();

        public static string[] devices
        {
            get
            {
                string list = Environment.GetEnvironmentVariable("GAME_MICROPHONES");
                if (string.IsNullOrWhiteSpace(list)) return new string[0];
                var names = new List<string>();
                foreach (string n in list.Split(','))
                {
                    if (n.Trim().Length > 0) names.Add(n.Trim());
                }
                return names.ToArray();
            }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            int length = lengthSec * frequency;
            AudioClip clip = AudioClip.Create("Microphone", length, 1, frequency, false);
            var r = new Recording
            {
                clip = clip, loop = loop, startTime = Time.realtimeSinceStartup
            };
            recordings[deviceName ?? ""] = r;
            // As in Unity, the clip fills while it records: a read first writes the samples recorded
            // since the last one (up to the end of the first pass).
            int written = 0;
            clip.recording = () =>
            {
                int upTo = (int)Math.Min((long)((Time.realtimeSinceStartup - r.startTime) * frequency), length);
                var data = new float[Math.Max(0, upTo - written)];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = 0.15f * (float)Math.Sin(2.0 * Math.PI * 440.0 * (written + i) / frequency);
                }
                clip.SetData(data, written);
                written += data.Length;
            };
            return clip;
        }

        // Samples recorded so far: the time since Start on Time.realtimeSinceStartup (which also grows
        // while a frame busy-waits) times the frequency; 0 when not recording.
        public static int GetPosition(string deviceName)
        {
            Recording r;
            if (!recordings.TryGetValue(deviceName ?? "", out r)) return 0;
            double seconds = Time.realtimeSinceStartup - r.startTime;
            long pos = (long)(seconds * r.clip.frequency);
            int length = r.clip.samples;
            if (r.loop) return (int)(pos % length);
            return (int)Math.Min(pos, length);
        }

        public static void End(string deviceName)
        {
            recordings.Remove(deviceName ?? "");
        }
    }
}
