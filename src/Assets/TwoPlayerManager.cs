/*
 * Runs a two-player split-screen match on top of ManagerBaseClass. StartGame sets the time scale,
 * match clock, players, arrows, rotated cameras and GUI matrices, then enters Kickoff. FixedUpdate
 * runs a state machine: the timed states count `time` down and move on through SetState, while
 * Playing slows the leading player, moves players and runs the match clock. SetState does each
 * state's setup before storing the new state, so inside it `state` still holds the previous one.
 * DrawGUI draws the scoreboard once per screen half through rotated matrices, and a results panel
 * at End.
 */
using UnityEngine;

[System.Serializable]
public class TwoPlayerManager : ManagerBaseClass{

	/// <summary>
	/// Four counters reset in StartGame: indexes 0-1 are raised on goals the other player last
	/// touched, 2-3 on Out for that player. Not written to the save.
	/// </summary>
	protected int[] stats;
	/// <summary>
	/// Match clock counted in unscaled seconds, clamped at zero while Playing.
	/// </summary>
	protected float timeLeft;
	/// <summary>
	/// 0 or 1 for a player, 2 for a draw; set on entering End.
	/// </summary>
	protected int winner;
	/// <summary>
	/// One GUI matrix per screen half, built in StartGame and cleared in LeaveGame.
	/// </summary>
	protected Matrix4x4[] guiMat;
	public GameObject konfettiePrefab;
	private GameObject konfetties;

	public TwoPlayerManager(){
		stats = new int[4];
	}
		
	//-----UnityFunctions-----
	
	public override void Awake(){
		base.Awake();
		state = GameState.Menu;
		managerType = (int)GameMode.TwoPlayer;
	}
	
	//-----GameFunctions-----   
	
	public override void SetGoalScale(int goalID){
		int diff;
		// Negative or zero when this goal's player is ahead or level. Example: handicap 0.5,
		// scores 3:1, goal 0 gives diff -2, scale 0.7-0.3*(-1-1)=1.3; a tie gives 1.0.
		diff = goalID == 0 ? scores[1] - scores[0] : scores[0] - scores[1];
		// A trailing player's goal keeps whatever scale it already has.
		if (diff>0) return;
		goalScripts[goalID].SetScale(0.7f - 0.3f * (-1+GameSettings.settings.goalHandicap * diff));
	}
	
	public override void GetSpeedScale(int playerID){
		float diff;
		
		// Positive only for the player who is ahead.
		diff = playerID == 0 ? scores[0] - scores[1] : scores[1] - scores[0];
		if (diff<=0){
			playerScript[playerID].speedScale = 1;
		} else {
			// Shrinks toward 0.1 as the lead grows. Example: handicap 0.5, lead 2 gives
			// 0.1+0.9/2=0.55.
			playerScript[playerID].speedScale = 0.1f + 0.9f / (1 + GameSettings.settings.speedHandicap * diff);
		}
	}
	
	public override bool CheckForWinner(){
		// The clock must have run out, the goal gap must reach goalDiffMulti and one player must
		// reach goalsMulti. Until all three hold, play continues past zero time.
		return !(timeLeft>0) && Mathf.Abs(scores[0] - scores[1]) >= GameSettings.settings.goalDiffMulti && (scores[0] >= GameSettings.settings.goalsMulti || scores[1] >= GameSettings.settings.goalsMulti);
	}
	
	public override void LeaveGame(){
		// Recomputes both goal scales from the current scores before the base class tears the
		// match down.
		SetGoalScale(0);
		SetGoalScale(1);
		ResetCameras();
		Destroy(konfetties);
		guiMat = null;
		base.LeaveGame();
	}
	
