/*
 * Runs the game's menus as one state machine. Start loads settings, texts and the save, asks the
 * server for its version, offers to resume a saved game and then enters the tutorial or mode
 * selection. SetState swaps the window that belongs to each state, while the button and carousel
 * actions and DrawGUI move between states. StartManager fills ManagerBaseClass's static player
 * data and names before it creates the mode's manager. Results of offline games are appended to
 * results.txt and sent in one batch on the next start that reaches the server.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

//! The game's start: loads settings, texts and the saved game, checks the server and leads through the menus.
[System.Serializable]
public class MainMenu : MonoBehaviour {
	/// <summary>
	/// Set in Awake; GetInstance and GetGameMode, which Ball calls on every physics step, need it.
	/// </summary>
	[NonSerialized]
	private static MainMenu instance;
	[NonSerialized]
	public static bool offlineMode;

	public string versionString = "1.0";
	public GameObject[] managerPrefabs; //!< Indexed by GameMode.
	public GameObject avatarCreatorPrefab;
	[HideInInspector]
	public GameMode gameMode;

	private MenuState state;
	private UnityEngine.Object window; //!< The window of the current state.
	private GUIButtons modeButtons;
	private GUIKarousell gameKarousell;
	private GUISlider aiSlider;
	private string playerName;

	public static MainMenu GetInstance() {
		return instance;
	}

	public static GameMode GetGameMode() {
		return instance.gameMode;
	}

	public virtual void Awake() {
		instance = this;
	}

	public virtual IEnumerator Start() {
		modeButtons = GetComponent<GUIButtons>();
		modeButtons.action = new GUIFunctionCallable(ClickModeButton);
		gameKarousell = GetComponent<GUIKarousell>();
		gameKarousell.action = new GUIFunctionCallable(ClickGame);
		GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(DrawGUI));

		// With no settings file yet, the default settings and the two default avatars are saved
		// first, so the LoadXML below has a file to read.
		GameSettings.settingsPath = Path.Combine(Application.persistentDataPath, "settings.xml");
		if (!File.Exists(GameSettings.settingsPath)) {
			GameSettings.settings = GameSettings.CreateWithDefaults();
			PlayerData.LoadDefaultXML("Germany").SaveXML();
			PlayerData.LoadDefaultXML("Sweden").SaveXML();
			GameSettings.SaveXML();
		}
		GameSettings.LoadXML();
		Localization.LoadLocalizationList();
		Localization.Load(GameSettings.settings.localization);
		SaveGame.LoadSaveGame();

		aiSlider = new GUISlider();
		aiSlider.width = 0.6f;
		aiSlider.height = 0.08f;
		aiSlider.min = 1;
		aiSlider.max = 5;
		aiSlider.thumbwidth = 0.05f * Screen.width;
		aiSlider.thumbheight = 0.08f * Screen.height;
		aiSlider.val = GameSettings.settings.kiStrength;

		yield return StartCoroutine(PHPStuff.GetGameVersion());
		// Both "offline" and "timeout" count as offline for the rest of the session; kept results
		// are sent only when the server answered.
		offlineMode = PHPStuff.serverVersion.Equals("offline") || PHPStuff.serverVersion.Equals("timeout");
		if (!offlineMode)
			yield return StartCoroutine(SendKeptResults());

		if (SaveGame.hasSaveGame) {
			ModalDialog.StartDialog(gameObject, SaveGame.save.text, Localization.GetText(45), DialogButtons.YesNo);
			// The resume question is polled once per frame until it closes; Yes marks the save as
			// loaded and starts its mode directly, skipping the menu.
			while (ModalDialog.IsDialogActive())
				yield return null;
			if (ModalDialog.GetDialogResult() == DialogResult.Yes) {
				SaveGame.loadedSaveGame = true;
				StartManager((GameMode)SaveGame.save.gameType);
				yield break;
			}
		}
		// firstStart sends a new player into the tutorial instead of mode selection.
		SetState(GameSettings.settings.firstStart ? MenuState.Tutorial : MenuState.ModeSelection);
	}

	public virtual void SetState(MenuState newState) {
		// The previous state's window is destroyed and time scale and fixed step are reset, so no
		// state keeps a slowed game.
		Destroy(window);
		window = null;
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
		// Only one of the mode buttons and the game carousel takes input, each only in its own
		// state.
		modeButtons.isActive = newState == MenuState.ModeSelection;
		gameKarousell.isActive = newState == MenuState.GameSelection;
		switch (newState) {
			case MenuState.Statistic:
				window = gameObject.AddComponent<StatisticsWindow>();
				break;
			case MenuState.Options:
				// Coming back from the language choice keeps the edits already in tmpSettings; any
				// other way in starts from a fresh copy of the settings.
				if (state != MenuState.SelectLocalization)
					GameSettings.tmpSettings = GameSettings.settings.Clone();
				window = gameObject.AddComponent<GameOptions>();
				break;
			case MenuState.SelectLocalization:
				window = gameObject.AddComponent<Localization>();
				break;
			case MenuState.AvatarCreator:
				// This window is a GameObject, which Update casts back to reach its AvatarCreator.
				window = Instantiate(avatarCreatorPrefab, Vector3.zero, Quaternion.identity);
				break;
			case MenuState.Tutorial:
				gameMode = GameMode.Tutorial;
				// The tutorial manager is created here directly, without StartManager, so player
				// data, names and StartGame are not handled on this path.
				ManagerBaseClass.CreateManager(managerPrefabs[(int)GameMode.Tutorial]);
				break;
			case MenuState.EnterPlayername:
				playerName = GameSettings.settings.playerName;
				break;
		}
		state = newState;
	}

	public virtual void ClickModeButton() {
		switch (modeButtons.GetSelection()) {
			case 0: SetState(MenuState.GameSelection); break;
			case 1: SetState(MenuState.AvatarCreator); break;
			case 2: SetState(MenuState.Options); break;
			case 3: SetState(MenuState.Statistic); break;
		}
	}

	public virtual void ClickGame() {
		// The slider value is rounded, so 3.6 is stored as strength 4.
		GameSettings.settings.kiStrength = Mathf.RoundToInt(aiSlider.val);
		// The selection "No Avatar" leaves avatarNames[0] unchanged.
		if (!AvatarLoader.GetSelection().Equals("No Avatar"))
			GameSettings.settings.avatarNames[0] = AvatarLoader.GetSelection();
		GameSettings.SaveXML();
		StartManager((GameMode)gameKarousell.GetSelection());
	}

	//! Creates the manager of the mode with the players' data and names and starts the game.
	public virtual void StartManager(GameMode mode) {
		// SetState(Game) runs first, destroying the menu window and deactivating buttons and
		// carousel before the mode is set.
		SetState(MenuState.Game);
		gameMode = mode;
		bool twoPlayers = mode == GameMode.TwoPlayer;
		ManagerBaseClass.playerData[0] = PlayerData.LoadXML(GameSettings.settings.avatarNames[0]);
		ManagerBaseClass.playerData[1] = PlayerData.LoadXML(GameSettings.settings.avatarNames[1]);
		ManagerBaseClass.playerNames[0] = twoPlayers ? "Player 1" : GameSettings.settings.playerName;
		// Against the computer the second name carries its strength, for example "Computer (3)".
		ManagerBaseClass.playerNames[1] = twoPlayers ? "Player 2" : "Computer (" + GameSettings.settings.kiStrength + ")";
		ManagerBaseClass.CreateManager(managerPrefabs[(int)mode]);
		ManagerBaseClass.manager.StartGame();
	}

	//! Keeps the result of a game against the computer played offline; it is sent on the next online start.
	public virtual void AddResult(int score, int scoreKI, int kiStrength, float timePlayed) {
		// One line per game, "score;scoreKI;strength;seconds;speed" with time and speed cut to
		// integers: 2 to 1 at strength 3 after 95.7 seconds at speed 1 gives "2;1;3;95;1".
		File.AppendAllText(GetResultsPath(), score + ";" + scoreKI + ";" + kiStrength + ";" + ((int)timePlayed) + ";" + ((int)GameSettings.settings.gameSpeed) + "\n");
	}

	private static string GetResultsPath() {
		return Path.Combine(Application.persistentDataPath, "results.txt");
	}

	private IEnumerator SendKeptResults() {
		if (!File.Exists(GetResultsPath()))
			yield break;
		// Each line fills one slot of five parallel arrays; a line that does not parse makes
		// int.Parse throw.
		string[] lines = File.ReadAllLines(GetResultsPath());
		int[] scores = new int[lines.Length], scoresKI = new int[lines.Length], strengths = new int[lines.Length], speeds = new int[lines.Length];
		float[] times = new float[lines.Length];
		for (int i = 0; i < lines.Length; i++) {
			string[] parts = lines[i].Split(';');
			scores[i] = int.Parse(parts[0]);
			scoresKI[i] = int.Parse(parts[1]);
			strengths[i] = int.Parse(parts[2]);
			times[i] = int.Parse(parts[3]);
			speeds[i] = int.Parse(parts[4]);
		}
		yield return StartCoroutine(PHPStuff.AddMultipleAIGamesOnServer(scores, scoresKI, strengths, times, speeds));
		// The file is deleted only when the server reports addedGames == 1; otherwise it is kept
		// for the next start.
		if (PHPStuff.addedGames == 1)
			File.Delete(GetResultsPath());
	}

	public virtual void Update() {
		// The slider takes input only on game selection with Single chosen, the same case in which
		// DrawGUI shows it.
		if (state == MenuState.GameSelection && gameKarousell.GetSelection() == (int)GameMode.Single)
			aiSlider.Update(new Vector2(0.2f * Screen.width, 0.1f * Screen.height));
		if (!Input.GetKeyDown("escape"))
			return;
		// Escape is handled in this order: an open dialog, the avatar creator, the options, then a
		// running game.
		if (ModalDialog.IsDialogActive()) {
			ModalDialog.EscapeKey();
		}
		else if (state == MenuState.AvatarCreator) {
			AvatarCreator creator = (window as GameObject).GetComponent<AvatarCreator>();
			creator.StartCoroutine(creator.EscapeKey());
		}
		else if (state == MenuState.Options) {
			(window as GameOptions).EscapeKey();
			// Leaving the options with escape always returns to mode selection.
			SetState(MenuState.ModeSelection);
		}
		else if (state == MenuState.Game && ManagerBaseClass.manager != null && ManagerBaseClass.manager.GetState() != GameState.End) {
			StartCoroutine(AskToEndGame());
		}
	}

	private IEnumerator AskToEndGame() {
		// The game stays paused while the question is open.
		ManagerBaseClass.manager.PauseGame(true);
		ModalDialog.StartDialog(gameObject, Localization.GetText(17), Localization.GetText(45), DialogButtons.YesNo);
		while (ModalDialog.IsDialogActive())
			yield return null;
		// The manager can be gone once the dialog closes, so nothing more is done then.
		if (ManagerBaseClass.manager == null)
			yield break;
		ManagerBaseClass.manager.PauseGame(false);
		// Yes ends the game through SetState(End, 0).
		if (ModalDialog.GetDialogResult() == DialogResult.Yes)
			ManagerBaseClass.manager.SetState(GameState.End, 0);
	}

	private IEnumerator RegisterPlayername() {
		int res = Utils.IsNameValid(playerName);
		if (res != -1) {
			// The message names the first character not allowed: for "a/b", res is 1 and the
			// character shown is '/'.
			ModalDialog.StartDialog(gameObject, Localization.GetText(95) + playerName + Localization.GetText(96) + playerName[res] + Localization.GetText(97), Localization.GetText(45), DialogButtons.OK);
			yield break;
		}
		if (!offlineMode) {
			StartCoroutine(PHPStuff.CheckIfNameExists(playerName));
			// nameIsFree is polled each frame while it is 0; after that 1 means free, -1 gives the
			// name-taken text (81 and 82), and any other value gives text 86.
			while (PHPStuff.nameIsFree == 0)
				yield return null;
			if (PHPStuff.nameIsFree != 1) {
				ModalDialog.StartDialog(gameObject, PHPStuff.nameIsFree == -1 ? Localization.GetText(81) + playerName + Localization.GetText(82) : Localization.GetText(86), Localization.GetText(45), DialogButtons.OK);
				yield break;
			}
		}
		// The name is stored only after the checks pass; offline the server check and the
		// registration are both skipped.
		GameSettings.settings.playerName = playerName;
		if (!offlineMode)
			yield return StartCoroutine(PHPStuff.AddPlayerOnServer(playerName));
		GameSettings.SaveXML();
		SetState(MenuState.ModeSelection);
	}

	public virtual void DrawGUI() {
		GUI.skin = GUITools.GetInstance().menuSkin;
		switch (state) {
			case MenuState.GameSelection:
				if (gameKarousell.GetSelection() == (int)GameMode.Single) {
					int strength = Mathf.RoundToInt(aiSlider.val);
					// Strengths 1 to 5 pick the text ids 109 to 113.
					GUI.Label(GUITools.GetRect(0.2f, 0.74f, 0.6f, 0.08f), Localization.GetText(14) + ": " + Localization.GetText(108 + strength));
					aiSlider.Draw(new Vector2(0.2f, 0.82f));
				}
				if (GUI.Button(GUITools.GetRect(0.02f, 0.02f, 0.2f, 0.1f), Localization.GetText(38)))
					SetState(MenuState.ModeSelection);
				break;
			case MenuState.Credits:
				GUI.Box(GUITools.captionRect, Localization.GetText(67));
				GUI.Label(GUITools.GetRect(0.2f, 0.2f, 0.6f, 0.6f), Localization.GetText(11));
				if (GUI.Button(GUITools.backButtonRect, Localization.GetText(68)))
					SetState(MenuState.Options);
				break;
			case MenuState.EnterPlayername:
				GUI.Box(GUITools.captionRect, Localization.GetText(12));
				// The text field holds at most 32 characters.
				playerName = GUI.TextField(GUITools.GetRect(0.2f, 0.4f, 0.6f, 0.14f), playerName, 32);
				if (GUI.Button(GUITools.backButtonRect, Localization.GetText(46)))
					StartCoroutine(RegisterPlayername());
				break;
		}
	}
}
