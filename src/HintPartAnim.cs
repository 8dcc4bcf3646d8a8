using UnityEngine;

public class HintPartAnim : MonoBehaviour {
	float z = 0;
	public float rotationSpeed = 45;

	// Update is called once per frame
	void Update () {
		// The angle keeps growing. At 45 degrees per second it makes one turn every 8 seconds.
		z += rotationSpeed*Time.deltaTime;  

		transform.localRotation = Quaternion.Euler( new Vector3( 0, -180, z ) );

	}
}