	public override void FixedUpdate(){
		deltaTime = Time.deltaTime;
		switch (state){
			// Kickoff and GoalKick only wait. Goal, End and Playing also move players.
			case GameState.Kickoff:
				time -= deltaTime;
				if (time <= 0){
					SetState(GameState.Playing, 0);
				}
				break;
			case GameState.Goal:
				MovePlayers();
				time -= deltaTime;
				if (time <=0){
					// A winner is only checked once the goal pause ends, so the final goal's
					// celebration still plays.
					if (CheckForWinner()) SetState(GameState.End, 0); else SetState(GameState.Kickoff, 0);
				}
				break;
			case GameState.GoalKick:
				time -= deltaTime;
				if (time <=0) SetState(GameState.Playing, 0);
				break;
			case GameState.Out:
				time -= deltaTime;
				if (time <=0){
					// hasGoalKick was set when Out was entered and picks the GoalKick spawn set.
					if (CheckForWinner()) SetState(GameState.End, 0); else SetState(GameState.GoalKick, hasGoalKick);
				}
				break;
			case GameState.Playing:
				if (!pause){
					GetSpeedScale(0);
					GetSpeedScale(1);
					MovePlayers();
					// Dividing by the time scale turns the scaled step back into real seconds, so
					// the clock runs the same at any game speed.
					timeLeft -= deltaTime / Time.timeScale;
					if (timeLeft < 0) timeLeft = 0;
					if (CheckForWinner()) SetState(GameState.End, 0);
				}
				break;
			case GameState.End:
				time-=deltaTime/ Time.timeScale;
				MovePlayers();
				break;
		}
	}
	
