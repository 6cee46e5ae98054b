/*
 * Runs a vertical touch-scrolled list panel whose contents come from drawFunction, called inside a
 * scroll view on each GUI pass of the callback registered with GUITools. LateUpdate moves
 * scrollPosition, in pixels, by finger drags inside the panel and, after release, by a fling that
 * fades to zero, and clamps it to maxScrollDist screen heights. DrawGUI passes drawFunction true
 * only when the list is not moving, so item taps can be ignored during scrolls.
 */
using UnityEngine;
using System;


[Serializable]
public class GUIScrollList : MonoBehaviour {
	private int functionID;
	public float scrollSpeed;
	public float threshold;
	/// <summary>
	/// Per-frame drag step in pixels needed to start scrolling, equal to threshold percent of the
	/// screen height; the default 1 on a 1080-pixel screen gives 10.8.
	/// </summary>
	private float scrollThreshold;
	public bool isActive;
	public Boo.Lang.ICallable drawFunction;
	public float maxScrollDist;
	private Rect rect;
	[HideInInspector]
	public bool canMove;
	private bool moved;
	private float acceleration;
	private float scrollPosition;
	private Vector2 lastDelta;
	private float scrollDuration;
	private float releaseTime;
	private Rect viewRect;
	private Rect scrollRect;
	private Vector2 startPosition;
	public float dragDistance;
	private bool startedInList;
	
	public GUIScrollList() {
		this.scrollSpeed = 1;
		this.threshold = 1;
		this.maxScrollDist = 2;
		this.scrollDuration = 0.75f;
	}

	public virtual void Awake(){
		this.scrollPosition = 0;
	}

