/*
 * Base Unity component for a scrollable list screen: Start adds a GUIScrollList that draws through
 * the overridable DrawList, and registers DrawGUI with GUITools to draw a localized caption and
 * back button. Update keeps the list active only while enabled and no modal dialog is open, and
 * OnDestroy unregisters and removes the list.
 */
using UnityEngine;
using System;

[Serializable]
public class ListWindow : MonoBehaviour {
	protected GUIScrollList list;
	protected float boxSize;
	
	protected bool isEnabled;
	
	protected int captionTextID;
	protected int backButtonTextID;
	
	private int functionID;
	
	public ListWindow () {}
	
	public virtual void Start () {
		list = gameObject.AddComponent<GUIScrollList>();
		list.SetRect (0.18f, 0.2f, 0.64f, 0.6f);
		list.isActive = true;

		list.drawFunction = new GUIFunctionCallable(DrawList);

		isEnabled = true;
		boxSize = 0.8f;
		// Scroll range is the content height beyond the visible 0.6 height, so a boxSize of 0.8
		// gives 0.2.
		list.maxScrollDist = boxSize - 0.6f;
		
		// The ID is kept so OnDestroy can unregister this same function.
		functionID = GUITools.GetInstance().AddGUIFunction (new GUIFunctionCallable(DrawGUI));
	}
	
	public virtual void Update () {
		list.isActive = isEnabled && !ModalDialog.IsDialogActive();
	}
	
	public virtual void DrawList () {}
	
	public virtual void Enable () {
		isEnabled = true;
		list.isActive = true;
	}
	
	public virtual void Disable () {
		isEnabled = false;
		list.isActive = false;
	}
	
	public virtual void OnDestroy () {
		GUITools.GetInstance().DeleteGUIFunction(functionID);
		Destroy (list);
	}
	
	public virtual void BackButtonFunc () {}
	
	public virtual void DrawGUI () {
		if (!isEnabled) return;
		GUI.skin = GUITools.GetInstance().loaderSkin;
		// Integer division scales fonts with screen width, so 990 px gives size 30.
		GUI.skin.textField.fontSize = Screen.width / 33;
		GUI.skin.box.fontSize = Screen.width / 33;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.fontSize = Screen.width / 33;
		
		GUI.Box (GUITools.captionRect, "");
		
		GUI.skin.label.fontSize = Screen.width / 33;
		GUI.Label (GUITools.captionRect, Localization.GetText(captionTextID));
		
		if (GUI.Button (GUITools.backButtonRect, Localization.GetText(backButtonTextID))) BackButtonFunc();
	}
}
