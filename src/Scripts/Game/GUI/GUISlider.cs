/*
 * Touch-driven horizontal slider: Update drags val between min and max from this frame's touches,
 * and Draw shows it with GUI.HorizontalSlider. width is a fraction of Screen.width, and pressed
 * carries the drag state between frames.
 */
using UnityEngine;
using System;


[Serializable]
public class GUISlider {
	public float width;
	public float height;
	public float min;
	public float max;
	public float val;
	public float thumbwidth;
	public float thumbheight;
	public float border;
	public int yThreshold;
	public bool pressed;
	
	public GUISlider() {
		this.border = 0.02f*Screen.height;
		this.yThreshold = 20;
	}
	public virtual void Update(Vector2 offset){
		// Example: min 0, max 10, val 5, width 0.5 on a 1000-pixel-wide screen puts the thumb 250
		// pixels right of offset.x.
		float val_local = ((this.val-this.min)/(this.max-this.min))*this.width*Screen.width;
		Rect rect = new Rect(offset.x+val_local-this.border, offset.y-this.border, this.thumbwidth+2*this.border, this.thumbheight+2*this.border);
		foreach(Touch touch in Input.touches){
			TouchPhase phase = touch.phase;
			if(phase == TouchPhase.Began){
				this.pressed = rect.Contains(touch.position);
			} else if(phase == TouchPhase.Moved){
				// A vertical move of more than yThreshold pixels in one frame releases the thumb.
				if(!( touch.deltaPosition.y <= this.yThreshold)){
					this.pressed = false;
				} 
				if(this.pressed){
					float posInRect = (touch.position.x-offset.x)/(this.width*Screen.width);
					this.val = Mathf.Lerp(this.min, this.max, posInRect);
					this.val = Mathf.Clamp(this.val, this.min, this.max);
				} 
			} else if(phase == TouchPhase.Ended){
				this.pressed = false;
			}
		}
	}

	public virtual void Draw(Vector2 offset){
		Rect rect = GUITools.GetRect(offset.x, offset.y, this.width, this.height);
		GUI.HorizontalSlider(rect, this.val, this.min, this.max);
	}
}
