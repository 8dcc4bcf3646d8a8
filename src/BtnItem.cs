/*
 * Forwards a Button's clicks to its owning BtnListAction, passing its own GameObject so the list
 * knows which button fired.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnItem : MonoBehaviour {

	public Button m_btn ;
    public BtnListAction btnList;
	// Use this for initialization
	void Start () 
	{
        m_btn = gameObject.GetComponent<Button>();
        m_btn.onClick.AddListener(OnClick);
	}

    

    public void  OnClick()
    {
        btnList.OnClickObj(this.gameObject);
    }

}
