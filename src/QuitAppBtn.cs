/*
 * Button widget that quits the application when touched.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class QuitAppBtn : ButtonWidget {

	protected override void DoTouch() {
		Application.Quit() ;
	}
}
