/*
 * Plays a level's voice clips on request and loops a sequence of tip animations. Update starts
 * each Animation in tips once the one before it has stopped, wrapping from the last back to the
 * first. AudioPlay takes a 1-based clip number. Before playing, it silences the level sounds
 * through GameManage, switches manual mode on and refreshes the page buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayHumenVoice : MonoBehaviour
{
    public AudioSource source;

    public AudioClip[] audios;
    public Animation[] tips;
    /// <summary>
    /// Index of the next tip to start, kept between 0 and tips.Length - 1 across frames.
    /// </summary>
    int num;
    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (tips != null && num < tips.Length)
        {

            // The first tip restarts only after the last one has stopped, so the cycle never
            // overlaps. With three tips, tips[0] starts when tips[2] stops, then tips[1] after
            // tips[0], and tips[2] after tips[1].
            if (num == 0 && !tips[tips.Length - 1].isPlaying)
            {
                tips[num].Play();
                num++;
            }
            if (num == tips.Length)
            {
                num = 0;
            }

            if (num != 0 && !tips[num - 1].isPlaying)
            {
                tips[num].Play();
                num++;
            }
            if (num == tips.Length)
            {
                num = 0;
            }
        }
    }

    /// <summary>
    /// i is 1-based, so AudioPlay(1) plays audios[0]. Values that point past the end of audios, and
    /// empty slots, are ignored.
    /// </summary>
    public void AudioPlay(int i)
    {
        if (i - 1 < audios.Length)
        {
            if (audios[i - 1] != null)
            {
                GameManage.instance.StopAllAudio();
                source.clip = audios[i - 1];
                GameManage.instance.playUIControl.Shoudong(true);
                GameManage.instance.LeftAndRightButtonJoudge(GameManage.instance.objLevel.levelID);
                source.Play();
            }
        }
    }

    public void tipsAnim()
    {
        int tipsId = 0;
        if (tips != null && tipsId < tips.Length)
        {
            tips[tipsId].Play();
            if (!tips[tipsId].isPlaying)
            {
                tipsId++;
            }
        }
    }

    private IEnumerator PlayAnim()
    {
        yield return new WaitForSeconds(1);
        int tipsId = 0;
        while (tips[tipsId] != null)
        {

            if (tipsId < tips.Length && !tips[tipsId].isPlaying)
            {
                tips[tipsId].Play();
                tipsId++;
            }

            if (tipsId == tips.Length)
            {
                tipsId = 0;
            }
        }
    }
}
