/*
 * Cross-fades each ChildAnim object to the given clip by name over one frame's deltaTime, so every
 * entry needs an Animation component.
 */
using UnityEngine;

public class AnimMesh : MonoBehaviour {

    public GameObject[] ChildAnim;

	public void animClip(AnimationClip anim)
    {
        for (int i = 0; i < ChildAnim.Length; i++)
        {
            ChildAnim[i].GetComponent<Animation>().CrossFade(anim.name, Time.deltaTime);
        }
    }
}
