using UnityEngine;

public class GetAnimations : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Skips instances whose name holds "Clone", so only the scene-placed object registers its
        // animations.
        if (!transform.name.Contains("Clone"))
        {
            Melrovik_ChooseAR.instance.BtnReturnKind = true;
            UnityEngine.Debug.Log(transform.name);
            Melrovik_ChooseAR.instance.GetObjAnimations(transform);
        }

    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
