/*
 * At start, stretches this object's scale along one axis so that a 1.77 aspect layout fills the
 * screen.
 */
using UnityEngine;

public class UIAdapter : MonoBehaviour {
	// Use this for initialization
	void Start () {

		//计算屏幕的比例
		float screenRatio = (float)Screen.width / (float)Screen.height;
		screenRatio = GetTowFloat(screenRatio);

		//最长的显示比例
		float maxShowAreaRatio = 1.77f;
		float ratio = 1;

		//这里是根据不同比例对canvas进行修改，使其能够铺满屏幕
		if (screenRatio > maxShowAreaRatio) {
			// Wider screens stretch x: 2340×1080 gives 2.16, and 2.16/1.77 truncates to 1.22.
			ratio = screenRatio/maxShowAreaRatio;
			ratio = GetTowFloat(ratio);
			transform.localScale = new Vector3(ratio,1,1);
		} else if(screenRatio < maxShowAreaRatio) {
			// Narrower screens stretch y: 1024×768 gives 1.33, and 1.77/1.33 truncates to 1.33.
			ratio = maxShowAreaRatio/screenRatio;
			ratio = GetTowFloat(ratio);
			transform.localScale = new Vector3 (1,ratio,1);
		} else {
			transform.localScale = Vector3.one;
		}
	}

	//保留两位小数
	private float GetTowFloat(float f)
	{
		// Truncates rather than rounds: 1.7777 becomes 1.77, so 1920×1080 takes the equal branch.
		int tempF = (int)(f*100);
		f = (float)( tempF *1.0)/100;
		return f;
	}
}
