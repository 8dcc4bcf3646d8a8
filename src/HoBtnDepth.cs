/*
 * On click, sets the first child's sprite and that child's icon to depths 2 and 3 for every child
 * of the grandparent. It then raises this button's own sprite and icon to 5 and 6, so the clicked
 * button draws above the others.
 */
using UnityEngine;

public class HoBtnDepth : MonoBehaviour {
	void OnClick()
	{
		Debug.Log (transform.parent.parent.childCount);
		for(int i=0;i<transform.parent.parent.childCount;i++)
		{
			UISprite ObjectSprite = transform.parent.parent.GetChild(i).GetChild(0).GetComponent("UISprite") as UISprite;
			
			UI2DSprite ObjectIcon = transform.parent.parent.GetChild(i).GetChild(0).GetChild(0).GetComponent("UI2DSprite") as UI2DSprite;
			
			ObjectSprite.depth = 2;
			ObjectIcon.depth = 3;
			
		}
		UISprite Sprite = transform.GetComponent("UISprite") as UISprite;

		UI2DSprite Icon = transform.GetChild(0).GetComponent("UI2DSprite") as UI2DSprite;
		
		
		Sprite.depth = 5;
		Icon.depth = 6;
	}
}
