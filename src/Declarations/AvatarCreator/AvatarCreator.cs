/*
 * Runs an avatar editor screen as a state machine over CreatorState. Init spawns the avatar, a
 * color picker, a texture picker and a scroll list, and loads the resource names that the
 * appearance choices step through. SetState turns every GUI piece off and then turns on the ones
 * for the new state. DrawGUI is registered with GUITools and draws the controls for the current
 * state, and EscapeKey steps back from one state to the previous. playerData holds the
 * configuration being edited, and oldPlayerData is a copy taken after each create, load or save,
 * used for Reset and for spotting unsaved changes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AvatarCreator : MonoBehaviour
{	
	public GameObject avatarPrefab;
	public CameraScript cameraScript;	
	/// <summary>
	/// Added as a component in Init; its rows are drawn by DrawAppearanceList and it is active only
	/// in the Edit state.
	/// </summary>
	private GUIScrollList appearanceList;
	/// <summary>
	/// Handle returned by GUITools when DrawGUI is registered, handed back in OnDestroy to
	/// unregister it.
	/// </summary>
	private int functionID; // ID for the GUI draw function in GUITools
	
	// used for picking a color
	public GameObject colorPickerPrefab;
	[HideInInspector] 
	public GameObject colorPicker;
	private GUIColorPicker colorPickerScript;
	/// <summary>
	/// Skin color captured on entering PickColor so that EscapeKey can restore it.
	/// </summary>
	private Color oldColor;
		
	// used for picking a trikot
	public GameObject texturePickerPrefab;
	[HideInInspector] 
	public GameObject texturePicker;
	private GUITexturePicker texturePickerScript;
	/// <summary>
	/// Index into trikots captured on entering PickFlag, used by EscapeKey to undo the previewed
	/// shirt.
	/// </summary>
	private int oldTrikot;
	
	// avatar model
	private GameObject avatar;
	private PlayerAvatar avatarScript;
	/// <summary>
	/// Each names array is paired with a current index that the Set* methods move and wrap around
	/// the array length.
	/// </summary>
	private string[] hairStyleNames;
	private int currentHair;
	private string[] hairMaterialNames;
	private int currentHairMat;
	private string[] trikotNames;
	/// <summary>
	/// Same length and order as trikotNames, since both are filled from one LoadAll call.
	/// </summary>
	private Material[] trikots;
	private int currentTrikot;
	private string[] shoeMatNames;
	private int currentShoeMat;
	
	// used for loading and deleting an avatar
	public GameObject avatarLoaderPrefab;
	private GameObject avatarLoader;
	
	// data for current avatar configuration	
	private PlayerData playerData;
	private PlayerData oldPlayerData; // stores the state of playerData after the last save
	/// <summary>
	/// Accumulated y rotation in degrees; it grows every frame and is never reset.
	/// </summary>
	private float rotate;
	private CreatorState state;
	
	// GUI textures for drawing
	public Texture[] guiTex;
	/// <summary>
	/// Chooses where SaveAvatar leaves the editor: true when the save came from the Escape prompt,
	/// so it returns to Menu rather than Edit.
	/// </summary>
	private bool toMenu;
	private Vector3 hsv;
	
	/// <summary>
	/// False until Init has finished; Update and DrawGUI return early while it is false.
	/// </summary>
	private bool isActive;
		
	// buttons for menu
	private float buttonheight;
	private GUIButtons menuButtons;
	
	public virtual void Awake()
	{
		// Init must run first, because SetState uses the buttons, pickers, camera and scroll list
		// that Init sets up.
		Init();
		SetState (CreatorState.Menu);
	}

	public virtual void Init()
	{
		menuButtons = gameObject.GetComponent(typeof(GUIButtons)) as GUIButtons;
		// GUIButtons must already sit on this GameObject; its clicks are routed to
		// ClickMenuButton.
		menuButtons.action = new GUIFunctionCallable(ClickMenuButton);
		
		// the avatar is default visible
		cameraScript = GameObject.FindGameObjectWithTag("MainCamera").GetComponent("CameraScript") as CameraScript;
		// Spawned at viewport point (0.75, 0.1), 10 units in front of the main camera, toward the
		// right side of the screen.
		avatar = Instantiate(avatarPrefab, Camera.main.ViewportToWorldPoint(new Vector3(0.75f, 0.1f, 10.0f)), Quaternion.identity);
		avatarScript = avatar.GetComponent("PlayerAvatar") as PlayerAvatar;
		avatarScript.Init ();
		cameraScript.target = avatar;
		cameraScript.offset = -5f;
		cameraScript.SetMode (CameraMode.Follow);
		
		colorPicker = Instantiate(colorPickerPrefab, new Vector3(0,0,0), Quaternion.identity);
		colorPickerScript = colorPicker.GetComponent("GUIColorPicker") as GUIColorPicker;
		colorPickerScript.SetRect (0.02f, 0.2f, 0.47f, 0.78f);
		// Committing a color goes to ApplyColor, while each change during picking only previews it
		// through SetSkinColor.
		colorPickerScript.onClickButton = new GUIFunctionCallable<Color>(ApplyColor);
		colorPickerScript.onChangeColor = new GUIFunctionCallable<Color>(SetSkinColor);
		
		// Height as a fraction that scales with aspect ratio; for example, at 1920x1080 it is 0.1
		// * 1920 / 1080 ≈ 0.178.
		buttonheight = 0.1f * Screen.width / Screen.height;
		
		// Only the names are kept, because the avatar reloads hair, hair material and shoe
		// material by name; the LoadAll order sets the cycling order.
		Object[] hairMeshes = Resources.LoadAll("Hair", typeof(Mesh));
		hairStyleNames = new string[hairMeshes.Length];
		for (int i = 0; i < hairStyleNames.Length; i++)
			hairStyleNames[i] = (hairMeshes[i] as Mesh).name;
		currentHair = 0;
		
		Object[] hairMats = Resources.LoadAll("Hair", typeof(Material));
		hairMaterialNames = new string[hairMats.Length];
		for (int i = 0; i < hairMaterialNames.Length; i++)
			hairMaterialNames[i] = (hairMats[i] as Material).name;
		currentHairMat = 0;
		
		// Shirt materials are kept as well as names, because the texture picker and SetTrikot need
		// the Material objects.
		Object[] trikotData = Resources.LoadAll("Trikots", typeof(Material));
		trikots = new Material[trikotData.Length];
		trikotNames = new string[trikotData.Length];
		for (int i = 0; i < trikotNames.Length; i++)
		{
			trikotNames[i] = (trikotData[i] as Material).name;
			trikots[i] = trikotData[i] as Material;
		}
		currentTrikot = 0;
		
		Object[] shoeMats = Resources.LoadAll("Shoes", typeof(Material));
		shoeMatNames = new string[shoeMats.Length];
		for (int i = 0; i < shoeMatNames.Length; i++)
			shoeMatNames[i] = (shoeMats[i] as Material).name;
		currentShoeMat = 0;
		
		texturePicker = Instantiate(texturePickerPrefab, new Vector3(0,0,0), Quaternion.identity);
		texturePickerScript = texturePicker.GetComponent("GUITexturePicker") as GUITexturePicker;
		// Indices passed back by the texture picker refer to positions in trikots.
		texturePickerScript.textures = trikots;
		texturePickerScript.onClickButton = new GUIFunctionCallable<int>(ApplyTrikot);
		texturePickerScript.onChangeTexture = new GUIFunctionCallable<int>(SetTrikot);
		
		// properties of the appearance modification menu
		appearanceList = gameObject.AddComponent(typeof(GUIScrollList)) as GUIScrollList;
		appearanceList.SetRect(0.02f, 0.2f, 0.47f, 0.6f);
		appearanceList.drawFunction = new GUIFunctionCallable<bool>(DrawAppearanceList);
		appearanceList.isActive = false;
		appearanceList.maxScrollDist = 0.7f;
		
		// register the draw GUI function to GUITools
		functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(DrawGUI));
		
		isActive = true;
	}

	/// <summary>
	/// Clears every GUI piece and points the camera at the avatar, then enables only what newState
	/// needs; state is assigned last.
	/// </summary>
	public virtual void SetState(CreatorState newState)
	{
		appearanceList.isActive = false;
		menuButtons.isActive = false;		
		colorPickerScript.Disable();
		texturePickerScript.Disable();
		cameraScript.target = avatar;
		cameraScript.offset = -5.0f;
		switch(newState)
		{
		case CreatorState.Menu: 
			menuButtons.isActive =true;
			AdMobPlugin.ShowBannerView();
			// Menu hides the avatar and shows the banner; every other state hides the banner.
			avatarScript.DisableRenderer();
			break;
		case CreatorState.Load: 
			// Load and Delete each spawn a fresh loader. It is destroyed in LeaveAvatarLoader or
			// in EscapeKey.
			avatarLoader = Instantiate(avatarLoaderPrefab, Vector3.zero, Quaternion.identity);
			AvatarLoader avatarLoaderScript = avatarLoader.GetComponent("AvatarLoader") as AvatarLoader;
			
			avatarLoaderScript.action = new GUIFunctionCallable(LeaveAvatarLoader);
			avatarLoaderScript.LoadXMLFileList();
			avatarLoaderScript.buttonString = Localization.GetText(Translation.SELECT);
			AdMobPlugin.HideBannerView();
			break;
		case CreatorState.Delete: 
			avatarLoader = Instantiate(avatarLoaderPrefab, Vector3.zero, Quaternion.identity);
			AvatarLoader avatarLoaderScript2 = avatarLoader.GetComponent("AvatarLoader") as AvatarLoader;
			
			avatarLoaderScript2.action = new GUIFunctionCallable(DeleteAvatarCallback);
			avatarLoaderScript2.LoadXMLFileList();
			avatarLoaderScript2.buttonString = Localization.GetText(Translation.DELETE);
			AdMobPlugin.HideBannerView();
			break;
		case CreatorState.Edit: 
			appearanceList.isActive = true;
			// Turns the stored names into indices so that the step buttons move on from the
			// avatar's current look.
			currentHair = Utils.StringIndexInArray(hairStyleNames, playerData.hairName);
			currentHairMat = Utils.StringIndexInArray(hairMaterialNames, playerData.hairMatName);
			currentTrikot =  Utils.StringIndexInArray(trikotNames, playerData.trikotName);
			currentShoeMat =  Utils.StringIndexInArray(shoeMatNames, playerData.shoeMatName);
			avatarScript.EnableRenderer();
			AdMobPlugin.HideBannerView();
			break;
		case CreatorState.PickColor:
			// Snapshot taken before the picker opens, so that Escape can revert the color.
			oldColor = playerData.skinColor;
			colorPickerScript.SetColor(playerData.skinColor);
			colorPickerScript.Enable();
			AdMobPlugin.HideBannerView();
			break;
		case CreatorState.PickFlag: 
			oldTrikot =  Utils.StringIndexInArray(trikotNames, playerData.trikotName);
			texturePickerScript.SetTexture(oldTrikot);
			texturePickerScript.Enable();
			AdMobPlugin.HideBannerView();
			break;
		default:
			AdMobPlugin.HideBannerView();
			break;
		}
		state = newState;
	}
	
	public virtual void LeaveAvatarLoader()
	{			
		// Looks up the camera again before pointing it back at the avatar.
		cameraScript = GameObject.FindGameObjectWithTag("MainCamera").GetComponent("CameraScript") as CameraScript;
		cameraScript.target = avatar;
		cameraScript.offset = -5.0f;
			
		// The "No Avatar" selection leaves playerData as it was, so an avatar edited earlier is
		// kept.
		if (!AvatarLoader.GetSelection().Equals("No Avatar"))
		{
			playerData = PlayerData.LoadXML(AvatarLoader.GetSelection());
			avatarScript.ApplyPlayerData(playerData);
			oldPlayerData = playerData.Clone();
		}
				
		Destroy(avatarLoader);
		// If nothing has been created or loaded yet and nothing was chosen, playerData is still
		// null and the flow returns to Menu.
		SetState (playerData == null ? CreatorState.Menu : CreatorState.Edit);		
	}
	
	public virtual void CreateNewAvatar()
	{
		// Snapshot of the defaults, so that Reset and the unsaved-change check compare against a
		// fresh avatar.
		playerData = PlayerData.CreateDefault();
		avatarScript.ApplyPlayerData(playerData);
		oldPlayerData = playerData.Clone();
		SetState (CreatorState.Edit);
	}
	
	void SaveAvatar()
	{
		// The snapshot moves only when the save succeeds, so after a failure Escape still sees the
		// changes as unsaved.
		if (playerData.SaveXML())
		{
			oldPlayerData = playerData.Clone();
			ModalDialog.StartDialog(gameObject, Localization.GetText(Translation.SAVE_SUCCESS) + "\n'" + playerData.name + "'", Localization.GetText(Translation.CONTINUE), DialogButtons.OK);
		}
		else
			ModalDialog.StartDialog(gameObject, Localization.GetText(Translation.SAVE_ERROR) + "\n'" + playerData.name + "'?", Localization.GetText(Translation.CONTINUE), DialogButtons.OK);
		
		// The dialog is not awaited; the state switches at once and the dialog shows over the new
		// state.
		if (toMenu)
			SetState(CreatorState.Menu);
		else
			SetState (CreatorState.Edit);
	}
	
	/// <summary>
	/// Wraps the coroutine in a plain void method so it fits a GUIFunctionCallable.
	/// </summary>
	void DeleteAvatarCallback() { StartCoroutine( DeleteAvatar() ); }
	public virtual IEnumerator DeleteAvatar()
	{	
		ModalDialog.StartDialog(gameObject, Localization.GetText(Translation.DELETE_QUESTION_1) + AvatarLoader.GetSelection() + Localization.GetText(Translation.DELETE_QUESTION_2), Localization.GetText(Translation.CONTINUE), DialogButtons.YesNo);
		// Polls every 0.1 s until the user answers.
		while(ModalDialog.IsDialogActive())
			yield return new WaitForSeconds(0.1f);
		if (ModalDialog.GetDialogResult() == DialogResult.Yes)
		{
			PlayerData.DeleteXML(AvatarLoader.GetSelection());
			ModalDialog.StartDialog(gameObject, Localization.GetText(Translation.DELETE_SUCCESS_1) + AvatarLoader.GetSelection() + Localization.GetText(Translation.DELETE_SUCCESS_2), Localization.GetText(Translation.CONTINUE), DialogButtons.OK);
			// Removes the deleted entry from the open loader's list; the creator stays in the
			// Delete state for further deletions.
			AvatarLoader avatarLoaderScript = avatarLoader.GetComponent("AvatarLoader") as AvatarLoader;
			avatarLoaderScript.RemoveFromList(AvatarLoader.GetSelection());
		}
	}
	
	public virtual void Update()
	{
		if(!isActive) return;
	
		// update avatar
		avatar.transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
		float groundYOffset = 3.5f;
		// place avatar on the ground
		avatar.transform.position = new Vector3(avatar.transform.position.x, groundYOffset, avatar.transform.position.z);
		
		// Turns at 20 degrees per second; at 60 fps each frame adds about 0.33°, giving a full
		// turn every 18 s.
		rotate += Time.deltaTime * 20.0f;
		// rotate avatar around the y axis 
		avatar.transform.eulerAngles = new Vector3(
			avatar.transform.eulerAngles.x,
        	rotate,
        	avatar.transform.eulerAngles.z);
		
		// The scroll list is updated from here rather than by itself.
		appearanceList.Update();
	}
	
	void SetHair(int offset)
	{
		// Wrapping handles single steps only: with 3 names, 0 + (-1) = -1 becomes 2, and 2 + 1 = 3
		// becomes 0. An offset of 0 just re-applies the current index.
		currentHair += offset;
		if(currentHair == -1) currentHair = hairStyleNames.Length-1;
		if(currentHair >= hairStyleNames.Length) currentHair = 0;
		avatarScript.ReloadHair(hairStyleNames[currentHair], playerData);
	}
	
	void SetHairMat(int offset)
	{
		currentHairMat += offset;
		if(currentHairMat == -1) currentHairMat = hairMaterialNames.Length-1;
		if(currentHairMat >= hairMaterialNames.Length) currentHairMat = 0;
		avatarScript.ReloadHairMaterial(hairMaterialNames[currentHairMat], playerData);
	}
	
	/// <summary>
	/// Called live by the color picker; ApplyColor and EscapeKey write playerData.skinColor
	/// themselves before calling it.
	/// </summary>
	void SetSkinColor(Color c)
	{
		avatarScript.SetSkinColor(c, playerData);
	}
	
	/// <summary>
	/// Applies the material and name at one shared index; currentTrikot is not changed here.
	/// </summary>
	void SetTrikot(int trikotIndex)
	{
		avatarScript.SetTrikot(trikots[trikotIndex], trikotNames[trikotIndex], playerData);
	}
	
	
	void SetShoeMat(int offset)
	{
		currentShoeMat += offset;
		if(currentShoeMat == -1) currentShoeMat = shoeMatNames.Length-1;
		if(currentShoeMat >= shoeMatNames.Length) currentShoeMat = 0;
		avatarScript.ReloadShoeMaterial(shoeMatNames[currentShoeMat], playerData);
	}
	
	// callback functions of the color and texture picker
	public virtual void ApplyColor(Color c)
	{
		playerData.skinColor = c;
		SetSkinColor(playerData.skinColor);
		SetState(CreatorState.Edit);
	}
	
	public virtual void ApplyTrikot(int trikotIndex)
	{
		// Stores the chosen name before applying it, so that the next entry to Edit maps
		// currentTrikot from it.
		playerData.trikotName = trikotNames[trikotIndex];
		SetTrikot ( trikotIndex );
		SetState(CreatorState.Edit);
	}
	
	/// <summary>
	/// Draws five rows. Left-column buttons step an option back, and right-column buttons step it
	/// forward or open a picker. canMove is cleared when a step button fires, which stops the list
	/// from scrolling on that press.
	/// </summary>
	public virtual void DrawAppearanceList (bool canButtonPress)
	{		
		bool canMove = true;
		
		GUI.skin = GUITools.GetInstance().setupSkin;
		GUI.skin.label.fontSize = Screen.width/35;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		float dist = 0.03f;
		float buttonWidth = 0.1f;
		// addY is the row pitch; addYLine places each separator line just below its row.
		float addY = buttonheight + 0.04f;
		float addYLine = buttonheight + 0.02f;
		
		// Scroll range for five rows; for example, with buttonheight 0.178, addY = 0.218 and the
		// range is 0.218 * 5 - 0.53 ≈ 0.56.
		appearanceList.maxScrollDist = (addY * 5 - 0.53f);
		
		// menu one
		GUI.skin.button.normal.background = guiTex[0] as Texture2D;
		GUI.skin.button.hover.background = guiTex[1] as Texture2D;
		GUI.skin.button.active.background = guiTex[2] as Texture2D;
		if(GUI.Button( GUITools.GetRect(0.02f, dist, buttonWidth, buttonheight), string.Empty))
			if (canButtonPress)
			{
				SetHair(-1);
				canMove = false; 
			}
		GUI.Label( GUITools.GetRect(0.0f, dist, 0.47f, buttonheight), Localization.GetText(Translation.HAIR_STYLE));

		GUI.DrawTexture(GUITools.GetRect(0.035f, dist + addYLine, 0.395f, 0.01f), guiTex[7]);
		
		dist += addY;
		
		if(GUI.Button( GUITools.GetRect(0.02f, dist, buttonWidth, buttonheight), string.Empty))
			if (canButtonPress)
			{
				SetHairMat(-1);
				canMove = false; 
			}
		GUI.Label( GUITools.GetRect(0.0f, dist, 0.47f, buttonheight), Localization.GetText(Translation.HAIR_COLOR));
		
		GUI.DrawTexture(GUITools.GetRect(0.035f, dist + addYLine, 0.395f, 0.01f), guiTex[7]);
		
		dist += addY;
		
		// The shirt and skin rows have no left button; their right button opens a picker instead.
		GUI.Label( GUITools.GetRect(0.0f, dist, 0.47f, buttonheight), Localization.GetText(Translation.SHIRT));
		
		GUI.DrawTexture(GUITools.GetRect(0.035f, dist + addYLine, 0.395f, 0.01f), guiTex[7]);
		
		dist += addY;
		
		if(GUI.Button( GUITools.GetRect(0.02f, dist, buttonWidth, buttonheight), string.Empty))
			if (canButtonPress)
			{
				SetShoeMat(-1);
				canMove = false; 
			}
		GUI.Label( GUITools.GetRect(0.0f, dist, 0.47f, buttonheight), Localization.GetText(Translation.SHOE_COLOR));

		GUI.DrawTexture(GUITools.GetRect(0.035f, dist + addYLine, 0.395f, 0.01f), guiTex[7]);
		
		dist += addY;
		
		GUI.Label( GUITools.GetRect(0.0f, dist, 0.47f, buttonheight), Localization.GetText(Translation.SKIN_COLOR));
		
		// menu two
		GUI.skin.button.normal.background = guiTex[3] as Texture2D;
		GUI.skin.button.hover.background = guiTex[4] as Texture2D;
		GUI.skin.button.active.background = guiTex[5] as Texture2D;
		// Right-column x is 0.445 - 0.1 = 0.345, so the button ends inside the 0.47-wide list.
		float otherButtonX = 0.445f - buttonWidth;
		
		dist = 0.03f;
		if(GUI.Button( GUITools.GetRect(otherButtonX, dist, buttonWidth, buttonheight), string.Empty))
			if (canButtonPress)
			{
				SetHair(1);
				canMove = false; 
			}
		
		dist += addY;
		
		if(GUI.Button( GUITools.GetRect(otherButtonX, dist, buttonWidth, buttonheight), string.Empty))
			if (canButtonPress)
			{
				SetHairMat(1);
				canMove = false; 
			}
		
		dist += addY;
		
		// Opening a picker switches state without clearing canMove.
		if(GUI.Button( GUITools.GetRect(otherButtonX, dist, buttonWidth, buttonheight), string.Empty))
			if (canButtonPress)
				SetState (CreatorState.PickFlag);
		
		dist += addY;
		
		if(GUI.Button( GUITools.GetRect(otherButtonX, dist, buttonWidth, buttonheight), string.Empty))
			if (canButtonPress)
			{
				SetShoeMat(1);
				canMove = false; 
			}
		
		dist += addY;
		
		if(GUI.Button( GUITools.GetRect(otherButtonX, dist, buttonWidth, buttonheight), string.Empty))
			if (canButtonPress)
				SetState (CreatorState.PickColor);
		
		appearanceList.canMove = canMove;
	}

	public virtual void DrawGUI()
	{
		if(!isActive) return;
		
		// Uses GUITools' main skin, while the appearance list uses setupSkin.
		GUI.skin = GUITools.GetInstance().skin;
		GUI.skin.textField.fontSize = Screen.width/33;
		GUI.skin.box.fontSize = Screen.width/33;
		GUI.skin.box.alignment = TextAnchor.MiddleCenter;
		GUI.skin.button.fontSize = Screen.width/40;
		
		// draw GUI by state this AvatarCreator is in
		switch(state)
		{
		case CreatorState.Save:
			GUI.Box(GUITools.captionRect, Localization.GetText(Translation.SAVE_CAPTION));
			GUI.Box(GUITools.GetRect(0.02f, 0.2f, 0.14f, 0.14f), Localization.GetText(Translation.NAME));
			
			// Names the text field so focus can be moved off it before saving.
			GUI.SetNextControlName("nameField");
			playerData.name = GUI.TextField (GUITools.GetRect(0.18f, 0.2f, 0.31f, 0.14f), playerData.name);
			
			GUI.SetNextControlName("noNameField");
			GUITools.GetInstance().DrawFrame(0.51f, 0.2f, 0.47f, 0.6f);
			
			// if ok is pressed save avatar to xml
			if(GUI.Button ( GUITools.GetRect(0.02f, 0.83f, 0.47f, 0.14f), Localization.GetText(Translation.SAVE)))
			{
				// Moves focus to the control named "noNameField", away from the name field, before
				// the save runs.
				GUI.FocusControl("noNameField");
				SaveAvatar();
			}
			
			// if cancel is pressed change state back to edit
			if(GUI.Button ( GUITools.GetRect(0.51f, 0.83f, 0.47f, 0.14f), Localization.GetText(Translation.CANCEL)))
				SetState(CreatorState.Edit);
			
			break;
		case CreatorState.Edit:
			GUI.Box(GUITools.captionRect, Localization.GetText(Translation.EDIT_CAPTION));
			
			GUITools.GetInstance().DrawFrame(0.51f, 0.2f, 0.47f, 0.6f);
			
			if(GUI.Button ( GUITools.GetRect(0.02f, 0.83f, 0.225f, 0.14f), guiTex[6]))
			{
				// Random.Range with ints excludes the upper bound, so each pick is a valid index;
				// the Set*(0) calls then apply the picked indices without stepping.
				currentTrikot = Random.Range(0, trikotNames.Length);
				currentHair = Random.Range(0, hairStyleNames.Length);
				currentHairMat = Random.Range(0, hairMaterialNames.Length);
				currentShoeMat = Random.Range(0, shoeMatNames.Length);
				SetHair(0);
				SetTrikot(currentTrikot);
				SetHairMat(0);
				SetShoeMat(0);
			}
			
			if(GUI.Button ( GUITools.GetRect (0.265f, 0.83f, 0.225f, 0.14f), Localization.GetText(Translation.RESET)))
			{
				// A clone is restored, so later edits leave the snapshot intact for the next
				// Reset.
				playerData = oldPlayerData.Clone();
				avatarScript.ApplyPlayerData(playerData);
			}
			
			if(GUI.Button ( GUITools.GetRect(0.51f, 0.83f, 0.225f, 0.14f), Localization.GetText(Translation.SAVE)))
			{
				// Saving from Edit returns to Edit afterwards.
				toMenu = false;
				SetState(CreatorState.Save);
			}
			
			break;
		case CreatorState.PickColor:
			GUI.Box(GUITools.captionRect, Localization.GetText(Translation.PICK_SKIN_COLOR));
			
			GUITools.GetInstance().DrawFrame(0.51f, 0.2f, 0.47f, 0.6f);
			
			break;
		case CreatorState.PickFlag: 
			GUI.Box(GUITools.captionRect, Localization.GetText(Translation.PICK_TRIKOT_COLOR));
			
			GUITools.GetInstance().DrawFrame(0.51f, 0.2f, 0.47f, 0.6f);
			
			break;
		}
	}
	
	public virtual void OnDestroy()
	{
		// Puts the camera back in normal mode with no offset, then unregisters DrawGUI and
		// destroys the objects Init spawned.
		cameraScript.offset = 0.0f;
		cameraScript.SetMode(CameraMode.Normal);
		GUITools.GetInstance().DeleteGUIFunction(functionID);
		Destroy(avatar);
		Destroy(colorPicker);
		Destroy(texturePicker);
	}
	
	public virtual void ClickMenuButton () 
	{
		// Buttons 0, 1 and 2 map to new, load and delete; any other selection is ignored.
		int menuButtonSelection = menuButtons.GetSelection();
		if(menuButtonSelection == 0)
			CreateNewAvatar();
		else if (menuButtonSelection == 1)
			SetState (CreatorState.Load);
		else if (menuButtonSelection == 2)
			SetState (CreatorState.Delete);
	}
	
	/// <summary>
	/// Run as a coroutine so that Edit can wait on the save prompt. In Edit with unsaved changes,
	/// Yes goes to Save with toMenu set, while No returns to Menu and keeps the unsaved playerData
	/// in memory.
	/// </summary>
	public virtual IEnumerator EscapeKey ()
	{
		switch (state)
		{
		case CreatorState.Menu: MainMenu.GetInstance().SetState(MenuState.ModeSelection); break;
		case CreatorState.Edit:
			if(!playerData.Equals(oldPlayerData))
			{
				ModalDialog.StartDialog(gameObject, Localization.GetText(Translation.ASK_SAVE), Localization.GetText(Translation.CONTINUE), DialogButtons.YesNo);
				while(ModalDialog.IsDialogActive())
					yield return new WaitForSeconds(0.1f);
				if (ModalDialog.GetDialogResult() == DialogResult.Yes)
				{
					toMenu = true;
					SetState(CreatorState.Save);
					// Leaves the switch here so that the Menu transition below is skipped.
					break;
				}
			}
			SetState(CreatorState.Menu);
			break;
		case CreatorState.PickColor:
			// Reverts both the stored color and the preview to the snapshot.
			playerData.skinColor = oldColor;
			SetSkinColor(oldColor);
			SetState (CreatorState.Edit);
			break;
		case CreatorState.PickFlag:
			// Only the preview is reverted; playerData.trikotName was never changed, because
			// ApplyTrikot did not run.
			SetTrikot(oldTrikot);
			SetState (CreatorState.Edit);
			break;
		case CreatorState.Save: SetState (CreatorState.Edit); break;
		case CreatorState.Load:
			// The loader is destroyed here, because LeaveAvatarLoader is not reached on Escape.
			Destroy(avatarLoader);
			SetState(CreatorState.Menu); break;
		case CreatorState.Delete:
			Destroy(avatarLoader);
			SetState(CreatorState.Menu); break;
		}
	}
	
	public virtual CreatorState GetState() { return state; }
}
