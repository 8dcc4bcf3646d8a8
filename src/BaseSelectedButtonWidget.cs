/*
 * Tints the renderer's material with selectingColor while pressed and restores the colour read at
 * init. DoAction runs when the press is released over the object without the pointer leaving it
 * first.
 */
using UnityEngine;

public class BaseSelectedButtonWidget : MonoBehaviour {

	public Renderer renderObject;
	public Color selectingColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public int waitFrameBeforeInit;
    
    private Material _mat;
    private Color _baseColor = Color.white;
    /// <summary>
    /// Set true on press and false on exit or after an action; a release triggers the action only
    /// while it is true.
    /// </summary>
    private bool _isLeaveMouse;

    protected void SetSelectedState(bool isLeaveMouse)
    {
        _isLeaveMouse = isLeaveMouse;

        if (_mat == null) return;

        if (!_mat.HasProperty("_Color")) return;

        if (isLeaveMouse)
        {
            _mat.SetColor("_Color", selectingColor);
        }
        else
        {
            _mat.SetColor("_Color", _baseColor);
        }
    }

    protected virtual void DoAction()
    {
    }

    private void TouchAction()
    {
        MgAudioHelper.Click();
        DoAction();
        SetSelectedState(false);
    }

    private void Init()
    {
        if (renderObject == null)
        {
            renderObject = GetComponent<Renderer>();
        }

        if (renderObject != null)
        {
            _mat = renderObject.material;
        }
        else
        {
            _mat = null;
        }

        // Without a _Color property the base colour stays white.
        if (_mat != null && _mat.HasProperty("_Color"))
        {
            _baseColor = _mat.GetColor("_Color");
        }
    }

    /// <summary>
    /// With a positive delay, Init runs later. Until then _mat stays null, so SetSelectedState only
    /// records the press flag.
    /// </summary>
    protected virtual void Awake()
    {
        if (waitFrameBeforeInit <= 0)
        {
            Init();
        }
        else
        {
            StartCoroutine(MgCoroutineHelper.WaitThenCallback(waitFrameBeforeInit, () => { Init();}));
        }
    }

	void OnMouseDownMT()
	{
		SetSelectedState(true);
	}

	void OnMouseExitMT()
	{
		SetSelectedState(false);
	}

	void OnMouseUpAsButtonMT()
	{
	    if (_isLeaveMouse)
	    {
		    TouchAction();
	    }
	}
}
