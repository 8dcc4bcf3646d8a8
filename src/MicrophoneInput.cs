/*
 * Detects a sustained blow into the first microphone. Callers poll waitingBlow; when no blow is
 * flagged and that device is not recording, it starts a looping recording played muted through the
 * AudioSource, and a coroutine ends the device after recordedLength seconds. While the device
 * records, Update turns the AudioSource output into a loudness value scaled by sensitivity, and
 * DeriveBlow counts consecutive loud frames to set or clear the blowing flag that waitingBlow
 * returns.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MicrophoneInput : MonoBehaviour
{
    public float sensitivity = 100;
    private int FREQUENCY = 44100;
    public int recordedLength = 10;
    public int requiedBlowTime = 4;
    public float requiedBlowFroce = 200;

    public float loudness = 0;

    private const int SAMPLECOUNT = 1024;

    private int blowingTime;
    private bool blowing = false;

    void Start()
    {
        // The 44100 default only holds until Start; recordings then use the audio output sample
        // rate.
        FREQUENCY = AudioSettings.outputSampleRate;
    }

    public void resetBlowing() {
        blowing = false;
        // Only the coroutine is stopped by name, so its scheduled Microphone.End never runs; the
        // device itself keeps recording.
        StopCoroutine("recording");
    }

    void StartRecording()
    {
        if (Microphone.devices.Length > 0)
        {
            Debug.Log("start micro");
            blowingTime = 0;
            blowing = false;
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().mute = true;
            GetComponent<AudioSource>().clip = Microphone.Start(Microphone.devices[0], true, recordedLength, FREQUENCY);
            // Busy-waits until the device reports a write position past zero, so playback begins
            // on recorded data.
            while (!(Microphone.GetPosition(Microphone.devices[0]) > 0)) { }
            GetComponent<AudioSource>().Play();

            StartCoroutine("recording");
        }
        
    }

    IEnumerator recording()
    {
        yield return new WaitForSeconds(recordedLength);
        if (Microphone.devices.Length > 0)
        {
            Microphone.End(Microphone.devices[0]);
        }
        
        Debug.Log("stop micro sound");
    }

    void Update()
    {
        if (Microphone.devices.Length > 0)
        {
            if (Microphone.IsRecording(Microphone.devices[0]))
            {
                loudness = GetAveragedVolume() * sensitivity;
                DeriveBlow();
            }
        }
        
    }

    float GetAveragedVolume()
    {
        float[] data = new float[SAMPLECOUNT];
        float sum = 0;
        GetComponent<AudioSource>().GetOutputData(data, 0);

        float sample;
        foreach (float f in data)
        {
            sample = f;
            sum += Mathf.Abs(sample);
        }
        // The sum of 1024 absolute samples is divided by 256, so a steady amplitude of 0.1 gives
        // 102.4 / 256 = 0.4, and loudness 40 at sensitivity 100.
        return sum / 256f;
    }

    void DeriveBlow()
    {

        // The count only grows on consecutive loud frames; any quieter frame resets it to zero.
        if (loudness > requiedBlowFroce)
        {
            blowingTime++;
        }
        else
        {
            blowingTime = 0;
        }

        // With requiedBlowTime 4, the fifth straight loud frame sets blowing, and the next quiet
        // frame clears it again.
        if (blowingTime > requiedBlowTime)
        {
            Debug.Log("Blowing");
            blowing = true;
        }
        else
        {
            Debug.Log("Not Blowing");
            blowing = false;
        }
    }

    /// <summary>
    /// Returns the current flag and, as a side effect, starts a fresh recording when no blow is
    /// flagged and the device is idle.
    /// </summary>
    public bool waitingBlow()
    {
        if(Microphone.devices.Length > 0)
        {
            if (!blowing && !Microphone.IsRecording(Microphone.devices[0]))
            {
                StartRecording();
            }
        }
        
        return blowing;
    }
}
