/*
 * Handles the Escape key by closing the UI view that is open. Update checks, in order, the about
 * view, the two info views, the AR camera switch, an instance of exitView, any open AppState view
 * mode, and finally the home button. It acts on the first of these that applies, through a close
 * button or a message. After CloseView starts a close, _destroyingView ignores Escape until the
 * found UIContainer is destroyed or one second passes. OnCloseUIView clears ExitViewMode's flag
 * from AppState when a matching close message arrives.
 */
using UnityEngine;

public class UIViewRecognizer : MonoBehaviour
{

	public GameObject exitView;
	public string cpUIViewName = "CPUIViewControl";
	public string pgUIViewName = "parentalGateUIView_L(Clone)";
	public MageAppUIViewMode ExitViewMode = MageAppUIViewMode.None;

	private AppState _appState;
	
	bool _destroyingView;
	
	GameObject _obj;
	
	OpenUIView _exitView;
	float _timeClose;

	private void CloseView()
	{
		Debug.Log ("走到了CloseView");
		// Cross-promotion and parental-gate views are left open on Escape. They are tested as bit
		// flags because UIViewMode can hold several views at once.
		if ((_appState.UIViewMode & MageAppUIViewMode.CrossPromotionView) == MageAppUIViewMode.CrossPromotionView)
		{
			Debug.Log ("走到了_appState.UIViewMode & MageAppUIViewMode.CrossPromotionView) == MageAppUIViewMode.CrossPromotionView");
			return;
		}
		// escape button clicked, touch on the __system/close button return from the scene
		string objName = "UIContainer";

		if ((_appState.UIViewMode & MageAppUIViewMode.ParentalGateView) == MageAppUIViewMode.ParentalGateView)
		{
			return;
		}


		// The views are opened under UIContainer, so the first CloseUIView below it closes the open
		// one.
		_obj = GameObject.Find(objName);

		if (  _obj  != null ) 
		{
			CloseUIView closeView = _obj.GetComponentInChildren<CloseUIView>();
			if ( closeView == null )
			{
				return;
			}
			// Invoke with a delay of 0 calls DoTouch by name on the first close button under
			// UIContainer, as though it had been touched.
			closeView.Invoke("DoTouch",  0);
		}

		MgAudioHelper.Click(1f, null);
		_destroyingView = true;
		// _timeClose starts the one-second window that Update uses to end the closing state; if no
		// close button was found, this state is never entered.
		_timeClose = Time.time;

	}
	
	void OnBreakCloseUIView(MageAppUIViewMode mode)
	{
	}
	
	void Awake () 
	{
		Debug.Log ("出现Awake");
		Messenger.AddListener<MageAppUIViewMode>(AppState.EventTypes.closeUIView, new Callback<MageAppUIViewMode>(OnCloseUIView));
	}
	
	// Use this for initialization
	void Start () {
	
		_appState = GlobalSingletonBehaviour<AppState>.Instance;
		 
		 _exitView = GetComponent<OpenUIView>();
	

	}
	
	void Update()
	{
		//点击标题图案，打开相机摄像，这时判断，Melrovik_ChooseAR.Is_ARCamera）为真
		if (_destroyingView)
		{
			// check sequence destroy the controller
			if (  _obj  == null || Time.time - _timeClose > 1.0f )
			{
				 _destroyingView = false;
				 _obj = null;
			}
		}else if (Input.GetKeyUp(KeyCode.Escape)) 
		{
               Debug.Log ("点击了退出按钮");
                
                //ARDraw中点击AboutMelrovik的情况
                if(GameObject.Find("AboutMelrovik(Clone)")!=null)
				{
                  Debug.Log ("走到了AboutMelrovik(Clone)!= null");
                   Debug.Log ("走到了AboutMelrovik FindChild btn_close 1111:" +GameObject.Find("AboutMelrovik(Clone)").FindChild("btn_close"));

                    //AboutMelrovik未改名，所以使用FindChild直接查找子对象
                  GameObject.Find("AboutMelrovik(Clone)").FindChild("btn_close").GetComponentInChildren<CloseAboutUIView>().Invoke("DoTouch", 0);
                   Debug.Log ("走到了AboutMelrovik FindChild btn_close 2222:" +GameObject.Find("AboutMelrovik(Clone)").FindChild("btn_close"));
                   return;

				}else if(GameObject.Find("infoUIViewLite(Clone)")!=null){
					Debug.Log ("走到了GameObject.Find infoUIViewLite(Clone) != null");
                   GameObject.Find("infoUIViewLite(Clone)").FindChild("Close").GetComponentInChildren<CloseUIView>().Invoke("DoTouch", 0);
                  

				}else if(GameObject.Find("infoUIView(Clone)")!=null){
					Debug.Log ("走到了GameObject.FindinfoUIView(Clone) != null");
				  	GameObject.Find("infoUIView(Clone)").FindChild("Close").GetComponentInChildren<CloseUIView>().Invoke("DoTouch", 0);
                  

				}else
				{
				// Unlike the branches above, the AR switch does not return, so the exitView and
				// view-mode checks below still run on the same key press.
				if(Melrovik_ChooseAR.Is_ARCamera)
				{

				  GameObject gui = GameObject.Find("GUI");
                  Melrovik_ChooseAR melrovik = gui.GetComponent<Melrovik_ChooseAR>();
                    melrovik.ChooseAR();
                  
                    Debug.Log("jdoe Melrovik_ChooseAR.Is_ARCamera :" );


                }
				// Unity names an instantiated copy after its prefab plus "(Clone)", so this finds
				// an open copy of exitView.
				if(GameObject.Find(exitView.name + "(Clone)")!=null){
					Debug.Log ("走到了GameObject.Find(exitView.name Clone != null");

                 GameObject.Find(exitView.name + "(Clone)").FindChild("Close").GetComponent<CloseUIView>().Invoke("DoTouch", 0);
                 

				}else
				 if (_appState.UIViewMode != MageAppUIViewMode.None)
				{
					if(ButtonWidget.countTouchInProcess <= 0){
					Debug.Log ("走到了ButtonWidget.countTouchInProcess <= 0");
					}
				
					CloseView();
				} else 
				{
					// check if the main window is shown else close him
					
					if (GameObject.Find ("01_button:home") != null && GameObject.Find ("01_button:home").activeInHierarchy) {
							if (Messenger.eventTable.ContainsKey("Esc_Button_Home"))
								Messenger.Broadcast("Esc_Button_Home");
							return ;
					}

				}
				}
			
		}
	}
	

	void OnCloseUIView(MageAppUIViewMode mode)
	{
		// Only the close message for this component's ExitViewMode clears a flag. For example, if
		// UIViewMode holds two flags and one of them is ExitViewMode, the other stays set.
		if (mode != ExitViewMode) 
		{
			return;
		}
		_appState = GlobalSingletonBehaviour<AppState>.Instance;
		_appState.UIViewMode = _appState.UIViewMode & ~ ExitViewMode;
		
	}
	
	private void OnDestroy()
	{
		_appState = null;
		_exitView = null;
		_obj = null;

	}
	

}
