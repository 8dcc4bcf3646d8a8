using UnityEngine;

/// <summary>
/// Small helpers of the scenarios: play a clip of an object's Animation with its AudioSource, and
/// play a sound at the listener.
/// </summary>
public static class ScenarioUtils
{
    /// <summary>
    /// Plays clip animName of go's Animation forwards (direction 1) or backwards from its end
    /// (direction -1), and go's AudioSource with it when it has one.
    /// </summary>
    public static void PlayWithSound(GameObject go, string animName, int direction)
    {
        if (go == null)
        {
            return;
        }
        Animation anim = go.GetComponent<Animation>();
        if (anim != null && anim[animName] != null)
        {
            AnimationState state = anim[animName];
            state.speed = direction;
            anim.Play(animName);
            if (direction < 0)
            {
                state.time = state.length;
            }
        }
        AudioSource audio = go.GetComponent<AudioSource>();
        if (audio != null)
        {
            audio.Play();
        }
    }

    public static void PlaySound(AudioClip clip, float volume = 1f)
    {
        MgAudioHelper.Play(clip, volume);
    }
}
