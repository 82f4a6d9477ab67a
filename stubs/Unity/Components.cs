// Stand-in for UnityEngine's built-in components and assets: Camera (orthographic), Canvas, Renderer,
// SpriteRenderer, Sprite, TextAsset, Animator (parameters and the clip effects a scene gives it),
// AudioSource (isPlaying for the clip's length, a sound line on Play) and AudioClip. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public static Camera main =>
            Engine.LiveObjects().Where(g => g.tag == "MainCamera").SelectMany(g => g.components).OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);

        float Scale => orthographicSize / (Screen.height / 2f);

        /// <summary>
        /// This is orthographic only and ignores the camera's rotation, while Unity's conversion
        /// uses the camera's full view and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Scale, c.y + (p.y - Screen.height / 2f) * Scale, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Scale + Screen.width / 2f, (p.y - c.y) / Scale + Screen.height / 2f, p.z - c.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public sealed class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public class RuntimeAnimatorController : Object { }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    // One thing a clip does at a time after it starts: an animation event (method, arg) or a switch (target on/off).
    [Serializable]
    public class AnimatorClipEffect
    {
        public string when;
        public float delay;
        public string method;
        public string arg;
        public GameObject target;
        public bool active;
    }

    public class Animator : Behaviour
    {
        public List<AnimatorClipEffect> effects = new List<AnimatorClipEffect>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<(AnimatorClipEffect effect, double at)> pending = new List<(AnimatorClipEffect, double)>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }

        public void AddEffect(string when, float delay, string method, string arg = null) =>
            effects.Add(new AnimatorClipEffect { when = when ?? "", delay = delay, method = method, arg = arg });

        public void AddEffect(string when, float delay, GameObject target, bool active) =>
            effects.Add(new AnimatorClipEffect { when = when ?? "", delay = delay, target = target, active = active });

        double Now => updateMode == AnimatorUpdateMode.UnscaledTime ? Engine.UnscaledNow : Engine.ScaledNow;

        void Schedule(string when)
        {
            if (!isActiveAndEnabled) return;
            foreach (AnimatorClipEffect e in effects.Where(e => e.when == when))
                pending.Add((e, Now + e.delay));
        }

        /// <summary>
        /// There is no state machine here, and the trigger stays set, while Unity resets a trigger
        /// once a transition consumes it. Each effect whose when equals the name is queued with its
        /// delay.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; Schedule(name); }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            // Effects listed under "!name" run when the bool turns off, and setting the same value
            // again queues nothing.
            if (value && !was) Schedule(name);
            if (!value && was) Schedule("!" + name);
        }

        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;

        public void SetInteger(string name, int value) => parameters[name] = value;

        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;

        public void Rebind()
        {
            parameters.Clear();
            pending.Clear();
            Schedule("");
        }

        void OnEnable() => Schedule("");

        void OnDisable() => pending.Clear();

        void Update()
        {
            foreach (var p in pending.Where(p => p.at <= Now).ToList())
            {
                pending.Remove(p);
                if (!isActiveAndEnabled) return;
                Apply(p.effect);
            }
        }

        void Apply(AnimatorClipEffect e)
        {
            if (e.method == null)
            {
                if (e.target != null) e.target.SetActive(e.active);
                return;
            }
            // Every MonoBehaviour on the object that has a method of this name with at most one
            // parameter is called. The arg is converted from its text form, and a missing arg is
            // taken as "0".
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == e.method && x.GetParameters().Length <= 1);
                if (method == null) continue;
                ParameterInfo[] ps = method.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { Convert.ChangeType(e.arg ?? "0", ps[0].ParameterType) };
                try { method.Invoke(m, args); }
                catch (Exception ex) { Engine.Report(ex, e.method); }
            }
        }
    }

    public sealed class AudioClip : Object
    {
        float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : samples / (float)frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        // Set by the Microphone stand-in: brings a recording's samples up to date before they are read.
        internal Action recording;

        public bool GetData(float[] buffer, int offsetSamples)
        {
            recording?.Invoke();
            Array.Copy(data, offsetSamples * channels, buffer, 0, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            Array.Copy(buffer, 0, data, offsetSamples * channels, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        double endsAt;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public float panStereo { get; set; }
        public bool loop { get; set; }

        /// <summary>
        /// The play time is the clip's length divided by the absolute pitch, counted in unscaled
        /// time, and volume and panStereo have no effect here.
        /// </summary>
        public bool isPlaying => playing && clip != null && (loop || Engine.UnscaledNow < endsAt);

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            playing = true;
            endsAt = Engine.UnscaledNow + clip.length / Math.Max(0.01f, Math.Abs(pitch));
            Engine.Print("sound: " + clip.name);
        }

        public void Stop() => playing = false;

        void OnDisable() => playing = false;
    }
}
