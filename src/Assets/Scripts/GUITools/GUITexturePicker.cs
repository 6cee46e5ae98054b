/*
 * Shows a two-column scrolling grid of material textures for touch selection, with two buttons
 * that confirm or revert the choice. Start creates a GUIScrollList that draws the grid through
 * DrawList. It also registers DrawGUI in the shared GUITools callback table and keeps the slot ID
 * so OnDestroy can remove it. While enabled, Update turns each ended touch into picker-local
 * coordinates, and SelectTexture maps them to a grid index that it reports through
 * onChangeTexture. textures and both callbacks are read without null checks, so they need to be
 * assigned before Enable.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class GUITexturePicker : MonoBehaviour
{
	private Rect rect;
	private Rect checkRect;
	private Vector2 input;
	public Texture rectTex;
	private bool isActive;
	private int selection = 0;
	/// <summary>
	/// Index restored by the revert button; only SetTexture changes it.
	/// </summary>
	private int oldSelection;
	private int functionID;
	private float texRectWidth;
	private float texRectHeight;
	private GUIScrollList list;
	[HideInInspector]
	public ICallable onClickButton;
	[HideInInspector]
	public Material[] textures;
	[HideInInspector]
	public ICallable onChangeTexture;

	public GUITexturePicker()
	{
	}

	public virtual void Start()
	{
		this.list = (GUIScrollList)this.gameObject.AddComponent(typeof(GUIScrollList));
		this.list.drawFunction = new GUIFunctionCallable(this.DrawList);
		this.list.isActive = false;
		this.list.SetRect(0.02f, 0.2f, 0.47f, 0.78f);
		this.list.maxScrollDist = 0.7f;
		this.rect = GUITools.GetRect(0.02f, 0.2f, 0.47f, 0.78f);
		// Same size as rect but placed at the origin, because touch input is made relative to
		// rect's top-left corner before this containment test.
		this.checkRect = GUITools.GetRect(0, 0, 0.47f, 0.78f);
		this.texRectWidth = 0.205f;
		this.texRectHeight = 0.16f;
		this.functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(this.DrawGUI));
		this.isActive = false;
	}

	public virtual void OnDestroy()
	{
		GUITools.GetInstance().DeleteGUIFunction(this.functionID);
	}

	public virtual Rect GetRect()
	{
		return this.rect;
	}

	public virtual void Enable()
	{
		this.isActive = true;
		this.list.isActive = true;
	}

	public virtual void Disable()
	{
		this.isActive = false;
		if (this.list != null)
			this.list.isActive = false;
	}

	public virtual void SetTexture(int index)
	{
		this.selection = index;
		this.oldSelection = index;
	}

	public virtual void Update()
	{
		if (!this.isActive)
			return;
		// Row count is (count + 1) / 2 in integer math; each row takes texRectHeight plus 0.02
		// spacing, less the 0.74 visible height. With 10 textures: 5 * 0.18 - 0.74 = 0.16.
		this.list.maxScrollDist = (this.textures.Length + 1) / 2 * (this.texRectHeight + 0.02f) - 0.74f;
		if (Input.touchCount > 0)
		{
			Touch[] touches = Input.touches;
			for (int i = 0; i < touches.Length; i++)
			{
				Touch touch = touches[i];
				if (touch.phase == TouchPhase.Ended)
				{
					// Touch positions count y upward from the bottom while GUI rects count
					// downward from the top, so y is flipped with Screen.height before rect's
					// corner is subtracted.
					this.input = new Vector2(touch.position.x - this.rect.xMin, Screen.height - touch.position.y - this.rect.yMin);
					this.SelectTexture();
				}
			}
		}
		else
		{
			this.input = Vector2.zero;
		}
	}

	private void SelectTexture()
	{
		if (!this.checkRect.Contains(this.input))
			return;
		// The column is the offset past the 0.01 margin divided by one cell width plus gap,
		// clamped to 0..1 and truncated. On a 1000 x 500 screen, local x 300 gives (300 - 10) /
		// 225 = 1.29, so column 1.
		int x = (int)Mathf.Clamp((this.input.x - 0.01f * Screen.width) / ((this.texRectWidth + 0.02f) * Screen.width), 0, 1);
		// The row adds the list's scroll position so scrolled content maps correctly, and it is
		// clamped to the last row. On the same screen, y 100 with scroll 0 gives (100 - 10) / 90 =
		// 1, so with column 1 the index is 2 * 1 + 1 = 3.
		int y = (int)Mathf.Clamp((this.input.y - 0.02f * Screen.height + this.list.GetPos()) / ((this.texRectHeight + 0.02f) * Screen.height), 0, (this.textures.Length - 1) / 2);
		// Capping at the last index covers an odd count, where the right cell of the last row is
		// empty.
		this.selection = Mathf.Min(2 * y + x, this.textures.Length - 1);
		this.onChangeTexture.Call(new object[] { this.selection });
	}

	public virtual void DrawGUI()
	{
		if (!this.isActive)
			return;
		GUI.skin = GUITools.GetInstance().listSkin;
		GUI.skin.textField.fontSize = Screen.width / 33;
		GUI.skin.box.fontSize = Screen.width / 33;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.fontSize = Screen.width / 40;
		GUI.skin.label.fontSize = Screen.width / 33;
		if (GUI.Button(GUITools.GetRect(0.51f, 0.84f, 0.225f, 0.14f), Localization.GetText(42)))
			this.onClickButton.Call(new object[] { this.selection });
		if (GUI.Button(GUITools.GetRect(0.755f, 0.84f, 0.225f, 0.14f), Localization.GetText(13)))
		{
			// Reverts to the value from SetTexture and notifies listeners as if it were a new
			// pick.
			this.selection = this.oldSelection;
			this.onChangeTexture.Call(new object[] { this.oldSelection });
		}
		GUITools.GetInstance().DrawFrame(this.rect);
	}

	public virtual void DrawList()
	{
		int i = 0;
		float xScreen;
		float yScreen;
		for (; i < this.textures.Length; i++)
		{
			xScreen = i % 2 * (this.texRectWidth + 0.02f) + 0.01f;
			yScreen = i / 2 * (this.texRectHeight + 0.02f) + 0.02f;
			GUI.DrawTexture(GUITools.GetRect(xScreen, yScreen, this.texRectWidth, this.texRectHeight), this.textures[i].mainTexture, ScaleMode.StretchToFill, true, 5.0f);
		}
		// The highlight frame starts 0.005 left of and 0.0075 above the cell and is 0.01 wider and
		// 0.015 taller, so it encloses the selected texture.
		xScreen = this.selection % 2 * (this.texRectWidth + 0.02f) + 0.005f;
		yScreen = this.selection / 2 * (this.texRectHeight + 0.02f) + 0.0125f;
		GUI.DrawTexture(GUITools.GetRect(xScreen, yScreen, this.texRectWidth + 0.01f, this.texRectHeight + 0.015f), this.rectTex, ScaleMode.StretchToFill, true, 5.0f);
	}
}