	public override void StartGame(){
		base.StartGame();
		
		// Example: gameSpeedMulti 2 gives 0.9.
		Time.timeScale = 0.5f + 0.2f * GameSettings.settings.gameSpeedMulti;
		timeLeft = GameSettings.settings.gameTimeMulti;
		// Runs before the players start so saved player data and the saved clock replace the
		// defaults set above.
		if (SaveGame.loadedSaveGame) LoadGame();
		
		playerScript[0].StartGame(playerData[0],1,GameSettings.settings,null);
		playerScript[1].StartGame(playerData[1],2,GameSettings.settings,null);
		CreateSpectators();
		
		SetArrows();
		arrowScripts[0].enabled = true;
		arrowScripts[2].enabled = true;
		arrowScripts[1].enabled = true;
		arrowScripts[3].enabled = true;
		
		// Cleared after LoadGame, so a resumed match starts its stats at zero.
		for (int i=0;i<4;i++) stats[i] = 0;
		
		SetGoalScale(0);
		SetGoalScale(1);
		
		// Rolls the two cameras by +90 and -90 degrees so each player sees the field turned toward
		// their own side of the screen.
		Vector3 angles = cameras[0].transform.eulerAngles;
		angles.z = 90;
		cameras[0].transform.eulerAngles = angles;
		angles = cameras[1].transform.eulerAngles;
		angles.z = -90;
		cameras[1].transform.eulerAngles = angles;
		
		arrowScripts[0].mode = ArrowMode.negY;
		arrowScripts[1].mode = ArrowMode.Y;
		arrowScripts[2].mode = ArrowMode.negY;
		arrowScripts[3].mode = ArrowMode.Y;
		cameras[1].enabled = true;
		// Camera 0 takes the left half of the screen.
		cameras[0].rect = new Rect(0,0,0.5f,1);
		cameraScript[1].target = players[1];
		cameraScript[1].enabled = true;
	

		guiMat = new Matrix4x4 [2];
		// Each matrix moves the GUI origin to the middle of the top or bottom edge and turns it to
		// match its camera, so DrawScore's layout lands upright in each half.
		guiMat[1] = Matrix4x4.TRS(new Vector3(Screen.width*0.5f, Screen.height,0),Quaternion.Euler(0,0,-90), new Vector3(1,1,1));
		guiMat[0] = Matrix4x4.TRS(new Vector3(Screen.width*0.5f, 0,0),Quaternion.Euler(0,0,90), new Vector3(1,1,1));
		
		SetState(GameState.Kickoff, 0);
		// DrawGUI is registered once per match. The returned id is kept in functionID.
		functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(DrawGUI));
	}

	public override void SetState(GameState newState, int para){
		// Base runs first; `state` is only updated at the end, after the per-state setup.
		base.SetState(newState,para);
		switch (newState){
			case GameState.Menu:
				ball.transform.position = spawns[9].transform.position;
				break;
			case GameState.Kickoff:
				RespawnPlayers(1,2,0);
				time = getTimeValue(kickoffTime);
				playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
				playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
				
				// On a tie the larger goal is recomputed, which sets it back to 1.0.
				if (GameSettings.settings.goalHandicap != 0){
					if (scores[0] > scores[1]) SetGoalScale(0);
					if (scores[1] > scores[0]) SetGoalScale(1);
					if (scores[1] == scores[0]){
						if (goalScripts[0].scale > goalScripts[1].scale) SetGoalScale(0); else SetGoalScale(1);
					}
				}
				System.GC.Collect();
				break;
			case GameState.GoalKick:
				time = getTimeValue(kickoffTime);
				playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
				playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
				if (para == 1){
					RespawnPlayers(7,8,6);
				} else {
					RespawnPlayers(4,5,3);
				}
				break;
				
			case GameState.Playing:
				cameraScript[0].PlaySound(0);
				break;
			case GameState.Goal:
				// Goal and Out are ignored unless the match is currently in Playing, so a second
				// trigger during a pause does not count twice. Returning here also leaves `state`
				// unchanged.
				if (state != GameState.Playing) return;
				time = 1.2f;
				playerScript[para].avatarScript.SetAnimation(AvatarAni.Win);
				playerScript[GetOther(para)].avatarScript.SetAnimation(AvatarAni.Loose);
				RespawnPlayers(10,11,-1);
				CrowdManager.manager.AnimateStand(para,0.2f);
				lastGoal = para;
				hasGoalKick = para;
				cameraScript[0].PlaySound(1);
				if (para == 0 || para == 1) {
					scores[para]++;
					// The extra stat goes to the player who touched the ball last, and only when
					// that is not the scorer.
					if (ballScript.lastTouchedBy != para){
						stats[ballScript.lastTouchedBy]++;
					}
				}
				// The match is saved after every counted goal.
				SaveGameToFile();
				break;
			case GameState.Out:
				if (state != GameState.Playing) return;
				// para is the player who gets the goal kick. The other player plays the losing
				// animation and both are put back on their spawns.
				int other = GetOther(para);
				playerScript[other].avatarScript.SetAnimation(AvatarAni.Loose);
				playerScript[para].avatarScript.SetAnimation(AvatarAni.Idle);
				playerScript[other].Respawn(spawns[10+other]);
				playerScript[para].Respawn(spawns[10+para]);
				cameraScript[0].PlaySound(2);
				hasGoalKick = para;
				stats[para+2]++;
				time = 1.2f;
				break;
			case GameState.End:
				time=2;
				ResetCameras();
				if (scores[0] > scores[1]) winner = 0;
				if (scores[0] < scores[1]) winner = 1;
				if (scores[0] == scores[1]) winner = 2;
				// On a draw camera 0 keeps its target and no confetti is spawned.
				if (winner != 2) cameraScript[0].target = players[winner];
				int loser = GetOther(winner);
				RespawnPlayers(13,11,9);
				// The confetti height drops as cameraDistance grows. Example: distance 9 gives
				// 10-20*0.3=4 above the winner.
				if (winner != 2) konfetties = Instantiate(konfettiePrefab, players[winner].transform.position+new Vector3(0,10 -(GameSettings.settings.cameraDistance + 11)*0.3f,0),Quaternion.identity);
				if (winner < 2){
					playerScript[winner].avatarScript.SetAnimation(AvatarAni.Win);
					playerScript[loser].avatarScript.SetAnimation(AvatarAni.Loose);
					CrowdManager.manager.AnimateStand(winner,-1);
				} else {
					playerScript[0].avatarScript.SetAnimation(AvatarAni.Loose);
					playerScript[1].avatarScript.SetAnimation(AvatarAni.Loose);
				}
				// Reports 1 when the winning player's index plus one equals Player.ownID,
				// otherwise -1.
				if (winner+1 == Player.ownID) StartCoroutine(PHPStuff.AddGameOnServer(1)); else StartCoroutine(PHPStuff.AddGameOnServer(-1));
				break;
		}
		state = newState;
	}
	
	/// <summary>
	/// Undoes the split screen: one full-screen camera, no roll, arrows back to X mode.
	/// </summary>
	public override void ResetCameras(){
		cameras[1].enabled = false;
		cameraScript[1].enabled = false;

		for (int i=0;i<4;i++) arrowScripts[i].mode = ArrowMode.X;

		Vector3 angles = cameras[1].transform.eulerAngles;
		angles.z = 0;
		cameras[1].transform.eulerAngles = angles;
		angles = cameras[0].transform.eulerAngles;
		angles.z = 0;
		cameras[0].transform.eulerAngles = angles;
		cameras[0].rect = new Rect(0,0,1,1);

	}
	
	//------GUIFunctions------
	
	public override void DrawGUI(){
		base.DrawGUI();
		
		if (IsPlaying() || state == GameState.Kickoff){
			GUI.DrawTexture(GUITools.GetRect(0.498f,0,0.004f,1),GUITools.GetInstance().textures[20],ScaleMode.StretchToFill,true);
			
			// Draws the same scoreboard twice, once in each rotated half.
			GUI.matrix = guiMat[0];
			DrawScore();
			GUI.matrix = guiMat[1];
			DrawScore();
			
			if (state == GameState.Goal){
				GUI.matrix = guiMat[lastGoal];
				// The goal banner appears in the scorer's half and wobbles with time.
				GUI.DrawTexture(GUITools.GetRectRotated(0.2f,0.2f + Mathf.Sin(time*20)/80,0.6f,0.4f),GUITools.GetInstance().textures[16],ScaleMode.StretchToFill,true,1);
			}else if (state == GameState.Out || (state == GameState.Goal && lastGoal != Player.ownID-1)){
			   	GUI.matrix = guiMat[1-hasGoalKick]; 
				float push = 0.2f;
				// Slides the banner away during the last second: push=0.2+0.7*(1-time)^2, reaching
				// 0.9 at time 0.
				if (time < 1) push += Mathf.Pow((1-time)*Mathf.Sqrt(0.7f),2);
				GUI.DrawTexture(GUITools.GetRectRotated(0.2f,push,0.6f,0.4f),GUITools.GetInstance().textures[17],ScaleMode.StretchToFill,true,1);
			}
			
			// Restores the identity matrix so later GUI calls are not drawn rotated.
			GUI.matrix = Matrix4x4.identity;

			
		} else if (state == GameState.End){
			GUI.skin.label.fontSize = Screen.width / 40;
			GUI.skin.label.fontStyle = FontStyle.Normal;

			// End counts `time` down from 2. The banner slides in during the first second, and
			// once time reaches 0 the results panel drops from y -0.9 to 0.1 over the next second.
			if (time <= 0){
				GUI.BeginGroup(GUITools.GetRect(0.2f, 0.1f - Mathf.Max(time+1,0),0.6f,0.9f));
				GUI.DrawTexture(GUITools.GetRect(0,0.17f,0.6f,0.4f),GUITools.GetInstance().textures[18],ScaleMode.StretchToFill,true,5f);
				GUI.skin.label.alignment = TextAnchor.LowerLeft;
				GUI.Label(GUITools.GetRect(0.03f,0.23f,0.15f,0.05f),Localization.GetText(57));
				for (int i=0;i<2;i++){
					// Shrinks the font until the name fits the column. The size is reset after the
					// loop.
					GUITools.FitFontsize(playerNames[i],0.15f,Screen.width/40,Screen.width);
					GUI.Label(GUITools.GetRect(0.03f,0.31f + 0.07f*i,0.15f,0.06f),playerNames[i]);
				}
				GUI.skin.label.fontSize = Screen.width / 40;

				GUI.Label(GUITools.GetRect(0.22f,0.23f,0.15f,0.05f),Localization.GetText(58));
				for (int i=0;i<2;i++) GUI.Label(GUITools.GetRect(0.22f,0.31f + 0.07f*i,0.15f,0.06f),""+scores[i]);
				GUI.Label(GUITools.GetRect(0.345f,0.23f,0.15f,0.05f),Localization.GetText(59));
				for (int i=0;i<2;i++) GUI.Label(GUITools.GetRect(0.345f,0.31f + 0.07f*i,0.15f,0.06f),""+stats[i]);
				GUI.Label(GUITools.GetRect(0.47f,0.23f,0.15f,0.05f),Localization.GetText(60));
				for (int i=0;i<2;i++) GUI.Label(GUITools.GetRect(0.47f,0.31f + 0.07f*i,0.15f,0.06f),""+stats[i+2]);

				if (GUI.Button(GUITools.GetRect(0,0.65f,0.6f,0.14f),Localization.GetText(61))){
					// Leaves the match before the menu changes state.
					LeaveGame();
					MainMenu.GetInstance().SetState(MenuState.GameSelection);
				}
				GUI.EndGroup();
			}
			GUI.BeginGroup(GUITools.GetRect(0.2f, 0.1f - Mathf.Max((time-1)*0.5f,0),0.6f,0.2f));
			GUI.DrawTexture(GUITools.GetRect(0,0,0.6f,0.2f),GUITools.GetInstance().textures[19],ScaleMode.StretchToFill,true,1);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontStyle = FontStyle.Bold;
			if (winner != 2) {
				
				GUITools.FitFontsize(playerNames[winner] + " " + Localization.GetText(62),0.36f,Screen.width/30,Screen.width);
				GUI.Label(GUITools.GetRect(0.12f,0,0.36f,0.2f),playerNames[winner] + " " + Localization.GetText(62));
				GUI.DrawTexture(GUITools.GetRect(0.02f,0.05f,0.1f,0.1f),playerScript[winner].avatarScript.GetFlag(),ScaleMode.StretchToFill,true,5f);
				GUI.DrawTexture(GUITools.GetRect(0.48f,0.05f,0.1f,0.1f),playerScript[winner].avatarScript.GetFlag(),ScaleMode.StretchToFill,true,5f);
				
			} else GUI.Label(GUITools.GetRect(0.12f,0,0.36f,0.2f),Localization.GetText(56));
			GUI.EndGroup();
		}
	}

	public override void DrawScore(){
		// Font scale from the aspect ratio of one screen half. Example: 1920x1080 gives
		// 960/1080*0.9=0.8.
		float multi = (Screen.width*0.5f)/Screen.height*0.9f;
		
		GUI.DrawTexture(GUITools.ingameRects[9],GUITools.GetInstance().textures[15],ScaleMode.StretchToFill,true,5f);
		
		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		GUI.skin.label.fontSize = (int)fontSizes[0];
		GUI.Label(GUITools.ingameRects[10],playerNames[0]);	
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.skin.label.fontSize = (int)fontSizes[1];
		GUI.Label(GUITools.ingameRects[11],playerNames[1]);
		GUI.skin.label.fontSize = (int)((Screen.width / 40)*multi);
		
		GUI.DrawTexture(GUITools.ingameRects[12],playerScript[0].avatarScript.GetFlag(),ScaleMode.StretchToFill,true,5f);		
		GUI.DrawTexture(GUITools.ingameRects[13],playerScript[1].avatarScript.GetFlag(),ScaleMode.StretchToFill,true,5f);
		
		GUI.skin.label.fontSize = (int)((Screen.width / 33) *multi);
		GUI.skin.label.alignment = TextAnchor.MiddleRight;

		GUI.Label(GUITools.ingameRects[14],""+scores[0]);
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.Label(GUITools.ingameRects[15],""+scores[1]);
		
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(GUITools.ingameRects[16],":");
		
		// The clock uses the score font size minus 10*multi.
		GUI.skin.label.fontSize = (int)(GUI.skin.label.fontSize - (10*multi));
		float timeLeftLocal = timeLeft;
		if (timeLeftLocal < 0) timeLeftLocal = 0;
		GUI.Label(GUITools.ingameRects[17],Utils.ToTimeStr(timeLeftLocal));
		
		GUI.skin.label.fontStyle = FontStyle.Normal;
	}

	public override void SaveGameToFile(){
		string saveGame = base.CreateSaveGame();
		// The clock is added after the base save data.
		saveGame+=timeLeft+";";
		base.PostSave(saveGame);
	}
	
	public override void LoadGame(){
		base.LoadGame();

		// Player data is reloaded from the avatar names in the settings, and the display names are
		// reset to fixed labels.
		playerData[0] = PlayerData.LoadXML(GameSettings.settings.avatarNames[0]);
		playerData[1] = PlayerData.LoadXML(GameSettings.settings.avatarNames[1]);

		playerNames[0] = "Player 1";
		playerNames[1] = "Player 2";
		
		// Replaces the timeLeft that StartGame read from the settings.
		timeLeft = float.Parse(SaveGame.save.lines[7]);
	}
}
