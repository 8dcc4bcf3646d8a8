// Stand-in for Unity's particle systems and the other small engine types the scripts name: plain state only.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float startedAt = -1;
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public bool loop { get; set; }
        public bool isPlaying { get { return startedAt >= 0 && (loop || Time.time - startedAt < duration + startLifetime); } }
        public void Play() { startedAt = Time.time; }
        public void Stop() { startedAt = -1; }
    }

    /// <summary>The legacy particle emitter: fields only.</summary>
    public sealed class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
    }

    [Serializable]
    public sealed class Keyframe
    {
        public float time, value;
        public Keyframe() { }
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve of keys, evaluated by linear interpolation between them.</summary>
    [Serializable]
    public sealed class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    public abstract class PropertyAttribute : Attribute { }

    public sealed class AssetBundleManifest : Object { }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public static class AudioSettings
    {
        /// <summary>
        /// Always 44100 in this stub; Unity reports the output device's actual sample rate.
        /// </summary>
        public static int outputSampleRate { get { return 44100; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }
}
