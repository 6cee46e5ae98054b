/*
 * Base Unity component for running a two-player ball match; subclasses supply the game rules. On
 * Awake it stores itself in the static manager field and survives scene loads. It then collects
 * the tagged scene objects it needs: fifteen spawns indexed by their Spawn id, four arrows, two
 * goals and two cameras. StartGame instantiates the ball and both players and links each player to
 * the other, and subclasses then drive play through SetState and FixedUpdate, using
 * RespawnPlayers, MovePlayers and SetArrows. LeaveGame tears down what StartGame built and
 * destroys the manager, and save data is written by CreateSaveGame and PostSave and read back by
 * LoadGame.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class ManagerBaseClass : MonoBehaviour
{
	/// <summary>
	/// Current manager instance, set in Awake and cleared by DestroyManager.
	/// </summary>
	[NonSerialized]
	public static ManagerBaseClass manager;

	/// <summary>
	/// Static so the names outlive any one manager; indexed by player 0 and 1 and read by DrawGUI.
	/// </summary>
	[NonSerialized]
	[HideInInspector]
	public static string[] playerNames = new string[2];

	[NonSerialized]
	[HideInInspector]
	public static PlayerData[] playerData = new PlayerData[2];

	protected int[] scores;

	protected float time;

	/// <summary>
	/// Side that takes the next goal kick, stored when the ball goes out and passed on as
	/// SetState's para.
	/// </summary>
	protected int hasGoalKick;

	protected int lastGoal;

	protected float[] fontSizes;

	/// <summary>
	/// Seconds before play starts, scaled through getTimeValue when a countdown begins.
	/// </summary>
	public float kickoffTime;

	[HideInInspector]
	public float deltaTime;

	[HideInInspector]
	public bool pause;

	[HideInInspector]
	public float kiStrength;

	protected GameState state;

	protected int managerType;

	[HideInInspector]
	public GameObject[] spawns;

	[HideInInspector]
	public GameObject[] playerArrows;

	protected PlayerArrow[] arrowScripts;

	protected GameObject[] goals;

	protected Goal[] goalScripts;

	public GameObject ballPrefab;

	[HideInInspector]
	public Ball ballScript;

	protected GameObject ball;

	public GameObject player0Prefab;

	public GameObject player1Prefab;

	[HideInInspector]
	public GameObject[] players;

	protected Player[] playerScript;

	protected CameraScript[] cameraScript;

	protected Camera[] cameras;

	/// <summary>
	/// Handle returned by GUITools.AddGUIFunction, kept so LeaveGame can unregister the same
	/// callback.
	/// </summary>
	protected int functionID;

	/// <summary>
	/// Array sizes match the scene layout Awake expects: 15 spawns, 4 arrows, 2 goals, 2 cameras
	/// and 2 players; goals itself is assigned in Awake and players is reallocated in StartGame.
	/// </summary>
	public ManagerBaseClass()
	{
		scores = new int[2];
		fontSizes = new float[2];
		spawns = new GameObject[15];
		playerArrows = new GameObject[4];
		arrowScripts = new PlayerArrow[4];
		goalScripts = new Goal[2];
		players = new GameObject[2];
		playerScript = new Player[2];
		cameraScript = new CameraScript[2];
		cameras = new Camera[2];
	}

	public static void DestroyManager()
	{
		// Uses Unity's overloaded object test, so an already destroyed manager skips Destroy but
		// the field is still cleared.
		if (manager)
		{
			Destroy(manager.gameObject);
		}
		manager = null;
	}

	public virtual void Awake()
	{
		manager = this;
		DontDestroyOnLoad(gameObject);
		GameObject[] found = GameObject.FindGameObjectsWithTag("Spawn");
		if (found.Length != 15)
		{
			Debug.LogError("Invalid number of Spawns in scene: " + found.Length + ", should be 15!");
		}
		foreach (GameObject spawnObject in found)
		{
			// Each spawn goes into the slot given by its own id, so ids must lie in 0 to 14.
			Spawn spawn = spawnObject.GetComponent("Spawn") as Spawn;
			spawns[spawn.id] = spawnObject;
		}
		found = GameObject.FindGameObjectsWithTag("Arrow");
		if (found.Length != 4)
		{
			Debug.LogError("Invalid number of Playerarrows in scene: " + found.Length + ", should be 4!");
		}
		// Slots 0 and 1 take the ball arrows and slots 2 and 3 the player arrows; SetArrows relies
		// on this order.
		foreach (GameObject arrow in found)
		{
			if (arrow.name.Equals("BallArrow 0"))
			{
				playerArrows[0] = arrow;
			}
			if (arrow.name.Equals("BallArrow 1"))
			{
				playerArrows[1] = arrow;
			}
			if (arrow.name.Equals("PlayerArrow 0"))
			{
				playerArrows[2] = arrow;
			}
			if (arrow.name.Equals("PlayerArrow 1"))
			{
				playerArrows[3] = arrow;
			}
		}
		for (int j = 0; j < 4; j++)
		{
			if (playerArrows[j] == null)
			{
				Debug.LogError("PlayerArrow " + j + " is null");
			}
			arrowScripts[j] = playerArrows[j].GetComponent("PlayerArrow") as PlayerArrow;
			arrowScripts[j].enabled = false;
		}
		// goals[0] and goals[1] follow whatever order the tag search returns.
		goals = GameObject.FindGameObjectsWithTag("latte");
		if (goals.Length != 2)
		{
			Debug.LogError("Invalid number of Goals in scene: " + goals.Length + ", should be 2!");
		}
		goalScripts[0] = goals[0].GetComponent("Goal") as Goal;
		goalScripts[1] = goals[1].GetComponent("Goal") as Goal;
		GameObject cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
		if (cameraObject == null)
		{
			Debug.LogError("No main camera in scene");
		}
		cameras[0] = cameraObject.GetComponent("Camera") as Camera;
		cameraScript[0] = cameraObject.GetComponent("CameraScript") as CameraScript;
		cameraScript[0].startRotation = 1 - GameSettings.settings.cameraRotation / 2;
		// Main camera starts full screen; the second camera and its script stay disabled here.
		cameras[0].rect = new Rect(0f, 0f, 1f, 1f);
		cameraObject = GameObject.FindGameObjectWithTag("Camera 1");
		if (cameraObject == null)
		{
			Debug.LogError("No second camera in scene!");
		}
		cameras[1] = cameraObject.GetComponent("Camera") as Camera;
		cameras[1].enabled = false;
		cameraScript[1] = cameraObject.GetComponent("CameraScript") as CameraScript;
		cameraScript[1].startRotation = 1 - GameSettings.settings.cameraRotation / 2;
		cameraScript[1].enabled = false;
	}

	public virtual void LeaveGame()
	{
		// Arrow targets are cleared before the players and ball they point at are destroyed.
		for (int i = 0; i < 4; i++)
		{
			arrowScripts[i].target = null;
		}
		GUITools.GetInstance().DeleteGUIFunction(functionID);
		CrowdManager.manager.DeleteSpectators();
		playerScript[0].EndGame();
		playerScript[1].EndGame();
		Destroy(players[0]);
		Destroy(players[1]);
		Destroy(ball);
		// Moves the main camera back to z = -11 before both cameras return to Normal mode.
		Vector3 position = cameras[0].transform.position;
		position.z = -11f;
		cameras[0].transform.position = position;
		cameraScript[1].enabled = false;
		cameraScript[0].SetMode(CameraMode.Normal);
		cameraScript[1].SetMode(CameraMode.Normal);
		DestroyManager();
	}

	public virtual void StartGame()
	{
		// Zeroed font sizes make DrawGUI measure the player names again.
		fontSizes[0] = 0f;
		fontSizes[1] = 0f;
		scores[0] = 0;
		scores[1] = 0;
		pause = false;
		goalScripts[0].SetScale(1f);
		goalScripts[1].SetScale(1f);
		ball = Instantiate(ballPrefab, Vector3.zero, Quaternion.identity);
		ballScript = ball.GetComponent("Ball") as Ball;
		players = new GameObject[2];
		players[0] = Instantiate(player0Prefab, Vector3.zero, Quaternion.identity);
		players[1] = Instantiate(player1Prefab, Vector3.zero, Quaternion.identity);
		playerScript[0] = players[0].GetComponent("Player") as Player;
		playerScript[1] = players[1].GetComponent("Player") as Player;
		// Each player gets references to the other's object and script.
		playerScript[0].otherPlayer = players[1];
		playerScript[1].otherPlayer = players[0];
		playerScript[0].otherPlayerScript = playerScript[1];
		playerScript[1].otherPlayerScript = playerScript[0];
		cameraScript[0].target = players[0];
	}

	protected virtual void CreateSpectators()
	{
		CrowdManager.manager.SetStandNation(0, playerData[0].trikotName);
		CrowdManager.manager.SetStandNation(1, playerData[1].trikotName);
		CrowdManager.manager.CreateSpectators();
	}

	/// <summary>
	/// Arrows 0 and 1 follow the ball; arrow 2 follows player 1 and shows player 1's flag, arrow 3
	/// follows player 0 and shows player 0's flag.
	/// </summary>
	protected virtual void SetArrows()
	{
		arrowScripts[0].target = ball.transform;
		arrowScripts[1].target = ball.transform;
		arrowScripts[2].target = players[1].transform;
		playerArrows[2].GetComponent<Renderer>().material.mainTexture = playerScript[1].avatarScript.GetFlag();
		arrowScripts[3].target = players[0].transform;
		playerArrows[3].GetComponent<Renderer>().material.mainTexture = playerScript[0].avatarScript.GetFlag();
	}

	/// <summary>
	/// Only switches camera modes and, on End, timing and the save file; subclasses call this first
	/// and then handle their own states.
	/// </summary>
	public virtual void SetState(GameState newState, int para)
	{
		if (newState == GameState.Kickoff || newState == GameState.GoalKick)
		{
			AdWallManager.SetArrowTime(3);
			cameraScript[0].SetMode(CameraMode.Game);
			cameraScript[1].SetMode(CameraMode.Game);
		}
		if (newState == GameState.Goal || newState == GameState.Out)
		{
			cameraScript[0].SetMode(CameraMode.Follow);
			cameraScript[1].SetMode(CameraMode.Follow);
		}
		if (newState == GameState.End)
		{
			cameraScript[0].SetMode(CameraMode.Rotate);
			cameraScript[1].SetMode(CameraMode.Rotate);
			Time.timeScale = 1f;
			AdWallManager.SetArrowTime(0);
			Time.timeScale = 0.7f;
			Time.fixedDeltaTime = 0.01f;
			// Same path PostSave writes, so a finished match leaves no save behind.
			string path = Path.Combine(Application.persistentDataPath, "savegame.dat");
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}

	/// <summary>
	/// Returns nothing; it resets the given player's speedScale to 1.
	/// </summary>
	public virtual void GetSpeedScale(int playerID)
	{
		playerScript[playerID].speedScale = 1f;
	}

	protected virtual void MovePlayers()
	{
		// Both players compute their frame before either newState is copied into state and its
		// transform.
		playerScript[0].ComputeFrame();
		playerScript[1].ComputeFrame();
		for (int i = 0; i < 2; i++)
		{
			players[i].transform.position = playerScript[i].newState.pos;
			playerScript[i].state = playerScript[i].newState;
		}
	}

	public virtual Player GetPlayerScript(int index)
	{
		return playerScript[index];
	}

	protected virtual void RespawnPlayers(int spawn1, int spawn2, int spawnb)
	{
		// A negative index leaves that object where it is; others index into spawns.
		if (spawnb > -1)
		{
			ballScript.Respawn(spawns[spawnb]);
		}
		if (spawn1 > -1)
		{
			playerScript[0].Respawn(spawns[spawn1]);
		}
		if (spawn2 > -1)
		{
			playerScript[1].Respawn(spawns[spawn2]);
		}
	}

	public virtual GameState GetState()
	{
		return state;
	}

	public virtual bool IsPlaying()
	{
		// Goal and Out count as playing along with Playing.
		return state == GameState.Goal || state == GameState.Playing || state == GameState.Out;
	}

	public virtual float getTimeValue(float timeInSeconds)
	{
		// Example: 3 seconds at timeScale 0.5 gives 1.5.
		return timeInSeconds * Time.timeScale;
	}

	public virtual int GetOther(int p)
	{
		// GetOther(0) is 1; any other value gives 0.
		return (p == 0) ? 1 : 0;
	}

	public virtual void PauseGame(bool val)
	{
		pause = val;
	}

	public static void CreateManager(GameObject prefab)
	{
		Instantiate(prefab, Vector3.zero, Quaternion.identity);
	}

	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "Manager.psd", false);
	}

	public virtual void SaveGameToFile()
	{
	}

	public virtual int GetManagerType()
	{
		return managerType;
	}

	public virtual void DrawGUI()
	{
		GUI.skin = GUITools.GetInstance().skin;
		// Sizes follow screen width: at 1280 pixels labels get 32 and boxes, buttons and toggles
		// 38.
		GUI.skin.label.fontSize = Screen.width / 40;
		GUI.skin.box.fontSize = Screen.width / 33;
		GUI.skin.button.fontSize = Screen.width / 33;
		GUI.skin.toggle.fontSize = Screen.width / 33;
		// Name sizes are measured once and kept until StartGame zeroes them; the glyphs are
		// requested first so GetFontsize can measure them.
		if (fontSizes[0] == 0f || fontSizes[1] == 0f)
		{
			GUI.skin.font.RequestCharactersInTexture(playerNames[0] + playerNames[1], Screen.width / 40);
			fontSizes[0] = GUITools.GetFontsize(playerNames[0], 0.11f, Screen.width / 40, Screen.width);
			fontSizes[1] = GUITools.GetFontsize(playerNames[1], 0.11f, Screen.width / 40, Screen.width);
		}
	}

	protected virtual string CreateSaveGame()
	{
		// Fields in order: manager type, both scores, ball position, ball velocity, player 0
		// state, player 1 state, each followed by ';'.
		string text = managerType + ";";
		text += scores[0] + ";" + scores[1] + ";";
		text += Utils.VectorToStr(ball.transform.position) + ";" + Utils.VectorToStr(ballScript.vel) + ";";
		text += playerScript[0].StateToStr() + ";" + playerScript[1].StateToStr() + ";";
		return text;
	}

	protected virtual void PostSave(string save)
	{
		string path = Path.Combine(Application.persistentDataPath, "savegame.dat");
		FileFunctions.WriteFile(path, save, true);
	}

	public virtual bool CheckForWinner() { return false; }
	public virtual void ResetCameras() { }
	public virtual void DrawScore() { }
	public virtual void SetGoalScale(int goalID) { }
	public virtual void AddPoint() { }
	public virtual void PlayAgain() { }
	public virtual void StartTutorial() { }
	public virtual void EndTutorial() { }
	public virtual void EscapeKey() { }
	public virtual void WrongGoal() { }
	public virtual void Retry() { }
	public virtual void NextStage(int next) { }
	public virtual void FixedUpdate() { }
	public virtual void Update() { }
	public virtual void OnDestroy() { }

	public virtual void LoadGame()
	{
		// Reads indices 3 to 6 of SaveGame.save.lines, the positions where CreateSaveGame writes
		// ball position, velocity and the two player states; the ball and players must already
		// exist from StartGame.
		SaveGame.loadedSaveGame = false;
		scores[0] = SaveGame.save.scores[0];
		scores[1] = SaveGame.save.scores[1];
		ball.transform.position = Utils.StrToVector(SaveGame.save.lines[3]);
		ballScript.vel = Utils.StrToVector(SaveGame.save.lines[4]);
		playerScript[0].StrToState(SaveGame.save.lines[5]);
		playerScript[1].StrToState(SaveGame.save.lines[6]);
	}
}
