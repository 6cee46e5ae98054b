// The host's part (Unity's scene and prefabs, not rebuilt): builds what the scene file and the prefabs would hold, nothing more.
using System.IO;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Layer numbers for the world, the ball and the two players; Build turns them into bit masks
	/// for each Player, so WorldLayer 8 becomes the mask 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int WorldLayer = 8, BallLayer = 9, Player0Layer = 10, Player1Layer = 11;

	/// <summary>
	/// Build gives each of these names, in this order, to one texture of GUITools.textures, so
	/// index i of that array carries name i.
	/// </summary>
	static readonly string[] guiTextureNames = {
		"frameH", "frameV", "endless", "gui3", "gui4", "gui5", "gui6", "gui7", "gui8", "gui9", "highscoreStar", "gui11", "gui12",
		"background", "star", "scoreBackground", "goal", "out", "winBackground", "wins", "divider", "ingame",
		"plus", "plusHover", "plusActive", "minus", "minusHover", "minusActive" };

	//! Resets the engine, points it at the data folder (and the game server stand-in), builds the scene and runs the first frame.
	public static void Start(string dataDir, bool offline)
	{
		// Resetting the engine first lets a second Start begin from an empty engine; a dialog
		// still open is then closed through its escape path.
		Engine.Reset();
		if (ModalDialog.IsDialogActive()) ModalDialog.EscapeKey();
		// The data folder is created when missing and becomes persistentDataPath, where MainMenu
		// keeps settings.xml and results.txt.
		Directory.CreateDirectory(dataDir);
		Application.persistentDataPath = dataDir;
		// offline makes the network report NotReachable; otherwise a local network connection is
		// reported.
		Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		// Web requests are routed to the Handle method of a GameServer built on server.txt inside
		// the data folder.
		WWW.server = new GameServer(Path.Combine(dataDir, "server.txt")).Handle;
		Build();
		// One frame runs right after building, so the new scene has been updated once before the
		// first command is read.
		Engine.Frame();
	}

	/// <summary>
	/// Prefab objects come from Engine.Prefab, which receives the parent; plain objects are created
	/// and parented here. Either way x, y and z are local to the parent, a null tag keeps the
	/// default tag and the layer defaults to 0.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool prefab = false, string tag = null, int layer = 0, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = prefab ? Engine.Prefab(name, parent) : new GameObject(name);
		if (tag != null) go.tag = tag;
		go.layer = layer;
		if (!prefab && parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Each texture is 1 by 1 and is told apart only by its name.
	/// </summary>
	static Texture2D Tex(string name) { Texture2D t = new Texture2D(1, 1); t.name = name; return t; }

	/// <summary>
	/// Texs("area", 3) gives three textures named area0, area1 and area2.
	/// </summary>
	static Texture[] Texs(string prefix, int n)
	{
		Texture[] t = new Texture[n];
		for (int i = 0; i < n; i++) t[i] = Tex(prefix + i);
		return t;
	}

	/// <summary>
	/// Items(3, 4, 10) gives three items with the text ids 3, 4 and 10 and textures named item3,
	/// item4 and item10.
	/// </summary>
	static KarousellItem[] Items(params int[] textIDs)
	{
		KarousellItem[] items = new KarousellItem[textIDs.Length];
		for (int i = 0; i < items.Length; i++) items[i] = new KarousellItem { textID = textIDs[i], texture = Tex("item" + textIDs[i]) };
		return items;
	}

	static AudioClip[] Clips(string name) { return new[] { new AudioClip { name = name } }; }

	/// <summary>
	/// The Renderer is what StunEffect and AdWallManager switch on and off to show or hide an
	/// object.
	/// </summary>
	static GameObject Visual(string name, GameObject parent, bool prefab)
	{
		GameObject go = Obj(name, parent, prefab);
		go.AddComponent<Renderer>();
		return go;
	}

	public static void Build()
	{
		// GUI tools
		GameObject guiObject = Obj("GUITools");
		GUITools gui = guiObject.AddComponent<GUITools>();
		gui.textures = new Texture[guiTextureNames.Length];
		for (int i = 0; i < gui.textures.Length; i++) gui.textures[i] = Tex(guiTextureNames[i]);
		gui.skin = new GUISkin(); gui.listSkin = new GUISkin(); gui.loaderSkin = new GUISkin(); gui.menuSkin = new GUISkin();
		gui.dialogSkin = new GUISkin(); gui.buttonSkin = new GUISkin(); gui.setupSkin = new GUISkin();

		// the field
		GameObject ground = Obj("Ground", layer: WorldLayer, y: -1);
		// The box is 120 wide, 2 high and 20 deep; placed at y = -1, its top lies at y = 0, the
		// height Ball treats as the ground.
		ground.AddComponent<BoxCollider>().size = new Vector3(120, 2, 20);
		// Both goals carry the tag "latte"; Ball sorts them by the sign of x, so the goal at x =
		// -48 becomes its goal 0 and the one at x = 48 goal 1, on Ball's goal lines at |x| = 48.
		Obj("Goal 0", tag: "latte", x: -48).AddComponent<Goal>();
		Obj("Goal 1", tag: "latte", x: 48).AddComponent<Goal>();
		Vector3[] spawns = {
			new Vector3(0, 6, 0), new Vector3(-10, 1.15f, 0), new Vector3(10, 1.15f, 0),
			new Vector3(-40, 3, 0), new Vector3(-44, 1.15f, 0), new Vector3(-20, 1.15f, 0),
			new Vector3(40, 3, 0), new Vector3(20, 1.15f, 0), new Vector3(44, 1.15f, 0),
			new Vector3(0, 0.8f, 5), new Vector3(-5, 1.15f, 0), new Vector3(5, 1.15f, 0),
			new Vector3(0, 0.8f, 3), new Vector3(-3, 1.15f, 0), new Vector3(3, 1.15f, 0) };
		// Each position gets its index as the Spawn id, so the i-th entry is the place Spawn's id
		// list names for i; for example id 0 at (0, 6, 0) is the kickoff ball.
		for (int i = 0; i < spawns.Length; i++)
			Obj("Spawn " + i, tag: "Spawn", x: spawns[i].x, y: spawns[i].y, z: spawns[i].z).AddComponent<Spawn>().id = i;

		// cameras and arrows
		Camera[] cameras = new Camera[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject cam = Obj(i == 0 ? "Main Camera" : "Camera 1", tag: i == 0 ? "MainCamera" : "Camera 1", y: 5, z: -11);
			cameras[i] = cam.AddComponent<Camera>();
			// The order whistle, goal, out matches the indexes 0, 1 and 2 that
			// CameraScript.PlaySound takes.
			cam.AddComponent<CameraScript>().sounds = new[] { new AudioClip { name = "whistle" }, new AudioClip { name = "goal" }, new AudioClip { name = "out" } };
			cam.AddComponent<AudioSource>();
		}
		string[] arrowNames = { "BallArrow 0", "BallArrow 1", "PlayerArrow 0", "PlayerArrow 1" };
		for (int i = 0; i < 4; i++)
		{
			GameObject arrow = Visual(arrowNames[i], null, false);
			arrow.tag = "Arrow";
			// i % 2 gives BallArrow 0 and PlayerArrow 0 the main camera, and BallArrow 1 and
			// PlayerArrow 1 Camera 1.
			arrow.AddComponent<PlayerArrow>().cameraToUse = cameras[i % 2];
		}

		// crowd and ad walls
		GameObject spectator = Visual("Spectator", null, true);
		Obj("CrowdManager").AddComponent<CrowdManager>().spectatorPrefab = spectator;
		Obj("AdWallManager").AddComponent<AdWallManager>().arrows = new[] { Visual("AdWallArrow 0", null, false), Visual("AdWallArrow 1", null, false) };

		// prefabs of a match
		GameObject ball = Obj("Ball", prefab: true, tag: "ball", layer: BallLayer);
		ball.AddComponent<Ball>();
		// Ball reads this radius as r for the ground, the crossbars and the target test.
		ball.AddComponent<SphereCollider>().radius = 0.8f;
		ball.AddComponent<Renderer>();
		GameObject avatar = BuildAvatar();
		GameObject shadow = Visual("Shadow", null, true);
		shadow.AddComponent<Shadow>();
		GameObject stun = Visual("StunEffect", null, true);
		stun.AddComponent<StunEffect>();
		GameObject[] players = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			players[i] = Obj("Player " + i, prefab: true, layer: i == 0 ? Player0Layer : Player1Layer);
			Player p = players[i].AddComponent<Player>();
			p.jumpDecay = 30;
			p.kickSound = Clips("kick");
			p.boingSound = Clips("boing");
			p.avatarPrefab = avatar;
			p.shadowPrefab = shadow;
			p.stunEffectPrefab = stun;
			p.worldMask = 1 << WorldLayer;
			p.ballMask = 1 << BallLayer;
			// Each player's otherPlayerMask holds the other player's layer: player 0 gets 1 << 11
			// and player 1 gets 1 << 10.
			p.otherPlayerMask = 1 << (i == 0 ? Player1Layer : Player0Layer);
			BoxCollider body = players[i].AddComponent<BoxCollider>();
			body.size = new Vector3(1.2f, 2.3f, 1);
			players[i].AddComponent<AudioSource>();
		}
		GameObject confetti = Obj("Konfetti", prefab: true);
		confetti.AddComponent<ParticleSystem>();
		GameObject particles = Obj("PlayerParticles", prefab: true);
		particles.AddComponent<ParticleSystem>();
		GameObject target = Visual("Target", null, true);
		target.tag = "Target";
		target.AddComponent<SphereCollider>().radius = 2;

		// The index of each manager prefab is its GameMode value, Single 0 to Tutorial 4, because
		// MainMenu picks managerPrefabs[(int)mode].
		GameObject[] managers = new GameObject[5];
		managers[0] = Obj("Gamemanager", prefab: true);
		managers[0].AddComponent<Gamemanager>().konfettiePrefab = confetti;
		managers[1] = Obj("TwoPlayerManager", prefab: true);
		managers[1].AddComponent<TwoPlayerManager>().konfettiePrefab = confetti;
		managers[2] = Obj("EndlessManager", prefab: true);
		EndlessManager endless = managers[2].AddComponent<EndlessManager>();
		endless.konfettiePrefab = confetti;
		endless.playerParticlesPrefab = particles;
		endless.virtualGoalPrefab = target;
		managers[3] = Obj("TrainingManager", prefab: true);
		managers[3].AddComponent<TrainingManager>().areaTex = Texs("area", 5);
		managers[4] = Obj("TutorialManager", prefab: true);
		TutorialManager tutorial = managers[4].AddComponent<TutorialManager>();
		tutorial.areaTex = Texs("area", 5);
		tutorial.numStages = 6;
		// The shared settings go through each prefab's ManagerBaseClass component, which relies on
		// every one of the five manager components deriving from it; otherwise GetComponent
		// returns null here.
		foreach (GameObject m in managers)
		{
			ManagerBaseClass manager = m.GetComponent<ManagerBaseClass>();
			manager.kickoffTime = 1.5f;
			manager.ballPrefab = ball;
			manager.player0Prefab = players[0];
			manager.player1Prefab = players[1];
		}

		// prefabs of the avatar creator
		GameObject colorPicker = Obj("ColorPicker", prefab: true);
		GUIColorPicker picker = colorPicker.AddComponent<GUIColorPicker>();
		picker.circleTex = Tex("circle"); picker.rectTex = Tex("rect"); picker.hueBackTex = Tex("hueBack"); picker.brightnessBackTex = Tex("brightnessBack");
		GameObject texturePicker = Obj("TexturePicker", prefab: true);
		texturePicker.AddComponent<GUITexturePicker>().rectTex = Tex("rect");
		GameObject loader = Obj("AvatarLoader", prefab: true);
		loader.AddComponent<AvatarLoader>();
		GameObject creatorObject = Obj("AvatarCreator", prefab: true);
		AvatarCreator creator = creatorObject.AddComponent<AvatarCreator>();
		creator.avatarPrefab = avatar;
		creator.colorPickerPrefab = colorPicker;
		creator.texturePickerPrefab = texturePicker;
		creator.avatarLoaderPrefab = loader;
		creator.guiTex = new Texture[] { Tex("left"), Tex("leftHover"), Tex("leftActive"), Tex("right"), Tex("rightHover"), Tex("rightActive"), Tex("random"), Tex("line") };
		// The creator's buttons carry the text ids 3, 4 and 10.
		creatorObject.AddComponent<GUIButtons>().items = Items(3, 4, 10);

		// the main menu
		GameObject menuObject = Obj("MainMenu");
		MainMenu menu = menuObject.AddComponent<MainMenu>();
		menu.managerPrefabs = managers;
		menu.avatarCreatorPrefab = creatorObject;
		// The order of these four buttons gives MainMenu.ClickModeButton its selections 0 to 3:
		// game selection, avatar creator, options and statistics.
		menuObject.AddComponent<GUIButtons>().items = Items(1, 2, 40, 69);
		// MainMenu casts the carousel selection to GameMode, so these four items stand for Single,
		// TwoPlayer, Endless and Training in that order.
		menuObject.AddComponent<GUIKarousell>().items = Items(5, 6, 7, 8);
	}

	static GameObject BuildAvatar()
	{
		GameObject avatar = Visual("Avatar", null, true);
		PlayerAvatar script = avatar.AddComponent<PlayerAvatar>();
		script.faces = new Mesh[4];
		string[] faceNames = { "faceIdle", "facePlay", "faceWin", "faceLoose" };
		// The faces are created in the order of AvatarAni, whose values index PlayerAvatar.faces.
		for (int i = 0; i < 4; i++) script.faces[i] = new Mesh { name = faceNames[i] };
		// HeadBase sits 1.2 above the avatar's root; Head, with hair and Eyebros as its children,
		// hangs under it.
		GameObject headBase = Obj("HeadBase", avatar, true, y: 1.2f);
		GameObject head = Visual("Head", headBase, true);
		head.AddComponent<Head>();
		Visual("hair", head, true).AddComponent<MeshFilter>();
		Visual("Eyebros", head, true).AddComponent<MeshFilter>();
		Visual("Arms", avatar, true).AddComponent<Arms>();
		// Each foot is created as a child of its leg, so it moves with that leg.
		Visual("FootLeft", Visual("LegLeft", avatar, true), true);
		Visual("FootRight", Visual("LegRight", avatar, true), true);
		return avatar;
	}
}
