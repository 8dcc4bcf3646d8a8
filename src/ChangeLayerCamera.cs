/*
 * Moves this object and every descendant to the named layer, depth-first through the transform
 * hierarchy.
 */
using UnityEngine;

public class ChangeLayerCamera : MonoBehaviour {

	public void ChangeLayer(string newLayer){

		Debug.Log("Change layer " + gameObject.name);

		gameObject.layer = LayerMask.NameToLayer(newLayer);
		ChangeLayersRecursively(transform,newLayer);

	}
	
	/// <summary>
	/// Each child is set before its own children, and a leaf ends the recursion.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string name)
    {
        foreach (Transform child in trans)
        {
            child.gameObject.layer = LayerMask.NameToLayer(name);
            ChangeLayersRecursively(child, name);
        }

    }
	
	
}
