/*
 * Loops a balloon animation on this object: Awake caches the Animation and Image, Start plays
 * "balloon1", and each time the clip ends Update swaps in a random sprite and plays it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BalloonAnim : MonoBehaviour {
    public Animation anim;
    public Sprite[] allBalloons;

    public Image ownImage;
    // Use this for initialization
    void Awake () {
        anim = GetComponent<Animation>();
        ownImage = GetComponent<Image>();        
    }

    void Start()
    {
        anim.Play("balloon1");
    }
    // Update is called once per frame
    void Update () {
        if (!anim.isPlaying)
        {
            // Integer Random.Range excludes its upper bound, so the index is 0 to 5 and
            // allBalloons needs at least six sprites.
            ownImage.sprite = allBalloons[Random.Range(0, 6)];
            anim.Play("balloon1");
        }
    }

    public void BalloonOnClick()
    {
        Debug.Log("boom!");
    }
}
