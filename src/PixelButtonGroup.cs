/*
 * Adds a ButtonItem to the last child of each child Button and links it to this group.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class PixelButtonGroup : ButtonGroup {

	// Use this for initialization
	void Start () {
		int l_nCnt = this.transform.childCount;
		for (int l_nIndex = 0; l_nIndex < l_nCnt; l_nIndex++)
		{
			Transform l_child = this.transform.GetChild(l_nIndex);
			Button l_btn = l_child.gameObject.GetComponent<Button>();
			if (null != l_btn)
			{
				// A button with no children makes GetChild(-1) throw.
				ButtonItem l_item = l_btn.transform.GetChild(l_btn.transform.childCount - 1).gameObject.AddComponent<ButtonItem>();
				l_item.group = this;
			}
		}
	}
}
