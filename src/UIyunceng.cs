using UnityEngine;

public class UIyunceng : MonoBehaviour {
    public float speed = 0.1f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Moves a fixed amount each frame, so speed depends on frame rate.
        transform.localPosition -= Vector3.right * speed;
        Vector3 tempV = transform.localPosition;
        // Wraps from -2100 to 2100 so the cloud loops across the view.
        if (tempV.x < -2100)
        {
            transform.localPosition = new Vector3(2100, transform.localPosition.y, transform.localPosition.z);
        }
    }
}
