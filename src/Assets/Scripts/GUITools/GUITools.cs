/*
 * Provides a persistent singleton that runs registered IMGUI draw callbacks, plus shared helpers
 * that turn screen fractions into pixel rectangles, draw textured frames and size fonts to fit
 * text. The first instance to start keeps itself across scene loads and is what GetInstance
 * returns; later ones destroy their game object. Components register a callable with
 * AddGUIFunction, keep the returned slot index and pass it to DeleteGUIFunction when done. OnGUI
 * calls every filled slot unless ModalDialog reports an active dialog. Start also precomputes
 * fixed layout rectangles, which hold pixel values for the screen size at that moment.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class GUITools : MonoBehaviour
{
	[System.NonSerialized]
	private static GUITools instance;
	public Texture[] textures;
	public GUISkin skin;
	public GUISkin listSkin;
	public GUISkin loaderSkin;
	public GUISkin menuSkin;
	public GUISkin dialogSkin;
	public GUISkin buttonSkin;
	public GUISkin setupSkin;
	/// <summary>
	/// Length of guiFunctions. It is set in the constructor before the array is allocated, and
	/// AddGUIFunction, DeleteGUIFunction and OnGUI all bound their loops by it.
	/// </summary>
	public int maxGUIFunctions;
	[HideInInspector]
	public Rect[,] listBackRects;
	/// <summary>
	/// Edge length in pixels of each square tile in listBackRects.
	/// </summary>
	public int listBackRectSize;
	[NonSerialized]
	public static float screenInches;
	[NonSerialized]
	public static Rect[] ingameRects = new Rect[20];
	[NonSerialized]
	public static int rectPoolSize = 10;
	/// <summary>
	/// Ring of ten Rects that GetRect and GetRectRotated fill in turn; currentRect is the next slot
	/// to write.
	/// </summary>
	[NonSerialized]
	private static Rect[] rectPool = new Rect[rectPoolSize];
	[NonSerialized]
	public static Rect backButtonRect;
	[NonSerialized]
	public static Rect captionRect;
	[NonSerialized]
	public static float screenWidthInverse;
	[NonSerialized]
	private static int currentRect;
	public ICallable[] guiFunctions;

	public GUITools()
	{
		this.maxGUIFunctions = 20;
		this.listBackRectSize = 600;
		this.guiFunctions = new ICallable[this.maxGUIFunctions];
	}

	public static GUITools GetInstance()
	{
		return instance;
	}

	public virtual void Start()
	{
		if (instance == null)
		{
		 DontDestroyOnLoad(gameObject);
			instance = this;
		}
		else
			Destroy(gameObject);
		skin.textField.fontSize = Screen.width / 33;
		skin.box.fontSize = Screen.width / 33;
		skin.button.fontSize = Screen.width / 40;
		// Diagonal in inches is the pixel diagonal divided by dots per inch. For example, 1920 x
		// 1080 at 440 dpi gives about 2203 / 440 = 5.0, which GetJumpline compares with 5.
		screenInches = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		screenWidthInverse = 1f / Screen.width;
		ingameRects[0] = GetRect(0.25f, 0.01f, 0.5f, 0.25f);
		ingameRects[1] = GetRect(0.29f, 0.0275f, 0.16f, 0.08f);
		ingameRects[2] = GetRect(0.55f, 0.0275f, 0.16f, 0.08f);
		ingameRects[3] = GetRect(0.27f, 0.04f, 0.06f, 0.06f);
		ingameRects[4] = GetRect(0.67f, 0.04f, 0.06f, 0.06f);
		ingameRects[5] = GetRect(0.395f, 0.0275f, 0.1f, 0.08f);
		ingameRects[6] = GetRect(0.505f, 0.0275f, 0.1f, 0.08f);
		ingameRects[7] = GetRect(0.495f, 0.0225f, 0.01f, 0.08f);
		ingameRects[8] = GetRect(0.425f, 0.135f, 0.15f, 0.05f);
		// The rotated variants scale x and width by Screen.height, and y and height by half of
		// Screen.width.
		ingameRects[9] = GetRectRotated(0.1f, 0.01f, 0.8f, 0.25f);
		ingameRects[10] = GetRectRotated(0.22f, 0.0275f, 0.2f, 0.08f);
		ingameRects[11] = GetRectRotated(0.58f, 0.0275f, 0.2f, 0.08f);
		ingameRects[12] = GetRectRotated(0.13f, 0.04f, 0.1f, 0.06f);
		ingameRects[13] = GetRectRotated(0.77f, 0.04f, 0.1f, 0.06f);
		ingameRects[14] = GetRectRotated(0.39f, 0.0275f, 0.1f, 0.08f);
		ingameRects[15] = GetRectRotated(0.51f, 0.0275f, 0.1f, 0.08f);
		ingameRects[16] = GetRectRotated(0.49f, 0.0225f, 0.02f, 0.08f);
		ingameRects[17] = GetRectRotated(0.425f, 0.135f, 0.15f, 0.05f);
		ingameRects[18] = GetRect(0, 0.01f, 0.12f, 0.12f);
		ingameRects[19] = GetRect(0.045f, 0.01f, 0.1f, 0.12f);
		backButtonRect = GetRect(0.18f, 0.82f, 0.64f, 0.14f);
		captionRect = GetRect(0.18f, 0.04f, 0.64f, 0.14f);
		// Enough square columns to cover the width plus one; with 600-pixel tiles, 1280 / 600 + 1
		// = 3. The row count is fixed at 15.
		int xSize = Screen.width / this.listBackRectSize + 1;
		int ySize = 15;
		this.listBackRects = new Rect[xSize, ySize];
		for (int x = 0; x < xSize; x++)
		{
			for (int y = 0; y < ySize; y++)
				this.listBackRects[x, y] = new Rect(x * this.listBackRectSize, y * this.listBackRectSize, this.listBackRectSize, this.listBackRectSize);
		}
		currentRect = 0;
	}

	public static Rect LerpRect(Rect r1, Rect r2, float t)
	{
		// Blends position and size linearly: t 0 gives r1, t 1 gives r2. Because t is not clamped,
		// values outside 0..1 extrapolate.
		float oneMinusT = 1 - t;
		return new Rect(r1.xMin * oneMinusT + r2.xMin * t, r1.yMin * oneMinusT + r2.yMin * t, r1.width * oneMinusT + r2.width * t, r1.height * oneMinusT + r2.height * t);
	}

	public static float GetJumpline(bool rotated)
	{
		// Returns 0.5 for diagonals of 5 inches or less and 0.3 for larger screens.
		if (screenInches <= 5)
			return 0.5f;
		return 0.3f;
	}

	public static float GetRunline(bool rotated)
	{
		return 0.25f;
	}

	public virtual int AddGUIFunction(ICallable f)
	{
		// A linear scan finds the first empty slot, so slots freed by DeleteGUIFunction are reused
		// and a new callback can run before older ones.
		int index = 0;
		for (; index < this.maxGUIFunctions && this.guiFunctions[index] != null; index++)
		{
		}
		int returnValue;
		if (index == this.maxGUIFunctions)
		{
			// -1 means all maxGUIFunctions slots are taken and f was not stored.
			returnValue = -1;
		}
		else
		{
			this.guiFunctions[index] = f;
			returnValue = index;
		}
		return returnValue;
	}

	public virtual void DeleteGUIFunction(int id)
	{
		// Out-of-range ids, including the -1 from a full table, are ignored, as are already empty
		// slots, so deleting twice has no effect.
		if (id < 0 || id >= this.maxGUIFunctions)
			return;
		if (this.guiFunctions[id] == null)
			return;
		this.guiFunctions[id] = null;
	}

	public virtual void OnGUI()
	{
		// While a modal dialog is up, none of the registered callbacks run, so their controls are
		// neither drawn nor clickable.
		if (ModalDialog.IsDialogActive())
			return;
		for (int i = 0; i < this.maxGUIFunctions; i++)
			if (this.guiFunctions[i] != null)
			this.guiFunctions[i].Call(new object[0]);
	}

	public virtual void DrawFrame(float left, float top, float width, float height)
	{
		// The top and bottom strips are 0.02 of the screen height tall and use textures[0]; the
		// left and right strips are 0.01 of the width and use textures[1]. All four lie inside the
		// given area.
		GUI.DrawTexture(GetRect(left, top, width, 0.02f), textures[0], ScaleMode.StretchToFill, true);
		GUI.DrawTexture(GetRect(left, top + height - 0.02f, width, 0.02f), textures[0], ScaleMode.StretchToFill, true);
		GUI.DrawTexture(GetRect(left, top, 0.01f, height), textures[1], ScaleMode.StretchToFill, true);
		GUI.DrawTexture(GetRect(left + width - 0.01f, top, 0.01f, height), textures[1], ScaleMode.StretchToFill, true);
	}

	public virtual void DrawFrame(Rect rect)
	{
		// Converts the pixel rect back to screen fractions so the same strip math applies; for
		// example, x 200 on a 1000-wide screen becomes 0.2.
		float left = rect.x / Screen.width;
		float top = rect.y / Screen.height;
		float width = rect.width / Screen.width;
		float height = rect.height / Screen.height;
		GUI.DrawTexture(GetRect(left, top, width, 0.02f), textures[0], ScaleMode.StretchToFill, true);
		GUI.DrawTexture(GetRect(left, top + height - 0.02f, width, 0.02f), textures[0], ScaleMode.StretchToFill, true);
		GUI.DrawTexture(GetRect(left, top, 0.01f, height), textures[1], ScaleMode.StretchToFill, true);
		GUI.DrawTexture(GetRect(left + width - 0.01f, top, 0.01f, height), textures[1], ScaleMode.StretchToFill, true);
	}

	public static Rect GetRect(float x, float y, float w, float h)
	{
		// Fractions become pixels: on a 1000 x 500 screen, (0.1, 0.2, 0.5, 0.4) gives x 100, y
		// 100, width 500 and height 200.
		rectPool[currentRect].xMin = x * Screen.width;
		rectPool[currentRect].yMin = y * Screen.height;
		rectPool[currentRect].width = w * Screen.width;
		rectPool[currentRect].height = h * Screen.height;
		// Rect is a struct, so the caller receives a copy; the pool slot itself is overwritten
		// after ten more calls.
		int current = currentRect;
		currentRect++;
		if (currentRect >= rectPoolSize)
			currentRect = 0;
		return rectPool[current];
	}

	public static Rect GetRectRotated(float x, float y, float w, float h)
	{
		// On a 1000 x 500 screen, (0.1, 0.01, 0.8, 0.25) gives x 50, y 5, width 400 and height
		// 125.
		rectPool[currentRect].xMin = x * Screen.height;
		rectPool[currentRect].yMin = y * Screen.width * 0.5f;
		rectPool[currentRect].width = w * Screen.height;
		rectPool[currentRect].height = h * Screen.width * 0.5f;
		int current = currentRect;
		currentRect++;
		if (currentRect >= rectPoolSize)
			currentRect = 0;
		return rectPool[current];
	}

	public static void SetNameFontsize(string name)
	{
		// Each character past 11 raises the divisor by 5. A 15-character name on a 1200-wide
		// screen gets 1200 / 60 = 20 instead of 30.
		if (name.Length > 11)
			GUI.skin.label.fontSize = Screen.width / (40 + (name.Length - 11) * 5);
		else
			GUI.skin.label.fontSize = Screen.width / 40;
	}

	public static void FitFontsize(string text, float maxLength, float maxSize, float screenSize)
	{
		float stringLength = 0;
		CharacterInfo info = new CharacterInfo();
		// Sums glyph advances at maxSize; characters the font cannot report add nothing.
		for (int c = 0; c < text.Length; c++)
			if (GUI.skin.font.GetCharacterInfo(text[c], out info, (int)maxSize))
			stringLength += info.advance;
		// Dividing by screenSize turns the pixel length into a screen fraction comparable with
		// maxLength.
		stringLength /= screenSize;
		if (stringLength <= maxLength)
		{
			GUI.skin.label.fontSize = (int)maxSize;
			return;
		}
		// Shrinks the size by the overshoot ratio: a length of 0.6 against a maxLength of 0.4
		// gives maxSize / 1.5.
		GUI.skin.label.fontSize = (int)(maxSize / (stringLength / maxLength));
	}

	public static float GetFontsize(string text, float maxLength, float maxSize, float screenSize)
	{
		float stringLength = 0;
		CharacterInfo info = new CharacterInfo();
		for (int c = 0; c < text.Length; c++)
			if (GUI.skin.font.GetCharacterInfo(text[c], out info, (int)maxSize))
			stringLength += info.advance;
		stringLength /= screenSize;
		// Same measurement as FitFontsize, but it returns the size instead of changing the skin.
		if (stringLength <= maxLength)
			return maxSize;
		return maxSize / (stringLength / maxLength);
	}

	public static float GetStringLengthOnScreen(string text, float maxSize, float screenSize)
	{
		float stringLength = 0;
		CharacterInfo info = new CharacterInfo();
		for (int c = 0; c < text.Length; c++)
			if (GUI.skin.font.GetCharacterInfo(text[c], out info, (int)maxSize))
			stringLength += info.advance;
		// Width at maxSize as a fraction of screenSize.
		return stringLength / screenSize;
	}
}
