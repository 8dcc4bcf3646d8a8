using UnityEngine;

public class Soufflelink : MonoBehaviour {

	public Transform LinkGo;

	/// <summary>
	/// Copies LinkGo's world position every frame, so this object follows it.
	/// </summary>
	void Update () {

		transform.position = LinkGo.transform.position;
	}
}
