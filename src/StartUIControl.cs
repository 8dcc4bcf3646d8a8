using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartUIControl : MonoBehaviour {

	public GameObject info;
	public Button leftButton;
	public Button rightButton;
	public GameObject zhuanjiaAll;
	public GameObject Zhuanjia;

	public AudioSource backgroundMusic;
	public AudioSource kamiAudio;
	public AudioSource xilieAudio;

	/// <summary>
	/// Set while InfoMoveIE runs, so InfoMove ignores new requests until the slide ends.
	/// </summary>
	bool moving;
	/// <summary>
	/// Stays true from KamiAudioPlay(true) until both clips finish or playback is switched off, so
	/// narration cannot restart mid-play.
	/// </summary>
	bool kamiAudioPlaying;
	/// <summary>
	/// Kept so KamiAudioPlay(false) can stop the sequence before it reaches xilieAudio.
	/// </summary>
	Coroutine kamiAudioRoutine;

	//动画的速度
	public float speed = 20f;

	// Use this for initialization
	void Start () {
//        讲解的声音
        KamiAudioPlay(true);
//        背景音乐
        BackgroundMusicPlay(true);
    }

	/**介绍移动**/
	public void InfoMove(bool left){
		if (!moving) {
			StartCoroutine(InfoMoveIE(left));
		}
	}



    /**复位专家**/
    public void RestoreZhunjia()
    {
        // Matches the button states InfoMoveIE leaves after a rightward slide.
        leftButton.interactable = false;
        rightButton.interactable = true;
        zhuanjiaAll.transform.localPosition = Vector3.zero;
    }


    IEnumerator InfoMoveIE(bool left){
		moving=true;
		
		//左移动
		if (left) {
			leftButton.interactable = true;
			rightButton.interactable = false;
			// With speed 20 from x=0, this stops after 24 steps at -480; the snap below gives the
			// same end point for any speed.
			while(zhuanjiaAll.transform.localPosition.x>-479){
				zhuanjiaAll.transform.localPosition-=Vector3.right*speed;
				yield return new WaitForSeconds(Time.deltaTime);
			}
			zhuanjiaAll.transform.localPosition=Vector3.zero-Vector3.right*480;
		moving=false;
		}else{
		//右移动
			leftButton.interactable = false;
			rightButton.interactable = true;
			// Steps right until x is -1 or more, then snaps to zero.
			while(zhuanjiaAll.transform.localPosition.x<-1){
				zhuanjiaAll.transform.localPosition+=Vector3.right*speed;
				yield return new WaitForSeconds(Time.deltaTime);
			}
			zhuanjiaAll.transform.localPosition = Vector3.zero;

			moving=false;
		}



	}


	/**专家介绍开关**/
	public void InfoControl(bool open){
		info.SetActive (open);
	}

	/**专家介绍开关**/
	public void ZhuanjiaControl(bool open){
        Zhuanjia.SetActive (open);
	}




	/**背景音乐 开关**/
	public void BackgroundMusicPlay(bool play){
		
		if (play) {
			backgroundMusic.Play ();
		} else {
			backgroundMusic.Stop();
		}


	}

	/**背景音乐 大小**/
	public void BackgroundMusicControl(bool up){
	
		if (up) {
			//音量加大
			backgroundMusic.volume = 0.6f;
		} else {
			//音量减小
			backgroundMusic.volume = 0.2f;
		}
	}




	/**讲解声音 开关**/
	public void KamiAudioPlay(bool play){
		
		if (play) {
			//开
			if (!kamiAudioPlaying) {

                // Set before playing so a repeated call cannot start overlapping playback.
                kamiAudioPlaying = true;
				kamiAudio.Play ();
				kamiAudioRoutine = StartCoroutine (KamiAudioIE ());
			}

		} else {
            //关
            if (kamiAudioRoutine != null) {
                StopCoroutine(kamiAudioRoutine);
                kamiAudioRoutine = null;
            }
            // Stopping xilieAudio too covers the case where narration had already handed over to
            // it.
            kamiAudio.Stop ();
            xilieAudio.Stop();
			kamiAudioPlaying = false;
		}

	}

	/***讲解说话的声音***/
	IEnumerator KamiAudioIE(){

		// Yielding a plain value waits one frame per check.
		while (kamiAudio.isPlaying) {
			yield return Time.deltaTime;
		}
       
        xilieAudio.Play();
        while (xilieAudio.isPlaying)
        {
            
            yield return Time.deltaTime;
        }
        
        // Lets a later KamiAudioPlay(true) start the sequence again.
        kamiAudioPlaying = false;



	}






}
