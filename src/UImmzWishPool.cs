/*
 * Shows a paged scroll list of other users' wishes, plays a selected wish's recording and lets the
 * user take on a wish by drawing it. Paging works as in UIMyWish: Start and EndDrag request a page
 * of the pool, and each reply advances wishPoolPage and updates the scroll control, which calls
 * addOnePage to bind UIOtherWishItem rows. Tapping a row stores its wish as the current one.
 * OpenAndCloseWishStar(true) then fetches or reuses the wish's audio text, rebuilds an AudioClip
 * from it and fills the wish panel. audioKey stays false while a load runs, blocking new loads and
 * row selection until it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

public class UImmzWishPool : UIBase
{
    public GameObject wishStar;   
	public ScrollRect scroll;
	public Transform defaultItem;
	/// <summary>
	/// Same list object as WishModel.wishiPoolList, which OnDestroy clears.
	/// </summary>
	public List<CWishData> m_curlist;
	private ScrollRectControl scrollRect;
	public List<UIOtherWishItem> m_listUIActivityItem = new List<UIOtherWishItem>();
	public CWishData currentWishData;
	public UIOtherWishItem currentUIOtherWishItem;

	public AudioClip clip;  
    public static UImmzWishPool instance;

    /// <summary>
    /// false while GetWishAudioAsync runs; set back to true on success and on a download error.
    /// </summary>
    public bool audioKey=true;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
	void Start()
	{
		m_curlist = WishModel.Instance.wishiPoolList;
		CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.WishPool, 
												ResWishPool, 
												new object[] { WishModel.Instance.wishPoolPage, 1 },
												null);
		defaultItem.gameObject.SetActive (false);
		scrollRect = ScrollerManager.Ins.createScroll (scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);

		GameObject.Find("YindaoAudio").GetComponent<YoyoYindao>().MainYindaoAudio(6, false);

	}

	void ResWishPool(object[] objs, CHttpRes res)
	{
		// Advances only on a reply, so each drag-end asks for the page after the last one
		// received.
		WishModel.Instance.wishPoolPage++;
		scrollRect.AddNum (6, m_curlist.Count);
	}


	public void addOnePage(int startIndex, int count)
	{
		for(int i = startIndex; i < startIndex + count; i++)
		{
			if (i >= m_listUIActivityItem.Count)
			{
				m_listUIActivityItem.Add(scrollRect.goList[i].GetComponent<UIOtherWishItem>());
			}
			m_listUIActivityItem[i] = scrollRect.goList[i].GetComponent<UIOtherWishItem>();

			m_listUIActivityItem[i].transform.SetSiblingIndex(i + 1);
			if (m_curlist != null)
			{
				m_listUIActivityItem[i].SetData(m_curlist[i]);
			}
			m_listUIActivityItem[i].gameObject.SetActive(true);
		}
	}

	void EndDrag()
	{	
		CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.WishPool, 	
			ResWishPool, 										
			new object[] { WishModel.Instance.wishPoolPage, 1 },
			null);															
	}



    //显示或隐藏孤儿星球
    public void OpenAndCloseWishStar(bool open)
    {
        // While a load runs, closing is ignored as well as opening.
        if (!audioKey)
        {
            return;
        }

        if (open)
        {
            StartCoroutine(GetWishAudioAsync());
            audioKey = false;
        }
        else
        {
            wishStar.SetActive(open);
        }
      
    }

    //异步请求愿望数据音频文件
    public IEnumerator GetWishAudioAsync()
    {
        transform.Find("Loading").gameObject.SetActive(true);
          
        // Audio text already fetched for this wish is reused, costing one frame instead of a
        // download.
        if (currentWishData.audioData != null)//缓存
        {
            yield return null;
        }
        else
        {
            WWW www = new WWW(currentWishData.urlAudio);
            yield return www;
            // On error the loading mark is hidden and the key restored so the user can try again;
            // the panel stays closed.
            if (!string.IsNullOrEmpty(www.error))
            {
                transform.Find("Loading").gameObject.SetActive(false);
                audioKey = true;
                yield break;
            }
            currentWishData.audioData = www.text;
        }
        transform.Find("Loading").gameObject.SetActive(false);
        wishStar.SetActive(true);
        wishStar.GetComponent<AudioSource>().clip = MakeAudioClicp();
        // The head icon comes from the selected row's wish, the same object as currentWishData
        // since BtnPaopaoOnClick sets both together.
        wishStar.transform.Find("ImgHeadIcon").GetComponent<RawImage>().texture = RPGPoolManager.Instance.GetHead(currentUIOtherWishItem.currWish.PostMan.headIcon);
        wishStar.transform.Find("TxtDate").GetComponent<Text>().text = currentWishData.drawDate;
        wishStar.transform.Find("ImgTouxiangkuang/TxtId").GetComponent<Text>().text = currentWishData.PostMan.name;

        audioKey = true;
        
    }

    //帮他做一做
    public void BtnDoItOnClick()
    {
        //点击实现愿望
       
        HuazuoManage.Instance.ifWish=currentWishData;
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.WishReserve, ResDoIt, new object[] { currentWishData.wishID }, null);

    }

    /// <summary>
    /// Once the reservation reply arrives, the app switches to the free-draw scene.
    /// </summary>
    void ResDoIt(object[] objs, CHttpRes res)
    {
        ziyouhuaOnClick();

    }

    void ziyouhuaOnClick()
    {
        DrawGameUI.findUIKey = true;
        // Screen kinds other than these two leave freeDrawKind as it was.
        if (GameManager.screenKind == ScreenKind.Normal)
        {
            DrawGameUI.freeDrawKind = DrawGameUI.FreeDrawKind.Normal;
        }
        else if (GameManager.screenKind == ScreenKind.Pading)
        {
            DrawGameUI.freeDrawKind = DrawGameUI.FreeDrawKind.Pading;
        }

        RPGPoolManager.Instance.ChangeScene("FreeDraw", true);

        AndroidJavaClass unityJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject info = unityJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        info.Call("umengEvent", "Ziyouhua");

    }


	//生成winsi
	public AudioClip MakeAudioClicp()
	{
        // Reverses the upload format: the last two fields are the channel count and frequency and
        // the rest are samples, so "0.1,-0.2,1,8000" gives two samples, 1 channel and 8000 Hz.
        string[] strArray = currentWishData.audioData.Split(new char[]{','});
        float[] floatData = new float[strArray.Length - 2];

		for (int i = 0; i < floatData.Length; i++)
		{
            floatData[i] = float.Parse(strArray[i], CultureInfo.InvariantCulture);
		}

        // The clip is stored in the field as well as returned.
        clip = AudioClip.Create("wish", floatData.Length, int.Parse(strArray[strArray.Length - 2]), int.Parse(strArray[strArray.Length - 1]), false);
		clip.SetData(floatData,0);

		return clip;
	}

    //打开帮助成功界面
    public void OpenAndCloseCongratulation(bool open)
    {
        transform.Find("Congratulation").gameObject.SetActive(open);
    }

    //播放音频
    public void BtnPlayAudioOnClick()
    {
        wishStar.GetComponent<AudioSource>().Play();
        GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
        StartCoroutine(JudgeBackgroundMusic());
    }

    public void BtnReturnOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UImmzMainTree");
    }

    public IEnumerator JudgeBackgroundMusic()
    {
        AudioSource aud = wishStar.GetComponent<AudioSource>();

        while (aud.isPlaying)
        {
            // Checks every half second rather than every frame before restoring the music
            // according to the volueopen preference.
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;

        if (PlayerPrefs.GetInt("volueopen", 1) == 1)
        {
            GameObject.Find("Audio").GetComponent<AudioSource>().Play();
        }
        else
        {
            GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
        }
    }

	void OnDestroy()
	{
		// Empties the shared pool list and resets its page so the next opening loads from page 1.
		WishModel.Instance.wishiPoolList.Clear ();
		WishModel.Instance.wishPoolPage = 1;
		if (PlayerPrefs.GetInt("volueopen", 1) == 1)
		{
			if(!GameObject.Find("Audio").GetComponent<AudioSource>().isPlaying)
			{
				GameObject.Find("Audio").GetComponent<AudioSource>().Play();
			}
		}
		else
		{
			GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
		}
	}

}

//UIOtherWishItem
public class UIOtherWishItem : MonoBehaviour {

	public CWishData currWish;

	/// <summary>
	/// Fills the row with the poster's head icon, sex image and name.
	/// </summary>
	public void SetData(CWishData data)
	{
		currWish = data;
		transform.Find("MoveSc/ImgHeadIcon").GetComponent<RawImage>().texture =RPGPoolManager.Instance.GetHead(currWish.PostMan.headIcon);
		transform.Find("MoveSc/ImgIdBg/ImgSex").GetComponent<Image>().sprite=RPGPoolManager.Instance.GetSex(currWish.PostMan.sex);
		transform.Find("MoveSc/ImgIdBg/TxtId").GetComponent<Text>().text = currWish.PostMan.name;
	}

    public void BtnPaopaoOnClick()
    {
        // Selection is ignored while the pool is loading audio, so the wish being loaded stays
        // current.
        if (!UImmzWishPool.instance.audioKey)
        {
            return;
        }

        UImmzWishPool.instance.currentWishData = currWish;
        UImmzWishPool.instance.currentUIOtherWishItem = this;
        
    }
}
