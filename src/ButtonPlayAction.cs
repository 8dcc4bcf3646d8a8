/*
 * Plays a sound, and optionally a one-shot Spine animation, when the pointer goes down on this
 * object. Awake registers the handlers and caches the AudioSource, and Start gives it aud. A press
 * made while the sound is still playing is ignored entirely, so the Spine change only starts
 * together with a fresh sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
public class ButtonPlayAction : MonoBehaviour
{
    public Animation anim;
    public AudioClip aud;
    public SkeletonGraphic sg;
    public string animChangeName;
    private AudioSource auds;
    // Use this for initialization
    void Awake()
    {
        EventTriggerListener.Get(gameObject).onDown = OnButtonDown;
        EventTriggerListener.Get(gameObject).onUp = OnButtonUp;
        auds = GetComponent<AudioSource>();
    }
    void Start()
    {
        if (aud != null)
        {
            auds.clip = aud;
        }
    }
    // Update is called once per frame
    void Update()
    {
    }

    void OnButtonDown(GameObject go)
    {
        Debug.Log(go.name + "Down");
        if (!auds.isPlaying)
        {
            auds.Play();
        }
        else
        {
            return;
        }
        if (sg != null)
        {
            StartCoroutine("SpineAnimAsync");
        }
    }

    void OnButtonUp(GameObject go)
    {
        Debug.Log(go.name + "Up");
    }


    public IEnumerator SpineAnimAsync()
    {
        yield return null;
        bool oldState = true;
        string oldAnimName = sg.startingAnimation; 
        oldState = sg.startingLoop;
        sg.AnimationState.SetAnimation(0, animChangeName, false);
        // Queues the starting animation, with its original loop flag, to follow animChangeName on
        // track 0.
        sg.AnimationState.AddAnimation(0, oldAnimName, oldState, 0); 
    } 
}
