using UnityEngine;
using System;

//! Loads the tutorial's text pages in the chosen language and draws them.
public class TutorialLoader
{
	private string[] pages = new string[0]; //!< The text pages (Resources/Tutorial/<language>, pages separated by a line "#").

	public TutorialLoader() {}

	//! Loads the pages of the language in the settings (English when that language has none).
	public virtual void LoadTutorial()
	{
		TextAsset file = Resources.Load("Tutorial/" + GameSettings.settings.localization) as TextAsset;
		if (file == null)
			file = Resources.Load("Tutorial/English") as TextAsset;
		if (file == null)
		{
			pages = new string[0];
			return;
		}

		string[] lines = file.text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		string page = string.Empty;
		for (int i = 0; i < lines.Length; i++)
		{
			if (lines[i].Trim().Equals("#"))
			{
				list.Add(page.Trim('\n'));
				page = string.Empty;
			}
			else
				page += lines[i] + "\n";
		}
		if (page.Trim().Length > 0)
			list.Add(page.Trim('\n'));
		pages = list.ToArray();
	}

	//! Draws page i with an OK button; true when the button is pressed.
	public virtual bool DrawStage(int i)
	{
		string text = (i >= 0 && i < pages.Length) ? pages[i] : string.Empty;

		GUI.skin = GUITools.GetInstance().skin;
		GUI.skin.box.fontSize = Screen.width / 33;
		GUI.skin.button.fontSize = Screen.width / 33;
		TextAnchor oldAlignment = GUI.skin.box.alignment;
		bool oldWrap = GUI.skin.box.wordWrap;

		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.Box(GUITools.captionRect, Localization.GetText(63));
		GUI.skin.box.wordWrap = true;
		GUI.Box(GUITools.GetRect(0.18f, 0.2f, 0.64f, 0.6f), text);
		GUI.skin.box.alignment = oldAlignment;
		GUI.skin.box.wordWrap = oldWrap;

		return GUI.Button(GUITools.backButtonRect, Localization.GetText(46));
	}
}
