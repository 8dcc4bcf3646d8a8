/*
 * CloseGuide destroys the GameObject this component is on.
 */
using UnityEngine;

public class Guide : MonoBehaviour
{
    public void CloseGuide()
    {
        Destroy(gameObject);
    }
}
