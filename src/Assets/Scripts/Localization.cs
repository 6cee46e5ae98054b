/*
 * Loads the UI texts for one language and lists the available languages with their flags. Texts
 * come from a resource file with one line per text ID, which GetText looks up by index.
 * LoadLocalizationList must run before Awake, which loads a flag texture for each listed language.
 * As a list window it shows every language, marks the chosen one and, on back, stores the choice,
 * reloads the texts and returns to the options screen.
 */
using UnityEngine;
using System;

[Serializable]
public class Localization : ListWindow {
	[NonSerialized]
	private static string[] localizations;
	[NonSerialized]
	private static string[] flagNames;
	[NonSerialized]
	private static string[] texts;
	[NonSerialized]
	public static string selectedLocalization;
	
	private Texture[] flags;
	
	public Localization () {}	

	public static void Load (string name) {
		TextAsset localizationFile = Resources.Load("Localizations/" + name) as TextAsset;
		// Line index equals text ID; "/br" inside a line stands for a line break.
		texts = localizationFile.text.Split('\n');
		for (int i = 0; i < texts.Length; i++) texts[i] = texts[i].Replace("/br", "\n");
	}
	
	public static void LoadLocalizationList () {
		TextAsset localizationFile = Resources.Load("Localizations/localizations") as TextAsset;
		string[] lines = localizationFile.text.Split('\n');
		localizations = new string[lines.Length];
		flagNames = new string[lines.Length];
		for (int i = 0; i < lines.Length; i++) {
			// Each line must have at least two space-separated parts: the language name, then its
			// flag resource name.
			string[] parts = lines[i].Split(' ');
			localizations[i] = parts[0];
			flagNames[i] = parts[1];
		}
	}
		
	public static string GetText (int id) {
		// IDs past the end of the file give "no text".
		return (id < texts.Length) ? texts[id] : "no text";
	}	
	
	public virtual void Awake () {
		selectedLocalization = GameSettings.tmpSettings.localization;
		flags = new Texture[flagNames.Length];
		for (int i = 0; i < flagNames.Length; i++)
			flags[i] = Resources.Load ("flags/" + flagNames[i], typeof (Texture)) as Texture;
	}
	
	public override void Start () {
		base.Start();
		// Rows are 0.16 apart and about 0.6 is visible, so five languages give a scroll limit of
		// 0.2.
		list.maxScrollDist = localizations.Length * 0.16f - 0.6f;
		
		captionTextID = 64;
		backButtonTextID = 38;
		
		list.drawFunction = new GUIFunctionCallable(DrawList);
	}
	
	public override void DrawList () {
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;
		GUI.skin.button.padding.left = Screen.width / 50;
		GUI.skin.button.fontSize = Screen.width / 50;
		for (int i = 0; i < localizations.Length; i++) {
			// The chosen language is drawn with a larger font and flag, and its button does
			// nothing; any other button selects its language.
			if (selectedLocalization.Equals(localizations[i])) {
				GUI.skin.button.fontSize = Screen.width / 33;
				GUI.Button (GUITools.GetRect (0.02f, i * 0.16f + 0.03f, 0.58f, 0.15f), localizations[i]);
				GUI.DrawTexture (GUITools.GetRect (0.45f, i * 0.16f + 0.04f, 0.13f, 0.13f), flags[i], ScaleMode.StretchToFill, true, 5);
				GUI.skin.button.fontSize = Screen.width / 50;
			}
			else {
				if (GUI.Button (GUITools.GetRect (0.02f, i * 0.16f + 0.03f, 0.58f, 0.15f), localizations[i])) selectedLocalization = localizations[i];
				GUI.DrawTexture (GUITools.GetRect (0.46f, i * 0.16f + 0.05f, 0.11f, 0.11f), flags[i], ScaleMode.StretchToFill, true, 5);
			}
		}
		// The button skin is restored so other windows keep centred, unpadded buttons.
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.padding.left = 0;
	}
	
	public override void BackButtonFunc () {
		// Both settings objects get the choice so a later copy from one to the other cannot undo
		// it.
		GameSettings.settings.localization = selectedLocalization;
		GameSettings.tmpSettings.localization = selectedLocalization;
		Load (selectedLocalization);
		MainMenu.GetInstance().SetState(MenuState.Options);
	}	
}
