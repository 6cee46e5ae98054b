/*
 * Shows a color chooser with a hue strip above a square whose horizontal axis is the second HSB
 * component and whose vertical axis is the third, both tinted by the current hue. Start registers
 * DrawGUI with GUITools and builds the textures, SetRect lays out the panel, SetColor loads a
 * color and Enable shows it. Update turns touches into hsbColor changes and reports each one as
 * RGB through onChangeColor. DrawGUI draws the textures and markers and offers a confirm button
 * that passes the color to onClickButton, and a reset button that restores the color given to
 * SetColor.
 */
using UnityEngine;
using System;


[Serializable]
public class GUIColorPicker : MonoBehaviour {
	private Rect rect;
	private Rect frameRect;
	[HideInInspector]
	public Boo.Lang.ICallable onClickButton;
	[HideInInspector]
	public Boo.Lang.ICallable onChangeColor;
	public Texture circleTex;
	public Texture rectTex;
	public Texture hueBackTex;
	public Texture brightnessBackTex;
	public int texResolution;
	public int hueTexResolution;
	private Rect hueTexRect;
	private Rect hueBackTexRect;
	private Rect brightnessTexRect;
	private Rect brightnessBackTexRect;
	private Texture2D hueTex;
	private Texture2D brightnessTex;
	private Vector3 hsbColor;
	private bool isActive;
	/// <summary>
	/// 0 means no drag, 1 means the touch began on the hue strip and 2 means it began on the
	/// square; it is chosen only when a touch begins, so a drag stays on one control even after
	/// leaving it.
	/// </summary>
	private int dragging;
	private Vector2 input;
	private Vector3 startColor;
	private int functionID;
	
	public GUIColorPicker() {
		this.texResolution = 50;
		this.hueTexResolution = 360;
	}

