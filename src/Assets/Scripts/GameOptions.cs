/*
 * Builds the options screen as a scrolling list window: player name, a language button, tutorial
 * and credits links, a version line and a two-button camera distance control. DrawList runs every
 * GUI pass; it edits the pending name, moves the main camera to preview the distance and opens
 * other menu states. BackButtonFunc reloads the texts if the language changed, then starts
 * ApplySettings. ApplySettings checks a changed name locally and with the server, then saves the
 * settings and returns to mode selection, or shows a dialog.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class GameOptions : ListWindow {
	/// <summary>
	/// Name when the screen opened; ApplySettings compares newname against it to decide whether any
	/// name check is needed.
	/// </summary>
	String oldname;
	String newname;
	/// <summary>
	/// Holds the skin's button backgrounds while the camera buttons are drawn with their own
	/// textures.
	/// </summary>
	Texture[] oldTex;
	
	public GameOptions() {
		oldTex = new Texture[3];
	}
	
	public override void Start () {
		base.Start ();
		
		oldname = GameSettings.settings.playerName;
		newname = oldname;
		
		captionTextID = 40;
		backButtonTextID = 42;
		
		list.maxScrollDist = 0.3f;
		list.drawFunction = new GUIFunctionCallable<bool>(DrawList);
	}
	
	/// <summary>
	/// The final list.canMove decides dragging for this frame; any button that acts sets it false,
	/// so a tap is not also read as a scroll.
	/// </summary>
	public virtual void DrawList (bool canButtonPress) {
		bool allowDrag = true;
		
		float camDistX = 0.1f;
		float camDistY = camDistX * Screen.width / Screen.height;
		
		float startRowY = 0.03f;
		float rowY = startRowY;

		GUITools gui = GUITools.GetInstance();
		
		// player name
		GUI.Label (GUITools.GetRect (0.02f, rowY, 0.22f, 0.14f), Localization.GetText(41));
		GUI.SetNextControlName ("nameField");
		// When presses are blocked the field is still drawn but its result is thrown away, so
		// typing has no effect.
		if (canButtonPress) newname = GUI.TextField (GUITools.GetRect (0.26f, rowY, 0.35f, 0.14f), newname, 32);
		else GUI.TextField (GUITools.GetRect (0.26f, rowY, 0.35f, 0.14f), newname, 32);
		// Names whatever control comes next, so BackButtonFunc can move keyboard focus there and
		// off the name field.
		GUI.SetNextControlName ("noNameField");
		rowY += 0.17f;
		
		// options
		GUI.Label (GUITools.GetRect (0.02f, rowY, 0.22f, 0.14f), Localization.GetText(43));
		if (GUI.Button (GUITools.GetRect (0.26f, rowY, 0.35f, 0.14f), GameSettings.tmpSettings.localization)) {
			if (canButtonPress) {
				MainMenu.GetInstance().SetState(MenuState.SelectLocalization);
				allowDrag = false;
			}
		}
		rowY += 0.34f;

		// tutorial
		if (GUI.Button (GUITools.GetRect (0.02f, rowY, 0.59f, 0.14f), Localization.GetText(63))) {
			if (canButtonPress) {
				allowDrag = false;
				MainMenu.GetInstance().SetState(MenuState.Tutorial);
			}
		}
		rowY += 0.17f;
		
		// credits
		if (GUI.Button (GUITools.GetRect (0.02f, rowY, 0.59f, 0.14f), Localization.GetText(67))) {
			if (canButtonPress) {
				allowDrag = false;
				MainMenu.GetInstance().SetState(MenuState.Credits);
			}
		}
		rowY += 0.17f;
		GUI.Label (GUITools.GetRect (0.02f, rowY, 0.6f, 0.1f), Localization.GetText(85) + MainMenu.GetInstance().versionString);
		list.canMove = allowDrag;

		// camera distance
		rowY -= 0.55f;
		
		GUITools.FitFontsize(Localization.GetText(15), 0.22f, Screen.width / 33, Screen.width);
		GUI.Label (GUITools.GetRect (0.02f, rowY + 0.04f, 0.22f, 0.14f), Localization.GetText(15));
		
		GUI.skin.label.fontSize = Screen.width / 33;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		// Distance is kept as a negative z value, so its absolute value is shown, for example 15
		// for -15.
		GUI.Label (GUITools.GetRect (0.26f, rowY, 0.35f, camDistY), string.Empty + Mathf.Abs(GameSettings.tmpSettings.cameraDistance));
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		
		oldTex[0] = GUI.skin.button.normal.background;
		oldTex[1] = GUI.skin.button.hover.background;
		oldTex[2] = GUI.skin.button.active.background;
		
		GUI.skin.button.normal.background = (Texture2D) gui.textures[22];
		GUI.skin.button.hover.background = (Texture2D) gui.textures[23];
		GUI.skin.button.active.background = (Texture2D) gui.textures[24];
		
		// The left button moves the camera one unit closer, stopping at -11: -12 becomes -11, then
		// the check fails.
		if (GUI.Button (GUITools.GetRect (0.26f, rowY, camDistX, camDistY), "")) {
			if (canButtonPress) {
				if (GameSettings.tmpSettings.cameraDistance < -11) {
					GameSettings.tmpSettings.cameraDistance += 1;
					Camera.main.transform.position = Camera.main.transform.position + new Vector3(0.0f, 0.0f, 1);
					allowDrag = false;
				}
			}
		}
						
		GUI.skin.button.normal.background = (Texture2D) gui.textures[25];
		GUI.skin.button.hover.background = (Texture2D) gui.textures[26];
		GUI.skin.button.active.background = (Texture2D) gui.textures[27];
						
		// The right button moves the camera one unit further, stopping at -22.
		if (GUI.Button (GUITools.GetRect (0.61f - camDistX, rowY, camDistX, camDistY), "")) {
			if (canButtonPress) {
				if (GameSettings.tmpSettings.cameraDistance > -22) {
					GameSettings.tmpSettings.cameraDistance -= 1;
					Camera.main.transform.position = Camera.main.transform.position - new Vector3(0.0f, 0.0f, 1);
					allowDrag = false;
				}
			}
		}
		
		// Puts the saved backgrounds back so later buttons keep the normal skin.
		GUI.skin.button.normal.background = (Texture2D) oldTex[0];
		GUI.skin.button.hover.background = (Texture2D) oldTex[1];
		GUI.skin.button.active.background = (Texture2D) oldTex[2];

		// With rowY at 0.33 this gives a scroll limit of 0.45.
		list.maxScrollDist = rowY + 0.12f;
		list.canMove = allowDrag;
	}
	
	
	public override void BackButtonFunc () {
		// Moving focus off the name field first ends any editing still in progress in it.
		GUI.FocusControl ("noNameField");
		
		if (!GameSettings.settings.localization.Equals(GameSettings.tmpSettings.localization))
			Localization.Load(GameSettings.tmpSettings.localization);
		GameSettings.settings = GameSettings.tmpSettings;
		StartCoroutine ( ApplySettings() );
	}
	
	public virtual void EscapeKey () {
		// Puts the camera's z back to the stored distance and leaves x and y alone.
		float dist = GameSettings.settings.cameraDistance;
		Camera.main.transform.position = Camera.main.transform.position + new Vector3 (0.0f, 0.0f,  dist - Camera.main.transform.position.z);
	}
	
	IEnumerator ApplySettings () {
		int res = -1;
		// An unchanged name skips every check and counts as free.
		if (!newname.Equals(oldname)) {
			// -1 means valid; any other value is the index of the bad character, which the dialog
			// shows.
			res = Utils.IsNameValid(newname);
			if (res != -1) {
				ModalDialog.StartDialog(gameObject, Localization.GetText(95) + newname + Localization.GetText(96) + newname[res] + Localization.GetText(97), Localization.GetText(45), DialogButtons.OK);
				yield break;
			}
			StartCoroutine (PHPStuff.CheckIfNameExists(newname));
			while (PHPStuff.nameIsFree == 0) yield return new WaitForSeconds (0.1f);
		}
		else PHPStuff.nameIsFree = 1;
		
		
		switch (PHPStuff.nameIsFree) {
			case 1: // name is free, save settings
				GameSettings.settings = GameSettings.tmpSettings;
				if (!newname.Equals(oldname)) {
					// name is free, change name on server
					StartCoroutine(PHPStuff.ChangePlayernameOnServer(newname));
					GameSettings.settings.playerName = newname;
				}
				
				GameSettings.SaveXML();
				Destroy (this);
				MainMenu.GetInstance().SetState(MenuState.ModeSelection);
				break;
			
			// The name is taken: the dialog is shown, the pending name goes back to the old one
			// and the window stays open.
			case -1: // name is occupied
				ModalDialog.StartDialog(gameObject, Localization.GetText(81) + newname + Localization.GetText(82), Localization.GetText(45), DialogButtons.OK);
				newname = oldname;
				break;
			
			// Banned: the other settings are still saved, but the old name is kept.
			case -2: // player has been banned
				ModalDialog.StartDialog(gameObject, Localization.GetText(100), Localization.GetText(45), DialogButtons.OK);
					
				GameSettings.settings = GameSettings.tmpSettings;
				GameSettings.settings.playerName = oldname;
				GameSettings.SaveXML();
				Destroy (this);
				MainMenu.GetInstance().SetState(MenuState.ModeSelection);
				break;
		
		}
	}	
}
