/*
 * Runs looping highlight effects over a list of buttons, each expected to carry an Animation with
 * a clip and a ParticleSystem. Awake publishes the component in the static instance field, and
 * Start makes the first button the selectButton. The four coroutines loop forever: one repeats
 * selectButton, one walks the list in order, one picks buttons at random and one alternates
 * between two halves. Each step waits the length of the button's clip. StopAsync ends them all and
 * stops every button's particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Highlight : MonoBehaviour
{
    public GameObject selectButton;

    public static Highlight instance;

    public HighlightState state = HighlightState.successively;

    public List<GameObject> buttons = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (buttons != null && buttons.Count > 0)
        {
            selectButton = buttons[0];
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public IEnumerator StartHighlightAppoint()
    {
        yield return null;
        while (true)
        {
            selectButton.gameObject.GetComponent<Animation>().Play();
            if (!selectButton.gameObject.GetComponent<ParticleSystem>().isPlaying)
            {
                selectButton.gameObject.GetComponent<ParticleSystem>().Play();
            }
            // Waiting for the clip length lets the highlight last one run of the button's
            // animation before its particles stop.
            yield return new WaitForSeconds(selectButton.gameObject.GetComponent<Animation>().clip.length);
            selectButton.gameObject.GetComponent<ParticleSystem>().Stop();
            // One frame passes between stopping the particles and starting the next round.
            yield return null;
        }
    }
    public IEnumerator StartHighlightSuccessively()
    {
        yield return null;
        while (true)
        {
            // Example with three buttons: 0, 1 and 2 each play for their own clip length in turn,
            // then the loop starts again at 0 after one frame.
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].gameObject.GetComponent<Animation>().Play();
                if (!buttons[i].gameObject.GetComponent<ParticleSystem>().isPlaying)
                {
                    buttons[i].gameObject.GetComponent<ParticleSystem>().Play();
                }
                yield return new WaitForSeconds(buttons[i].gameObject.GetComponent<Animation>().clip.length);
                buttons[i].gameObject.GetComponent<ParticleSystem>().Stop();
            }
            yield return null;
        }
    }
    public IEnumerator StartHighlightRandom()
    {
        yield return null;
        GameObject oldButton = null;
        while (true)
        {
            // The first round shows selectButton as set in Start without drawing. The draw then
            // repeats until it differs from the last one; a single button is shown again.
            while (selectButton == oldButton && buttons.Count > 1)
            {
                selectButton = buttons[Random.Range(0, buttons.Count)];
            }
            selectButton.gameObject.GetComponent<Animation>().Play();
            if (!selectButton.gameObject.GetComponent<ParticleSystem>().isPlaying)
            {
                selectButton.gameObject.GetComponent<ParticleSystem>().Play();
            }
            yield return new WaitForSeconds(selectButton.gameObject.GetComponent<Animation>().clip.length);
            selectButton.gameObject.GetComponent<ParticleSystem>().Stop();
            oldButton = selectButton;    //保存上一次的按钮
            yield return null;
        }
    }
    public IEnumerator StartHighlightHalf()
    {
        yield return null;
        List<GameObject> buttonsA = new List<GameObject>();
        List<GameObject> buttonsB = new List<GameObject>();
        for (int i = 0; i < buttons.Count; i++)
        {
            // Integer division puts the smaller part first: with 5 buttons, indexes 0 and 1 go to
            // buttonsA and 2 to 4 go to buttonsB.
            if (i < buttons.Count / 2)
            {
                buttonsA.Add(buttons[i]);
            }
            else
            {
                buttonsB.Add(buttons[i]);
            }
        }

        while (true)
        {
            for (int i = 0; i < buttonsA.Count; i++)
            {
                buttonsA[i].gameObject.GetComponent<Animation>().Play();
                if (!buttonsA[i].gameObject.GetComponent<ParticleSystem>().isPlaying)
                {
                    buttonsA[i].gameObject.GetComponent<ParticleSystem>().Play();
                }
            }
            // Each half waits only for the clip length of its first button before the other half
            // starts.
            yield return new WaitForSeconds(buttonsA[0].gameObject.GetComponent<Animation>().clip.length);
            for (int i = 0; i < buttonsB.Count; i++)
            {
                buttonsB[i].gameObject.GetComponent<Animation>().Play();
                if (!buttonsB[i].gameObject.GetComponent<ParticleSystem>().isPlaying)
                {
                    buttonsB[i].gameObject.GetComponent<ParticleSystem>().Play();
                }
            }
            yield return new WaitForSeconds(buttonsB[0].gameObject.GetComponent<Animation>().clip.length);
            yield return null;
        }
    }

    public void StopAsync()
    {
        // StopAllCoroutines ends whichever highlight loop is running; the particles are stopped by
        // hand because ending a coroutine does not stop effects it started.
        StopAllCoroutines();
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].gameObject.GetComponent<ParticleSystem>().Stop();
        }
    }
}