	public virtual void Start(){
		this.functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(this.DrawGUI));
		this.isActive = false;
		this.hueTex = new Texture2D(this.hueTexResolution, 1);
		this.hueTex.filterMode = FilterMode.Bilinear;
		this.hueTex.wrapMode = TextureWrapMode.Clamp;
		float div = 1f/this.hueTexResolution;
		// Pixel i holds hue i/hueTexResolution at full second and third components, so the default
		// 360 gives one pixel per degree.
		for(int i = 0; i < this.hueTexResolution; i++){
			this.hueTex.SetPixel(i, 0, ColorTools.HSB2RGB(new Vector3(i*div, 1, 1)));
		}
		this.hueTex.Apply();
		this.brightnessTex = new Texture2D(this.texResolution, this.texResolution);
		this.brightnessTex.filterMode = FilterMode.Bilinear;
		this.brightnessTex.wrapMode = TextureWrapMode.Clamp;
		this.UpdateTex();
	}

	public virtual void OnDestroy(){
		GUITools.GetInstance().DeleteGUIFunction(this.functionID);
	}

	public virtual void SetRect(float x, float y, float width, float height){
		float aspectratio = ((float)(Screen.width))/Screen.height;
		this.rect = GUITools.GetRect(x, y, width, height);
		this.frameRect = GUITools.GetRect(x, y, width, height);
		// Inner rects are relative to the panel, since DrawGUI draws them inside a group at
		// frameRect and Update subtracts rect's origin from touches; the back rect's vertical
		// padding is scaled by the width/height ratio, e.g. 0.0178 on a 16:9 screen.
		this.hueTexRect = GUITools.GetRect(0.02f, 0.055f, width-0.04f, 0.14f);
		this.hueBackTexRect = GUITools.GetRect(0.01f, 0.05f, width-0.02f, 0.15f);
		this.brightnessTexRect = GUITools.GetRect(0.02f, 0.3f, width-0.04f, height-0.34f);
		this.brightnessBackTexRect = GUITools.GetRect(0.01f, 0.3f-0.01f*aspectratio, width-0.02f, height-0.34f+0.02f*aspectratio);
	}

	public virtual Rect GetRect(){
		return this.rect;
	}

	/// <summary>
	/// SetColor calls UpdateTex, so it needs Start to have run first to create brightnessTex.
	/// </summary>
	public virtual void SetColor(Color c){
		this.hsbColor = ColorTools.RGB2HSB(c);
		this.startColor = this.hsbColor;
		this.UpdateTex();
	}

	public virtual void Enable(){
		this.isActive = true;
	}

	public virtual void Disable(){
		this.isActive = false;
	}

	public virtual void Update(){
		if( ! this.isActive){
			return;
		}
		if(Input.touchCount > 0){
			foreach(Touch touch in Input.touches){
				TouchPhase phase = touch.phase;
				if(phase == TouchPhase.Began){
					// Touch y counts up from the bottom of the screen, so it is flipped before the
					// panel origin is subtracted.
					this.input = new Vector2(touch.position.x-this.rect.xMin, Screen.height-touch.position.y-this.rect.yMin);
					this.dragging = 0;
					if(this.hueTexRect.Contains(this.input) && this.dragging == 0){
						this.dragging = 1;
					} 
					if(this.brightnessTexRect.Contains(this.input) && this.dragging == 0){
						this.dragging = 2;
					} 
				} else if(phase == TouchPhase.Moved){
					if(this.dragging > 0){
						this.input = new Vector2(touch.position.x-this.rect.xMin, Screen.height-touch.position.y-this.rect.yMin);
					} 
				} else if(phase == TouchPhase.Ended){
					this.dragging = 0;
					this.input = Vector2.zero;
				}
			} 
		}else{
			this.dragging = 0;
			this.input = Vector2.zero;
		}
		// Worked example: a strip with xMin 20 and width 200 and an input x of 120 gives hue 0.5;
		// only a hue change alters the square's colors, so UpdateTex runs here but not for square
		// drags.
		if(this.dragging == 1){
			this.hsbColor.x = Mathf.Clamp01((this.input.x-this.hueTexRect.xMin)/this.hueTexRect.width);
			if(this.onChangeColor != null){
				this.onChangeColor.Call(new object[]{ColorTools.HSB2RGB(this.hsbColor)});
			}
			this.UpdateTex();
		} 
		if(this.dragging == 2){
			this.hsbColor.y = Mathf.Clamp01((this.input.x-this.brightnessTexRect.xMin)/this.brightnessTexRect.width);
			// The third component is inverted because GUI y grows downward while texture row 0 is
			// drawn at the bottom, so the top of the square gives 1.
			this.hsbColor.z = Mathf.Clamp01(1f-(this.input.y-this.brightnessTexRect.yMin)/this.brightnessTexRect.height);
			if(this.onChangeColor != null){
				this.onChangeColor.Call(new object[]{ColorTools.HSB2RGB(this.hsbColor)});
			}
		} 
	}

	private void UpdateTex(){
		float div = 1f/this.texResolution;
		// Rebuilds every pixel on the CPU, texResolution squared SetPixel calls (2500 by default),
		// with x driving the second HSB component and y the third.
		for(int x = 0; x < this.texResolution; x++){
			for(int y = 0; y < this.texResolution; y++){
				this.brightnessTex.SetPixel(x, y, ColorTools.HSB2RGB(new Vector3(this.hsbColor.x, x*div, y*div)));
			} 
		} 
		this.brightnessTex.Apply();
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
		GUI.BeginGroup(this.frameRect);
		{
			for(int x = 0; x < this.frameRect.width/GUITools.GetInstance().listBackRectSize; x++){
				for(int y = 0; y < this.frameRect.height/GUITools.GetInstance().listBackRectSize; y++){
					GUI.DrawTexture(GUITools.GetInstance().listBackRects[x, y], GUITools.GetInstance().textures[13], ScaleMode.StretchToFill);
				}
			}
		}
		GUI.DrawTexture(this.hueTexRect, this.hueTex, ScaleMode.StretchToFill);
		GUI.DrawTexture(this.hueBackTexRect, this.hueBackTex, ScaleMode.StretchToFill, true);
		GUI.DrawTexture(this.brightnessTexRect, this.brightnessTex, ScaleMode.StretchToFill);
		GUI.DrawTexture(this.brightnessBackTexRect, this.brightnessBackTex, ScaleMode.StretchToFill);
		// Both markers are shifted back by half their size (0.005 of the screen) so they sit
		// centred on the current values.
		GUI.DrawTexture(new Rect(this.brightnessTexRect.xMin+this.hsbColor.y*this.brightnessTexRect.width-0.005f*Screen.width, this.brightnessTexRect.yMin+(1-this.hsbColor.z)*this.brightnessTexRect.height-0.005f*Screen.height, 0.01f*Screen.width, 0.01f*Screen.width), this.circleTex, ScaleMode.StretchToFill, true);
		GUI.DrawTexture(new Rect(this.hueTexRect.xMin+this.hsbColor.x*this.hueTexRect.width-0.005f*Screen.width, this.hueTexRect.yMin-0.005f*Screen.height, 0.01f*Screen.width, this.hueTexRect.height+0.01f*Screen.height), this.rectTex, ScaleMode.StretchToFill, true);
		GUI.EndGroup();
		if(GUI.Button(GUITools.GetRect(0.51f, 0.84f, 0.225f, 0.14f), Localization.GetText(42))){
			this.onClickButton.Call(new object[]{ColorTools.HSB2RGB(this.hsbColor)});
		} 
		if(GUI.Button(GUITools.GetRect(0.755f, 0.84f, 0.225f, 0.14f), Localization.GetText(13))){
			// Restores the color captured by the last SetColor and notifies listeners the same way
			// a drag would.
			this.hsbColor = this.startColor;
			if(this.onChangeColor != null){
				this.onChangeColor.Call(new object[]{ColorTools.HSB2RGB(this.hsbColor)});
			}
			this.UpdateTex();
		} 
		GUITools.GetInstance().DrawFrame(this.frameRect);
	}
}