	public virtual void Start(){
		this.scrollThreshold = Screen.height*this.threshold*0.01f;
		this.functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(this.DrawGUI));
		this.canMove = true;
		this.moved = false;
	}

	public virtual void OnDestroy(){
		GUITools.GetInstance().DeleteGUIFunction(this.functionID);
	}

	public virtual float GetPos(){
		return this.scrollPosition;
	}

	public virtual void SetRect(float x, float y, float width, float height){
		this.rect = GUITools.GetRect(x, y, width, height);
		this.viewRect = GUITools.GetRect(0.005f, 0.005f, width-0.01f, height-0.01f);
		this.scrollRect = new Rect(this.viewRect.width-Screen.width*0.0125f, Screen.height*0.0175f, this.viewRect.width-Screen.width*0.01f, this.viewRect.height-Screen.height*0.025f);
	}

	public virtual void SetPosition(float pos){
		// pos is in screen heights and is clamped to [0, maxScrollDist] before being converted to
		// pixels.
		this.scrollPosition = Mathf.Clamp(pos, 0, this.maxScrollDist)*Screen.height;
	}

	public virtual Rect GetRect(){
		return this.rect;
	}

	public virtual void Update(){
	}

	public virtual void LateUpdate(){
		if( ! this.isActive){
			return;
		}
		if(!(this.canMove)){
			this.acceleration = 0;
		}else{
			float smoothTime;
			if(Input.touchCount > 0){
				foreach(Touch touch in Input.touches){
					Vector2 pos = new Vector2(touch.position.x, Screen.height-(touch.position.y));
					TouchPhase phase = touch.phase;
					if(phase == TouchPhase.Began){
						if(this.rect.Contains(pos)){
							this.acceleration = 0;
							this.startPosition = pos;
							this.moved = false;
							this.lastDelta = Vector2.zero;
							this.startedInList = true;
						}else{
							this.startedInList = false;
						}
					} else if(phase == TouchPhase.Moved){
						this.dragDistance = Mathf.Abs(pos.y-this.startPosition.y);
						// A drag counts only if it began inside the panel and either this frame
						// moved more than scrollThreshold or the finger is over 10% of the screen
						// height from its start; touch y grows upward, so dragging up raises
						// scrollPosition.
						if(this.startedInList && (Mathf.Abs(touch.deltaPosition.y) > this.scrollThreshold || ! ( this.dragDistance <= Screen.height*0.1f))){
							this.scrollPosition += touch.deltaPosition.y;
							this.lastDelta = touch.deltaPosition;
							this.moved = true;
						}else{
							this.lastDelta = Vector2.zero;
							this.moved = false;
						}
						this.acceleration = 0;
					} else if(phase == TouchPhase.Ended){
						this.releaseTime = Time.time;
						this.dragDistance = Mathf.Abs(pos.y-this.startPosition.y);
						if(this.startedInList && (Mathf.Abs(touch.deltaPosition.y) > this.scrollThreshold || ! ( this.dragDistance <= Screen.height*0.1f))){
							// Fling velocity is the last counted per-frame delta divided by that
							// frame's duration, in pixels per second.
							this.acceleration = this.lastDelta.y/touch.deltaTime;
						} 
						this.moved = this.acceleration != 0;
					}
				} 
			}else{
				smoothTime = (Time.time-this.releaseTime)/this.scrollDuration;
				// Mathf.Lerp clamps its factor at 1, so speed fades linearly from acceleration to
				// 0 over scrollDuration seconds; acceleration itself is cleared once smoothTime
				// reaches scrollDuration, i.e. 0.5625 s after release with the default 0.75.
				float speed = Mathf.Lerp(this.acceleration, 0, smoothTime);
				this.scrollPosition += speed*Time.deltaTime;
				if(!( smoothTime < this.scrollDuration)){
					this.acceleration = 0;
				} 
				this.moved = this.acceleration != 0;
			}
			this.scrollPosition = Mathf.Clamp(this.scrollPosition, 0, this.maxScrollDist*Screen.height);
		}
	}

	public virtual void DrawGUI(){
		if( ! this.isActive){
			return;
		}
		GUI.skin = GUITools.GetInstance().listSkin;
		GUI.skin.textField.fontSize = Screen.width/33;
		GUI.skin.box.fontSize = Screen.width/33;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.fontSize = Screen.width/40;
		GUI.skin.label.fontSize = Screen.width/33;
		GUI.BeginGroup(this.rect);
		// Zero widths hide the scroll view's own bars; they are restored below for the separate
		// scrollbar.
		GUI.skin.verticalScrollbarThumb.fixedWidth = 0;
		GUI.skin.verticalScrollbar.fixedWidth = 0;
		GUI.skin.horizontalScrollbar.fixedHeight = 0;
		// Content height is one view height plus maxScrollDist screen heights, matching the clamp
		// range in LateUpdate.
		GUI.BeginScrollView(this.viewRect, new Vector2(0, this.scrollPosition), new Rect(0, 0, this.viewRect.width, this.viewRect.height+this.maxScrollDist*Screen.height));
		{
			for(int x = 0; x < this.viewRect.width/GUITools.GetInstance().listBackRectSize; x++){
				for(int y = 0; y < (this.viewRect.height+this.maxScrollDist*Screen.height)/GUITools.GetInstance().listBackRectSize; y++){
					GUI.DrawTexture(GUITools.GetInstance().listBackRects[x, y], GUITools.GetInstance().textures[13], ScaleMode.ScaleAndCrop, false, 1);
				}
			}
		}
		this.drawFunction.Call(new object[]{! this.moved});
		GUI.EndScrollView();
		if(!( this.maxScrollDist <= 0)){
			GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width/75;
			GUI.skin.verticalScrollbar.fixedWidth = Screen.width/75;
			// The returned value is discarded, so this bar only displays the position.
			GUI.VerticalScrollbar(this.scrollRect, this.scrollPosition, this.viewRect.height, 0, this.viewRect.height+this.maxScrollDist*Screen.height);
		} 
		GUI.EndGroup();
		GUITools.GetInstance().DrawFrame(this.rect);
	}
}
