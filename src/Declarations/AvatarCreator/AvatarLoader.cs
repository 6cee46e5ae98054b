using UnityEngine;
using System;
using System.IO;

//! List of the saved avatars (the XML files in the data folder's Avatars/) to pick one from.
[System.Serializable]
public class AvatarLoader : MonoBehaviour
{
	[NonSerialized]
	private static string selection; //!< Name of the selected avatar (null: none).
	private const string noAvatar = "No Avatar";

	public Boo.Lang.ICallable action; //!< Called when the button below the list is pressed.
	public string buttonString; //!< Text of the button below the list.

	private string[] avatarNames = new string[0];
	private int functionID = -1;
	private Vector2 scrollPosition;

	//! The selected avatar's name; "No Avatar" when none is selected.
	public static string GetSelection()
	{
		if (string.IsNullOrEmpty(selection))
			return noAvatar;
		return selection;
	}

	public static void SetSelection(string name)
	{
		if (name == null || name.Equals(noAvatar))
			selection = null;
		else
			selection = name;
	}

	public virtual void Start()
	{
		functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(DrawGUI));
	}

	public virtual void OnDestroy()
	{
		if (GUITools.GetInstance() != null)
			GUITools.GetInstance().DeleteGUIFunction(functionID);
		functionID = -1;
	}

	//! Reads the names of the saved avatars (sorted); the selection stays when it is among them, else the first one is selected.
	public virtual void LoadXMLFileList()
	{
		string path = Path.Combine(Application.persistentDataPath, "Avatars");
		if (Directory.Exists(path))
		{
			string[] files = Directory.GetFiles(path, "*.xml");
			avatarNames = new string[files.Length];
			for (int i = 0; i < files.Length; i++)
				avatarNames[i] = Path.GetFileNameWithoutExtension(files[i]);
			Array.Sort(avatarNames, StringComparer.OrdinalIgnoreCase);
		}
		else
			avatarNames = new string[0];

		if (avatarNames.Length == 0)
			selection = null;
		else if (Utils.StringIndexInArray(avatarNames, selection) == -1)
			selection = avatarNames[0];
	}

	//! Takes the avatar out of the list; the selection moves to the first remaining one ("No Avatar" when none is left).
	public virtual void RemoveFromList(string name)
	{
		int index = Utils.StringIndexInArray(avatarNames, name);
		if (index != -1)
		{
			string[] names = new string[avatarNames.Length - 1];
			for (int i = 0, j = 0; i < avatarNames.Length; i++)
				if (i != index)
					names[j++] = avatarNames[i];
			avatarNames = names;
		}
		selection = avatarNames.Length > 0 ? avatarNames[0] : null;
	}

	public virtual void DrawGUI()
	{
		GUI.skin = GUITools.GetInstance().loaderSkin;
		GUI.skin.box.fontSize = Screen.width / 33;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.fontSize = Screen.width / 33;

		// caption: loading or deleting
		bool deleting = buttonString != null && buttonString.Equals(Localization.GetText(Translation.DELETE));
		GUI.Box(GUITools.captionRect, Localization.GetText(deleting ? 10 : 4));

		// one button per avatar, the selected one in a bigger font
		string[] names = avatarNames;
		float rowHeight = 0.12f;
		Rect viewRect = GUITools.GetRect(0.18f, 0.2f, 0.64f, 0.6f);
		Rect contentRect = GUITools.GetRect(0, 0, 0.6f, Mathf.Max(names.Length * rowHeight, 0.6f));
		scrollPosition = GUI.BeginScrollView(viewRect, scrollPosition, contentRect);
		for (int i = 0; i < names.Length; i++)
		{
			bool selected = names[i].Equals(selection);
			GUI.skin.button.fontSize = selected ? Screen.width / 25 : Screen.width / 33;
			if (GUI.Button(GUITools.GetRect(0.01f, i * rowHeight + 0.01f, 0.58f, rowHeight - 0.02f), names[i]))
				selection = names[i];
		}
		GUI.skin.button.fontSize = Screen.width / 33;
		GUI.EndScrollView();

		// the action (select / delete) needs an avatar
		if (names.Length > 0 && GUI.Button(GUITools.backButtonRect, buttonString))
		{
			if (action != null)
				action.Call(new object[0]);
		}
	}
}
