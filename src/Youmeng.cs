using UnityEngine;

public class Youmeng : MonoBehaviour {

	void Awake () {
		
		DontDestroyOnLoad(gameObject);

	}
	

	void Start () {
		#if   UNITY_EDITOR

		#elif  UNITY_ANDROID
		//填上你的Umeng appkey 和 渠道名
		Umeng.Analytics.StartWithAppKeyAndChannelId("app key","Google_Play");
		#elif  UNITY_IPHONE
		Umeng.Analytics.StartWithAppKeyAndChannelId("app key","App Store");
		#endif
	}
	
	void Update () {

	}
	
}
