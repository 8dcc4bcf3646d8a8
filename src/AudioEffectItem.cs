using UnityEngine;
using UnityEngine.UI;

public class AudioEffectItem : MonoBehaviour
{
    /// <summary> 需要绑定的按钮 </summary>
    public Button button;

    /// <summary> 当按钮被点击时所播放的音效，可在Inspector面板中手动设置，如果留空则播放默认音效 </summary>
    public AudioClip btnOwnEffect;
    // Use this for initialization
    void Start()
    {
        //绑定按钮
        button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(BtnOnClick);
        }
    }

    /// <summary> 按钮点击处理函数 </summary>
    public void BtnOnClick()
    {
        Debug.Log("按钮点击");
        // 调用全局统一控制
        if (GameObject.Find("AudioEffect") != null)
        {
            // Found by the name "AudioEffect", so renaming that object silently stops all click
            // sounds.
            AudioEffect _audioEffect = GameObject.Find("AudioEffect").GetComponent<AudioEffect>();

            //判断音效是否结束(还未播放完成即为正在播放)时才执行
            if (_audioEffect.audioSource.isPlaying == false)
            {
                if (_audioEffect.canPlay)
                {
                    if (btnOwnEffect != null)
                    {
                        _audioEffect.audioSource.clip = btnOwnEffect;
                        _audioEffect.audioSource.Play();
                    }
                    else
                    {//播放默认音效
                        // Needs at least one default clip assigned, or indexing here throws.
                        _audioEffect.audioSource.clip = _audioEffect.defaultAudio[0];
                        _audioEffect.audioSource.Play();
                    }
                }
            }
        }
    }
    public void BtnAnimOnClick()
    {
        //播放动画
        Debug.Log("添加动画");
        Animation m_anim;
        // Adds an Animation component the first time if the object has none.
        if (GetComponent<Animation>() != null)
            m_anim = GetComponent<Animation>();
        else
            m_anim = gameObject.AddComponent<Animation>();

        if (!m_anim.isPlaying)
        {
            // The clip is loaded and added only once, then reused on later clicks.
            if (m_anim.GetClip("elastic") == null)
            {
                var clip = RPGPoolManager.Instance.LoadAsset<AnimationClip>("Animation/BtnAnim/elastic");
                m_anim.AddClip(clip, "elastic");
            }
            m_anim.Play("elastic");
        }
    }

}
