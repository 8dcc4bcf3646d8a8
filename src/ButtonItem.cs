using UnityEngine;
using UnityEngine.UI;	//为Button类添加命名空间
/// <summary>
/// 这里的挂载的button，如果可能的话可能有问题，比如挂载多个组件是需要考虑的
/// </summary>

public class ButtonItem : MonoBehaviour
{
    public Button m_btn;

    public ButtonGroup group;

    // Use this for initialization
    void Start()
    {
        // The Button must already be on this object. group is assigned by ButtonGroup right after
        // AddComponent, before this Start runs.
        m_btn = this.gameObject.GetComponent<Button>();   //获取当前脚本挂载的Button组件对象
        m_btn.onClick.AddListener(OnClick);  //为Button组件的点击事件添加OnClick方法 
    }

    void OnClick()
    {
        group.OnClickObj(this.gameObject);
    }
}
