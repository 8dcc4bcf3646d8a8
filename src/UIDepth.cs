/*
 * Sets draw order on Start. In UI mode it makes sure a Canvas exists and overrides its sorting
 * with order. Otherwise it writes order to every Renderer on this object and its children.
 */
using UnityEngine;
public class UIDepth : MonoBehaviour {

    public int order = 0;
    public bool isUI = true;


	// Use this for initialization
	void Start () {
        if(isUI)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null)
                canvas = gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (var temp in renderers)
                temp.sortingOrder = order;
        }
	}
}
