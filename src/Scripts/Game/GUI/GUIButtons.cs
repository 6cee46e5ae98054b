/*
 * Draws one image button per KarousellItem, laid out in quarter-width columns, through a GUI
 * callback that Start registers with GUITools and OnDestroy removes. Clicking an enabled item
 * stores its index and then invokes action with no arguments, so the callback can read the choice
 * through GetSelection.
 */
using UnityEngine;
using System;


[Serializable]
public class GUIButtons : MonoBehaviour {
	public KarousellItem[] items;
	private int functionID;
	public bool isActive;
	public Boo.Lang.ICallable action;
	[NonSerialized]
	private static Rect[] buttonRect;
	private int selectedItem;
	
	public virtual int GetSelection(){
		return this.selectedItem;
	}

	public virtual void Start(){
		this.selectedItem = 0;
		if(buttonRect == null){
			buttonRect = new Rect[8];
			for(int i = 0; i < 4; i++){
				buttonRect[i] = GUITools.GetRect(0.25f*i, 0.4f, 0.25f, 0.35f);
			}
			buttonRect[4] = GUITools.GetRect(0.0125f, 0, 0.225f, 0.35f);
			buttonRect[5] = GUITools.GetRect(0.0125f, 0.02f, 0.225f, 0.18f);
			buttonRect[6] = GUITools.GetRect(0.0125f, 0.19f, 0.225f, 0.15f);
			buttonRect[7] = GUITools.GetRect(0, 0.075f, 0.25f, 0.2f);
		} 
		this.functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(this.DrawGUI));
	}

	public virtual void OnDestroy(){
		GUITools.GetInstance().DeleteGUIFunction(this.functionID);
	}

	private void DrawItem(int offset){
		GUI.BeginGroup(buttonRect[offset]);
		// A disabled item gets an inert box instead of a button, and its disabledTextID text in a
		// box instead of the label.
		if(this.items[offset].disabled){
			GUI.Box(buttonRect[4], string.Empty);
		}else{
			if(GUI.Button(buttonRect[4], string.Empty)){
				this.selectedItem = offset;
				this.action.Call(new object[0]);
			}
		}
		GUI.DrawTexture(buttonRect[5], this.items[offset].texture, ScaleMode.ScaleToFit, true, 0);
		if(this.items[offset].disabled){
			GUI.Box(buttonRect[7], Localization.GetText(this.items[offset].disabledTextID));
		}else{
			GUI.Label(buttonRect[6], Localization.GetText(this.items[offset].textID));
		}
		GUI.EndGroup();
	}

	public virtual void DrawGUI(){
		if( ! this.isActive){
			return;
		}
		GUI.skin = GUITools.GetInstance().buttonSkin;
		GUI.skin.box.fontSize = Screen.width/33;
		GUI.skin.label.fontSize = Screen.width/33;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		for(int i = 0; i < this.items.Length; i++){
			this.DrawItem(i);
		}
	}
}
