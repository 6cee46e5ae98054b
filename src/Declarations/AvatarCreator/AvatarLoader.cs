using UnityEngine;
using System;
using System.IO;

//! List of the saved avatars (the XML files in the data folder's Avatars/) to pick one from.
[System.Serializable]
public class AvatarLoader : MonoBehaviour
{
	private static string selection = "No Avatar"; //!< Name of the selected avatar.

	public Boo.Lang.ICallable action; //!< Called when the button below the list is pressed.
	public string buttonString; //!< Text of the button below the list.

	private string[] avatarNames = new string[0];
	private int functionID;
	private Vector2 scrollPosition;

	public static string GetSelection()
	{
		return selection;
	}

	public static void SetSelection(string name)
	{
		selection = name;
	}

	public virtual void Start()
	{
		functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(DrawGUI));
	}

	public virtual void OnDestroy()
	{
		GUITools.GetInstance().DeleteGUIFunction(functionID);
	}

	//! Reads the names of the saved avatars (sorted); the selection stays when it is among them, else the first one is selected.
	public virtual void LoadXMLFileList()
	{
		avatarNames = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Avatars"), "*.xml");
		for (int i = 0; i < avatarNames.Length; i++)
			avatarNames[i] = Path.GetFileNameWithoutExtension(avatarNames[i]);
		Array.Sort(avatarNames);
		if (Utils.StringIndexInArray(avatarNames, selection) == -1)
			selection = avatarNames.Length > 0 ? avatarNames[0] : "No Avatar";
	}

	//! Takes the avatar out of the list; the selection moves to the first remaining one ("No Avatar" when none is left).
	public virtual void RemoveFromList(string name)
	{
		avatarNames = Array.FindAll(avatarNames, n => n != name);
		selection = avatarNames.Length > 0 ? avatarNames[0] : "No Avatar";
	}

	public virtual void DrawGUI()
	{
		GUI.skin = GUITools.GetInstance().loaderSkin;
		GUI.skin.box.fontSize = Screen.width / 33;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;

		// caption: loading or deleting
		GUI.Box(GUITools.captionRect, Localization.GetText(buttonString.Equals(Localization.GetText(Translation.DELETE)) ? 10 : 4));

		// one button per avatar, the selected one in a bigger font
		float rowHeight = 0.12f;
		scrollPosition = GUI.BeginScrollView(GUITools.GetRect(0.18f, 0.2f, 0.64f, 0.6f), scrollPosition, GUITools.GetRect(0, 0, 0.6f, avatarNames.Length * rowHeight));
		for (int i = 0; i < avatarNames.Length; i++)
		{
			GUI.skin.button.fontSize = avatarNames[i].Equals(selection) ? Screen.width / 25 : Screen.width / 33;
			if (GUI.Button(GUITools.GetRect(0.01f, i * rowHeight + 0.01f, 0.58f, rowHeight - 0.02f), avatarNames[i]))
				selection = avatarNames[i];
		}
		GUI.skin.button.fontSize = Screen.width / 33;
		GUI.EndScrollView();

		// the action (select / delete) needs an avatar
		if (avatarNames.Length > 0 && GUI.Button(GUITools.backButtonRect, buttonString))
			action.Call(new object[0]);
	}
}
