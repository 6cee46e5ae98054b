/*
 * Holds per-item data and runs a swipeable carousel in Unity's own OnGUI that shows the selected
 * item large, with up to two neighbours on each side. Update turns horizontal swipes into a
 * decaying velocity that moves scrollPosition; each time that passes one item width, the selection
 * steps and the position resets to 0. Tapping the label button or the centre item while nothing is
 * moving calls action with no arguments, and callers then read GetSelection.
 */
using UnityEngine;
using System;


[Serializable]
public class KarousellItem {
	public Texture texture;
	public int textID;
	public bool disabled;
	public int disabledTextID;
}

[Serializable]
public class GUIKarousell : MonoBehaviour {
	public KarousellItem[] items;
	public float speed;
	public float threshold;
	public bool isActive;
	public Boo.Lang.ICallable action;
	public string caption;
	private float acceleration;
	/// <summary>
	/// Offset in item widths, kept between -1 and 1; DrawItem places neighbour offset at 0.3 +
	/// 0.5*(offset+scrollPosition) of the screen.
	/// </summary>
	private float scrollPosition;
	private int selectedItem;
	private bool moved;
	private bool isMoving;
	/// <summary>
	/// Set when the last finger lifts, so the carousel halts at the next item crossing instead of
	/// coasting past several.
	/// </summary>
	private bool stopOnNext;
	
	public GUIKarousell() {
		this.speed = 5;
		this.threshold = 20;
	}
	public virtual int GetSelection(){
		return this.selectedItem;
	}

	public virtual void Start(){
		this.scrollPosition = 0;
		this.selectedItem = 0;
	}

	public virtual void Update(){
		if( ! this.isActive){
			return;
		}
		foreach(Touch touch in Input.touches){
			TouchPhase phase = touch.phase;
			if(phase == TouchPhase.Began){
				this.isMoving = true;
				this.moved = this.acceleration != 0;
			} else if(phase == TouchPhase.Moved){
				// A swipe left faster than threshold pixels per frame pushes toward the next item,
				// and a swipe right pushes toward the previous one, unless the selection is
				// already at that end.
				if(!( touch.deltaPosition.x >= -this.threshold) && this.selectedItem < this.items.Length-1){
					this.acceleration = this.speed;
				} 
				if(!( touch.deltaPosition.x <= this.threshold) && this.selectedItem > 0){
					this.acceleration = -(this.speed);
				} 
				this.moved = this.acceleration != 0;
				this.stopOnNext = false;
			} else if(phase == TouchPhase.Ended){
				this.isMoving = true;
				if(Input.touches.Length == 1){
					this.stopOnNext = true;
				} 
			}
		} 
		if(this.selectedItem == this.items.Length-1 && !( this.acceleration <= 0)){
			this.acceleration = 0;
		}else{
			if(this.selectedItem == 0 && !( this.acceleration >= 0)){
				this.acceleration = 0;
			}else{
				// Decay is per frame, not per second: from the default speed 5 it takes 55 frames
				// of ×0.95 to fall below 0.3 and snap to 0.
				this.acceleration = this.acceleration*0.95f;
			}
		}
		if(!( Mathf.Abs(this.acceleration) >= 0.3f)){
			this.acceleration = 0;
		} 
		if(this.isMoving){
			this.scrollPosition = this.scrollPosition-(this.acceleration*Time.deltaTime);
		} 
		// Crossing -1 means the content moved one item left, so the next item becomes selected and
		// the position restarts at 0.
		if(!( this.scrollPosition >= -1)){
			this.scrollPosition = 0;
			if(this.stopOnNext){
				this.acceleration = 0;
				this.isMoving = false;
			} 
			this.selectedItem++;
		} 
		if(!( this.scrollPosition <= 1)){
			this.scrollPosition = 0;
			if(this.stopOnNext){
				this.acceleration = 0;
				this.isMoving = false;
			} 
			this.selectedItem--;
		} 
	}

	private void DrawItem(int offset){
		GUI.BeginGroup(GUITools.GetRect(0.3f+0.5f*(offset+this.scrollPosition), 0.3f, 0.3f, 0.3f));
		GUI.Box(GUITools.GetRect(0, 0, 0.3f, 0.3f), string.Empty);
		GUI.DrawTexture(GUITools.GetRect(0.02f, 0.02f, 0.26f, 0.26f), this.items[this.selectedItem+offset].texture);
		if(this.items[this.selectedItem+offset].disabled){
			GUI.Box(GUITools.GetRect(0, 0.1f, 0.3f, 0.1f), Localization.GetText(this.items[this.selectedItem+offset].disabledTextID));
		} 
		GUI.EndGroup();
	}

	public virtual void OnGUI(){
		if( ! this.isActive){
			return;
		}
		GUI.skin = GUITools.GetInstance().skin;
		GUI.skin.button.fontSize = Screen.width/33;
		GUI.skin.box.fontSize = Screen.width/30;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		// moved blocks activation while the carousel still has velocity, so a swipe's release is
		// not taken as a tap.
		if(GUI.Button(GUITools.GetRect(0.2f, 0.7f, 0.6f, 0.1f), Localization.GetText(this.items[this.selectedItem].textID)) && ! this.moved && ! this.items[this.selectedItem].disabled){
			this.action.Call(new object[0]);
		} 
		GUI.BeginGroup(GUITools.GetRect(0.3f+this.scrollPosition*0.5f, 0.25f, 0.4f, 0.4f));
		if(GUI.Button(GUITools.GetRect(0, 0, 0.4f, 0.4f), string.Empty) && ! this.moved && ! this.items[this.selectedItem].disabled){
			this.action.Call(new object[0]);
		} 
		GUI.DrawTexture(GUITools.GetRect(0.02f, 0.02f, 0.36f, 0.36f), this.items[this.selectedItem].texture);
		if(this.items[this.selectedItem].disabled){
			GUI.Box(GUITools.GetRect(0, 0.13f, 0.4f, 0.14f), Localization.GetText(this.items[this.selectedItem].disabledTextID));
		} 
		GUI.EndGroup();
		GUI.skin.box.fontSize = Screen.width/40;
		if(this.selectedItem>=1){
			this.DrawItem(-1);
		} 
		if(this.selectedItem>=2){
			this.DrawItem(-2);
		} 
		if(this.selectedItem <= this.items.Length - 2){
			this.DrawItem(1);
		} 
		if(this.selectedItem <= this.items.Length - 3){
			this.DrawItem(2);
		} 
	}
}
