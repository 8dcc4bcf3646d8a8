/*
 * Lists finished wishes in a paged scroller and lets the player hear a wish's recorded audio and
 * rate it with stars. Start binds m_curlist to the model's shared list, requests a page and builds
 * the scroller. Rows reach this panel through the static instance, setting currentWishData and
 * currentUIExhibitionItem before calling in. Audio arrives as comma-separated text and is turned
 * into an AudioClip. The background "Audio" source is paused during playback and resumed afterward
 * according to the "volueopen" pref. OnDestroy empties the list and resets the page counter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;
public class UImmzExhibitionArea : UIBase
{
    public ScrollRect scroll;

    public Transform defaultItem;

    public List<UIExhibitionItem> m_listUIActivityItem = new List<UIExhibitionItem>();

    public List<CWishData> m_curlist;

    private ScrollRectControl scrollRect;

    public CWishData currentWishData;

    public UIExhibitionItem currentUIExhibitionItem;
    public AudioClip clip;
    public int starSelect;
    public static UImmzExhibitionArea instance;

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        // This is the same object as the model's list, so whatever the response puts into it shows
        // here by index.
        m_curlist = WishModel.Instance.exhibitionAreaList;
        // Requests the current exhibition-area page; the second argument 2 is sent as given.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.wishExhibition, ResExhibitionArea, new object[] { WishModel.Instance.ExhibitionAreaPage ,2}, null);
        defaultItem.gameObject.SetActive(false);
        scrollRect = ScrollerManager.Ins.createScroll(scroll, defaultItem.gameObject, defaultItem.parent.gameObject, addOnePage, EndDrag);
        // Starts the rating panel with one star selected.
        EcaluateStar(1);
    }

    void ResExhibitionArea(object[] objs, CHttpRes res)
    {
        // Each response moves the page on and passes the list's current count to the scroller,
        // which then calls addOnePage.
        WishModel.Instance.ExhibitionAreaPage++;
        scrollRect.AddNum(6, m_curlist.Count);
    }
    public void addOnePage(int startIndex, int count)
    {
        // Indexes are sequential, so each new index adds one entry that the next line overwrites.
        // Sibling order is the data index plus one.
        for (int i = startIndex; i < startIndex + count; i++)
        {
            if (i >= m_listUIActivityItem.Count)
            {
                m_listUIActivityItem.Add(scrollRect.goList[i].GetComponent<UIExhibitionItem>());
            }
            m_listUIActivityItem[i] = scrollRect.goList[i].GetComponent<UIExhibitionItem>();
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
    }

    public void OpenAndCloseEvaluate(bool open)
    {
        transform.Find("Evaluate").gameObject.SetActive(open);
    }

    public void BtnEvaluateOnClick(CWishData wish)
    {
        currentWishData = wish;
        OpenAndCloseEvaluate(true);
    }

    public void BtnAudioOnClick(CWishData wish)
    {
        // The wish argument is not used; the coroutine reads currentWishData, which the row's
        // ChangeSelectItem has already set.
        StartCoroutine(GetWishAudioAsync());
    }

    public IEnumerator GetWishAudioAsync()
    {
        transform.Find("Loading").gameObject.SetActive(true);
        // Once downloaded, audio text is cached on the wish, so a second play skips the request.
        if (currentWishData.audioData != null)
        {
            yield return null;
        }
        else
        {
            WWW audioWww = new WWW(currentWishData.urlAudio);
           yield return audioWww;
            // A failed request or empty body ends the coroutine with the loading indicator hidden
            // and nothing played.
            if (!string.IsNullOrEmpty(audioWww.error) || string.IsNullOrEmpty(audioWww.text))
            {
                transform.Find("Loading").gameObject.SetActive(false);
                yield break;
            }
            currentWishData.audioData = audioWww.text;
        }
        transform.Find("Loading").gameObject.SetActive(false);
        AudioSource aud = GetComponent<AudioSource>();
        aud.clip = MakeAudioClicp();
        // Playback starts only if the source is idle. When it starts, the background music stops
        // and a watcher is started to restore it later.
        if (!aud.isPlaying)
        {//播放音频
            aud.Play();
            GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
            StartCoroutine(JudgeBackgroundMusic());
        }
    }

    public IEnumerator JudgeBackgroundMusic()
    {
        AudioSource aud = GetComponent<AudioSource>();
        // Polls every half second until the wish audio ends.
        while (aud.isPlaying)
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
        // "volueopen" defaults to 1, so music resumes unless the player has saved another value.
        if (PlayerPrefs.GetInt("volueopen", 1) == 1)
        {//播放音频
            GameObject.Find("Audio").GetComponent<AudioSource>().Play();
        }
        else
        {
            GameObject.Find("Audio").GetComponent<AudioSource>().Stop();
        }
    }
    public void BtnEcaluateSureOnClick()
    {
        OpenAndCloseEvaluate(false);
        // The total is updated locally before the request goes out. For example, an allStar of 10
        // with 3 stars chosen shows ":13" once SetData reruns.
        currentWishData.huazuo[0].allStar += starSelect;
        currentUIExhibitionItem.SetData(currentWishData);
        // Hiding On makes the row's rate button ignore further taps for this wish.
        currentUIExhibitionItem.transform.Find("MoveSc/BtnEvaluate/On").gameObject.SetActive(false);
        currentUIExhibitionItem.transform.Find("MoveSc/BtnEvaluate/Off").gameObject.SetActive(true);
        // The rating goes to the server as wishID and star count, and no response is handled.
        CSingleton<HttpHandler>.Instance.ReqMsg(EMsgType.wishEvaluate, null, new object[] { currentWishData.wishID,starSelect }, null);
    }

    public void OpenAndCloseParticulars(bool open)
    {
        if (open)
        {
            PaintingData();
        }
        else
        {
            GameObject particulars = transform.Find("Particulars").gameObject;
            particulars.SetActive(false);
        }
    }

    public void PaintingData()
    {
        
        GameObject particulars = transform.Find("Particulars").gameObject;
        particulars.SetActive(true);
        // Shows the texture the row's download cached; if the download has not finished, the
        // texture is whatever huazuo[0].texture holds so far.
        transform.Find("Particulars/ImgHuazuo").GetComponent<RawImage>().texture = currentWishData.huazuo[0].texture;
    }
   
    public void BtnReturnOnClick()
    {
        CSingleton<UIManager>.Instance.OpenWindow("UImmzMainTree");
    }
    public AudioClip MakeAudioClicp()
    {
        
        string[] map = currentWishData.audioData.Split(',');

        // The last two fields are not samples. For example, "0.1,0.2,0.3,1,44100" gives three
        // samples, 1 channel and 44100 Hz.
        float[] buffer = new float[map.Length-2];
        
        for (int i = 0; i < buffer.Length; i++)
        {
            // InvariantCulture makes '.' the decimal mark whatever the device locale is.
            buffer[i]=float.Parse(map[i], CultureInfo.InvariantCulture);
        }
        // AudioClip.Create takes the sample count, then channels, then frequency, from the last
        // two fields in that order.
        clip = AudioClip.Create("wish", buffer.Length, int.Parse(map[map.Length-2]), int.Parse(map[map.Length-1]), false);
        clip.SetData(buffer, 0);                //将数据放进clip中
        return clip;
    }

    public void EcaluateStar(int num)
    {
        GameObject stars = transform.Find("Evaluate/Stars").gameObject;
        // All stars are switched off first, then the first num are switched on. num must not
        // exceed the number of star children.
        foreach(Transform star in stars.transform)
        {//全部置空
            star.Find("On").gameObject.SetActive(false);
            star.Find("Off").gameObject.SetActive(true);
        }
        for (int i=0;i<num;i++)
        {
            stars.transform.GetChild(i).Find("On").gameObject.SetActive(true);
            stars.transform.GetChild(i).Find("Off").gameObject.SetActive(false);
        }
        starSelect = num;
    }
    void OnDestroy()
    {
        // Clearing the shared list and resetting the page to 1 lets the next opening start from
        // the first page.
        WishModel.Instance.exhibitionAreaList.Clear();
        WishModel.Instance.ExhibitionAreaPage = 1;
        if (PlayerPrefs.GetInt("volueopen", 1) == 1)
        {//播放音频
            if (!GameObject.Find("Audio").GetComponent<AudioSource>().isPlaying)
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
