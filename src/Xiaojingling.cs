/*
 * Makes a guide character react when tapped. BtnRayOnClick casts a physics ray through the
 * character's own screen position. If the ray hits an object tagged "UImmzYindao", it picks a
 * voice clip from that object's name and plays it. YindaoAnimPlay then turns the background
 * "Audio" down, plays the looping TALK animation until the voice ends, and returns to DAIJI at
 * full volume.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using System.Collections.Generic;
public class Xiaojingling : MonoBehaviour
{
    public SkeletonGraphic sg;
    AudioSource aud;
    public List<AudioClip> allClip = new List<AudioClip>();
    // Use this for initialization
    void Start ()
    {
        sg = GetComponent<SkeletonGraphic>();
        aud = GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update () {

    }
    public void BtnRayOnClick()
    {

        // The ray passes through the character's own position on screen, not the tap point, so it
        // hits whatever 3D collider lies behind the character.
        Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position));
        Debug.Log(transform.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            Debug.Log("射线");
            // allClip needs at least four clips: 1 to 3 for the named areas and 0 for any other
            // tagged hit.
            if (hit.transform.tag.Equals("UImmzYindao"))
            {
                if (hit.transform.name.Equals("ExhibitionArea"))
                {
                    Debug.Log("点击已完成愿望");
                    aud.clip =allClip[1];
                }
                else if (hit.transform.name.Equals("WishPool"))
                {
                    aud.clip = allClip[2];
                }
                else if (hit.transform.name.Equals("TreeHole"))
                {
                    aud.clip = allClip[3];
                   
                }
                else
                {
                    Debug.Log("点击中间");
                    aud.clip = allClip[0];
                }
                if (!aud.isPlaying)
                {
                    aud.Play();
                }
                StartCoroutine(YindaoAnimPlay());
            }
        }
    }
    public IEnumerator YindaoAnimPlay()
    {
        yield return null;
        GameObject.Find("Audio").GetComponent<AudioSource>().volume = 0.1f;
        // The coroutine ends early if the skeleton's starting animation is TALK, so neither the
        // animation nor the volume is changed after this point.
        if (sg.startingAnimation.Equals("TALK")) yield break;
        sg.AnimationState.SetAnimation(0, "TALK", true);
        // Checked every frame; the idle animation returns as soon as the voice clip ends.
        while (aud.isPlaying)
        {
            yield return null;
        }
        sg.AnimationState.SetAnimation(0, "DAIJI", true);
        GameObject.Find("Audio").GetComponent<AudioSource>().volume = 1;
    }
}
