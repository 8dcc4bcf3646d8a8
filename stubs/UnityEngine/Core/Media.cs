// Stand-in for Unity's audio and animation: clips hold real samples or a length; playing lasts that long in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }
        public bool SetData(float[] source, int offsetSamples)
        {
            // Samples that run past the clip's end are dropped here, whereas Unity wraps them
            // round to write the rest from the clip's start.
            Array.Copy(source, 0, data, offsetSamples * channels, Math.Min(source.Length, data.Length - offsetSamples * channels));
            return true;
        }
        public bool GetData(float[] target, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, target, 0, Math.Min(target.Length, data.Length - offsetSamples * channels));
            return true;
        }

        /// <summary>Reads a PCM WAV file (8 or 16 bit).</summary>
        internal static AudioClip FromWav(string name, byte[] bytes)
        {
            int channels = BitConverter.ToInt16(bytes, 22), rate = BitConverter.ToInt32(bytes, 24), bits = BitConverter.ToInt16(bytes, 34);
            int pos = 12;
            while (pos + 8 <= bytes.Length && System.Text.Encoding.ASCII.GetString(bytes, pos, 4) != "data") pos += 8 + BitConverter.ToInt32(bytes, pos + 4);
            int size = Math.Min(BitConverter.ToInt32(bytes, pos + 4), bytes.Length - pos - 8), start = pos + 8;
            int count = size / (bits / 8);
            var samples = new float[count];
            for (int i = 0; i < count; i++)
                samples[i] = bits == 16 ? BitConverter.ToInt16(bytes, start + 2 * i) / 32768f : (bytes[start + i] - 128) / 128f;
            AudioClip clip = Create(name, count / Math.Max(1, channels), channels, rate, false);
            clip.data = samples;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1, pausedTime;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioRolloffMode rolloffMode { get; set; }
        public float maxDistance { get; set; } = 500f;
        public float time { get { return isPlaying ? (Time.time - startedAt) * pitch : pausedTime; } set { if (startedAt >= 0) startedAt = Time.time - value / pitch; pausedTime = value; } }
        public bool isPlaying
        {
            get
            {
                if (startedAt < 0 || clip == null) return false;
                if (loop) return true;
                if ((Time.time - startedAt) * pitch < clip.length) return true;
                startedAt = -1;
                return false;
            }
        }
        public void Play() { startedAt = Time.time; }
        /// <summary>
        /// The delay is ignored and playback starts at once; Unity waits the given number of
        /// samples before playing.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        /// <summary>
        /// Both PlayOneShot overloads do nothing here: no sound is played and isPlaying is
        /// unchanged, unlike Unity, which plays the clip once over whatever the source plays.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
        public void Stop() { startedAt = -1; pausedTime = 0; }
        public void Pause() { if (isPlaying) pausedTime = time; startedAt = -1; }
        public void UnPause() { startedAt = Time.time - pausedTime / pitch; }
        void OnEnable() { if (playOnAwake && clip != null && !isPlaying) Play(); }
        /// <summary>The samples just played, the last one at the play head (zeros before the start and once the clip has ended).</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            if (!isPlaying || clip.samples == 0) return;
            var data = new float[clip.samples * clip.channels];
            clip.GetData(data, 0);
            long head = (long)(time * clip.frequency);
            for (int i = 0; i < samples.Length; i++)
            {
                long at = head - samples.Length + i;
                if (loop) at = (at % clip.samples + clip.samples) % clip.samples;
                if (at >= 0 && at < clip.samples) samples[i] = data[at * clip.channels];
            }
        }
        /// <summary>
        /// Empty in this stub; Unity creates a temporary source at the position, plays the clip and
        /// destroys the source when it ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>
    /// A device: it records into the clip Start returns as unscaled game time passes, one sample per 1/frequency s,
    /// taking them from Recording (what a test gives it to hear; silence after its end). The first sample is in as
    /// soon as Start returns. A looping recording wraps around the clip; another one stops when the clip is full.
    /// </summary>
    public static class Microphone
    {
        /// <summary>
        /// A single fixed name unless a test sets it; Unity lists the device's real microphones,
        /// and the device name passed to Start and the other members is not read here.
        /// </summary>
        public static string[] devices { get; set; } = { "Stand-in microphone" };
        public static float[] Recording { get; set; } = new float[0];
        static AudioClip current;
        static bool looping;
        static float startedAt;
        static long written;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            current = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            looping = loop;
            startedAt = Time.unscaledTime;
            written = 0;
            Capture();
            return current;
        }
        public static bool IsRecording(string deviceName) { Capture(); return current != null && (looping || written < current.samples); }
        public static int GetPosition(string deviceName)
        {
            if (!IsRecording(deviceName)) return 0;
            return (int)(written % current.samples);
        }
        public static void End(string deviceName) { Capture(); current = null; }

        // Writes the samples heard since the last call into the clip.
        static void Capture()
        {
            if (current == null) return;
            long heard = 1 + (long)((Time.unscaledTime - startedAt) * current.frequency);
            if (!looping) heard = Math.Min(heard, current.samples);
            for (; written < heard; written++)
                current.SetData(new[] { written < Recording.Length ? Recording[written] : 0f }, (int)(written % current.samples));
        }

        internal static void Reset() { current = null; Recording = new float[0]; devices = new[] { "Stand-in microphone" }; }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public float frameRate { get; set; } = 30;
        /// <summary>Plain: no curves are kept.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip.length; } }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedTime { get { return length == 0 ? 1 : time / length; } set { time = value * length; } }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    /// <summary>The legacy Animation component: "plays" a named clip for its length.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
        public int GetClipCount() { return states.Count; }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public void AddClip(AnimationClip c, string newName)
        {
            if (c == null) return;
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = c, wrapMode = c.wrapMode });
            if (clip == null) clip = c;
        }
        public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }
        public bool IsPlaying(string name) { return this[name]?.enabled == true; }
        public bool Play() { return clip != null && Play(states.FirstOrDefault(s => s.clip == clip)?.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string name)
        {
            AnimationState s = name == null ? null : this[name];
            if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState o in states) o.enabled = false;
            s.time = 0; s.enabled = true;
            return true;
        }
        public bool Play(string name, PlayMode mode) { return Play(name); }
        /// <summary>
        /// Both CrossFade overloads switch to the state at once with no blending, and the fade
        /// length is ignored; Unity fades the weights over that time.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        /// <summary>
        /// The state starts at once instead of waiting for the current one to finish, and the
        /// existing state is returned; Unity queues a copy of the state and returns that copy.
        /// </summary>
        public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
        /// <summary>
        /// Empty here; Unity applies the current animation states to the object straight away.
        /// </summary>
        public void Sample() { }

        void Start() { if (playAutomatically && clip != null && !isPlaying) Play(); }
        void Update()
        {
            foreach (AnimationState s in states.Where(x => x.enabled))
            {
                s.time += Time.deltaTime * s.speed;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (s.time >= s.length && w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever) s.enabled = false;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) { return stateName == name || (stateName != null && stateName.EndsWith("." + name)); }
    }

    /// <summary>The Animator keeps its parameters and current state; states last the clip length the prefab gives.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal Dictionary<string, float> clips = new Dictionary<string, float>();
        string state;
        float stateTime;
        public float speed { get; set; } = 1f;
        public void Play(string stateName) { Play(stateName, 0, 0f); }
        /// <summary>By hash: restarts the current state (hashes are not kept).</summary>
        public void Play(int stateNameHash) { stateTime = 0; }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateTime = normalizedTime * Length(stateName); }
        /// <summary>
        /// Parameters are only stored; no transitions read them, so a trigger stays set until
        /// ResetTrigger, while Unity clears it when a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float len = Length(state);
            return new AnimatorStateInfo { stateName = state, length = len, normalizedTime = len == 0 ? 1 : stateTime / len };
        }
        float Length(string name) { return name != null && clips.TryGetValue(name, out float l) ? l : 0f; }
        void Update() { stateTime += Time.deltaTime * speed; }
    }
}
