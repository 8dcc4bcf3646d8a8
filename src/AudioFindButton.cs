using UnityEngine;
using UnityEngine.UI;

public class AudioFindButton : MonoBehaviour
{
    void Awake()
    {
        FindBtnToAddEffect(this.transform);
    }
    // Use this for initialization
    void Start()
    {
    }

    /// <summary> 查找脚本 给按钮Object 添加AudioEffectItem 脚本</summary>
    public void FindBtnToAddEffect(Transform obj)
    {
        // Walks every descendant depth first, not just direct children.
        foreach (Transform child in obj)
        {
            // Skips buttons that already have the script, so their listener is not added twice.
            if (child.gameObject.GetComponent<Button>() != null && child.gameObject.GetComponent<AudioEffectItem>() == null)
            {
                child.gameObject.AddComponent<AudioEffectItem>();
            }
            FindBtnToAddEffect(child);
        }
    }
}
