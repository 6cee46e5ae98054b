using UnityEngine;

//! Loads the tutorial's text pages in the chosen language and draws them.
public class TutorialLoader
{
	private string[] pages; //!< Resources/Tutorial/<language>, pages separated by a line "#".

	public virtual void LoadTutorial()
	{
		TextAsset file = Resources.Load("Tutorial/" + GameSettings.settings.localization) as TextAsset;
		pages = file.text.Trim().Split("\n#\n");
	}

	//! Draws page i with an OK button; true when the button is pressed.
	public virtual bool DrawStage(int i)
	{
		GUI.skin = GUITools.GetInstance().skin;
		GUI.skin.box.fontSize = Screen.width / 33;
		GUI.skin.button.fontSize = Screen.width / 33;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.Box(GUITools.captionRect, Localization.GetText(63));
		GUI.skin.box.wordWrap = true;
		GUI.Box(GUITools.GetRect(0.18f, 0.2f, 0.64f, 0.6f), pages[i]);
		GUI.skin.box.wordWrap = false;
		return GUI.Button(GUITools.backButtonRect, Localization.GetText(46));
	}
}
