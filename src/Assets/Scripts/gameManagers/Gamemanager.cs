/*
 * Runs a single-player match against an AI opponent as a state machine of Kickoff, Playing, Goal,
 * Out, GoalKick and End. SetState sets a countdown in `time` when a phase begins, and FixedUpdate
 * counts it down and moves to the next phase when it reaches zero. StartGame resets the match
 * clock and ranking points, restores them from a loaded save if there is one, enters Kickoff and
 * registers DrawGUI for drawing. A goal by player 0 adds ranking points, which a counter animation
 * shows during the Goal phase. End works out the winner, builds the result strings drawn by
 * DrawGUI, and reports the result either to the main menu or to the server.
 */
using System;
using UnityEngine;

[Serializable]
public class Gamemanager : ManagerBaseClass {
	protected float timeLeft;
	protected int winner;
	protected float startTime;
	public GameObject konfettiePrefab;
	private GameObject konfetties;
	private int rankingPoints;//real points
	/// <summary>
	/// Catches up to rankingPoints one point per animation tick, so it can lag behind the real
	/// total during a goal.
	/// </summary>
	private int rankingPointsDSP;//displayed temporary new points
	/// <summary>
	/// Ticks left in the counter animation. It is counted down past zero to -1, and that value
	/// stops the animation.
	/// </summary>
	private int rankingPointsDSPToAdd;
	private float rankingPointsDSPTime;
	private float rankingPointsDSPAniTime;
	private string[] rankingPointsDSPString;
	
	public override void Awake() {
		base.Awake();
		managerType = ManagerType.Game;
		state = GameState.Menu;
	}
	
	public override bool CheckForWinner() {
		// The match ends only after the clock has run out, and only if both the goal difference
		// and the goal target are met. For example, with goals 5 and goalDiff 2, a score of 5:4
		// keeps playing and 6:4 ends the match. Until then Playing continues past the clock.
		return timeLeft <= 0 && Mathf.Abs(scores[0] - scores[1]) >= GameSettings.settings.goalDiff
			&& (scores[0] >= GameSettings.settings.goals || scores[1] >= GameSettings.settings.goals);
	}
	
	public override void LeaveGame() {
		ResetCameras();
		Destroy(konfetties);
		base.LeaveGame();
	}
	
	public override void FixedUpdate() {
		deltaTime = Time.deltaTime;
			switch (state) {
				case GameState.Kickoff:
					time -= deltaTime;
					if(time <= 0)
					SetState(GameState.Playing,0);
					break;
				case GameState.Goal:
					MovePlayers();
					// Starts 0.7 s into the Goal phase. Each tick is about 0.15 s apart, and the
					// first tick is immediate because AniTime starts at 0. For example, with ToAdd
					// 3 the display rises three times, and a fourth tick takes ToAdd to -1.
					if(rankingPointsDSPTime >= 0.7f && rankingPointsDSPToAdd >= 0){
					if(rankingPointsDSPAniTime >= 0.15f) {
						rankingPointsDSPAniTime = 0;
					}
					if(rankingPointsDSPAniTime <= 0) {
						if(rankingPointsDSPToAdd > 0) {
							rankingPointsDSP++;
						}
						rankingPointsDSPToAdd--;
					}
						rankingPointsDSPAniTime += deltaTime;
					}
					rankingPointsDSPTime += deltaTime;
					time -= deltaTime;
					if(time <= 0) {
						// Checked again after the goal pause because the scores were changed on
						// entering Goal.
						if(CheckForWinner()) {
							SetState(GameState.End,0);
						}
						else {
							SetState(GameState.Kickoff,0);
						}
					}
					break;
				case GameState.GoalKick:
					time -= deltaTime;
					if(time <= 0)
					SetState(GameState.Playing,0);
					break;
				case GameState.Out:
					time -= deltaTime;
					if(time <= 0) {
						if(CheckForWinner()) {
							SetState(GameState.End,0);
						}
						else {
							// hasGoalKick was set to the player given when Out began, and it
							// decides which corner GoalKick respawns at.
							SetState(GameState.GoalKick,hasGoalKick);
						}
					}
					break;
				case GameState.Playing:
				if(!pause) {
					MovePlayers();
					// deltaTime is scaled by Time.timeScale, so dividing by it keeps the match
					// clock in real seconds at any game speed.
					timeLeft -= deltaTime/Time.timeScale;
					if(timeLeft < 0)
					timeLeft = 0;
					if(CheckForWinner()) {
						SetState(GameState.End,0);
					}
				}
					break;
				case GameState.End:
					// Real-time countdown from 2 that DrawGUI uses to slide the banner and the
					// results panel in.
					time -= deltaTime/Time.timeScale;
					MovePlayers();
					break;
			}
	}
	
	public override void StartGame() {
		base.StartGame();
		// Real start time, used to report the match duration at End.
		startTime = Time.realtimeSinceStartup;
		// gameSpeed 0 gives 0.5 and gameSpeed 5 gives 1.5.
		Time.timeScale = 0.5f+0.2f*GameSettings.settings.gameSpeed;
		timeLeft = GameSettings.settings.gameTime;
		rankingPointsDSP = 0;
		rankingPoints = 0;
		rankingPointsDSPToAdd = 0;
		// Runs after the resets above so that saved values for timeLeft and rankingPoints override
		// them. It also runs before the players start, so they use the playerData it loads.
		if(SaveGame.loadedSaveGame) {
			LoadGame();
		}
		playerScript[0].StartGame(playerData[0],Player.Human,GameSettings.settings,null);
		// Strength 0 selects TrainKI, and kiStrength 1 is used for it further down. Any other
		// strength indexes aiValues one lower.
		if(GameSettings.settings.kiStrength == 0) {
		playerScript[1].StartGame(playerData[1],Player.NormalAI,GameSettings.settings,typeof(TrainKI)); }
		else {
		playerScript[1].StartGame(playerData[1],Player.NormalAI,GameSettings.settings,typeof(NormalKI)); }
		
		
		CreateSpectators();
		SetArrows();
		arrowScripts[0].enabled = true;
		arrowScripts[2].enabled = true;
		arrowScripts[1].enabled = false;
		arrowScripts[3].enabled = false;
		if(GameSettings.settings.kiStrength == 0) {
		kiStrength = 1; }
		else {
		kiStrength = GameSettings.settings.aiValues[GameSettings.settings.kiStrength-1];//between 1 and max. strength
		}
		SetState(GameState.Kickoff,0);
		functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(DrawGUI));
	}
	
	/// <summary>
	/// base.SetState runs first. The `state` field still holds the old state until the end of this
	/// method, and the Goal and Out cases rely on that.
	/// </summary>
	public override void SetState(GameState newState, int para) {
		base.SetState(newState,para);
		switch (newState) {
		case GameState.Menu:
			ball.transform.position = spawns[9].transform.position;
			break;
		case GameState.Kickoff:
			cameraScript[0].target = players[0];
			RespawnPlayers(1,2,0);//ball middle, player 1 middle, player 2 middle
			time = getTimeValue(kickoffTime);
			playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
			playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
			System.GC.Collect();
			break;
		case GameState.GoalKick:
		cameraScript[0].target = players[0];
			time = getTimeValue(kickoffTime);
			playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
			playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
			if(para == 1)
			RespawnPlayers(7,8,6);//player 1 own corner, player 2 own corner, ball
			else
			RespawnPlayers(4,5,3);//player 1 enemy corner, player 2 enemy corner, ball
			break;
		case GameState.Playing:
			cameraScript[0].PlaySound(0);
			break;
		case GameState.Goal:
		// Goals are ignored unless play was running. Returning here leaves `state` unchanged,
		// although base.SetState has already run.
		if(state != GameState.Playing)
		return;
		// Only player 0 earns ranking points. The pause grows with them so the counter can finish:
		// 4 points give 1.0 + 4 × 0.15 = 1.6 s.
		if(para == 0) {
			rankingPointsDSPTime = 0;
			rankingPointsDSPAniTime = 0;
			rankingPointsDSPToAdd = GameSettings.GetAIPoints();
			rankingPoints += rankingPointsDSPToAdd;
			time = 1.0f+((rankingPointsDSPToAdd)*0.15f);
		}
		else
			time = 0.8f;
			cameraScript[0].target = players[para];
			playerScript[para].avatarScript.SetAnimation(AvatarAni.Win);
			playerScript[GetOther(para)].avatarScript.SetAnimation(AvatarAni.Loose);
			RespawnPlayers(10,11,-1);//player won, player loosed
			CrowdManager.manager.AnimateStand(para,0.2f);// Specs, wich direction
			lastGoal = para;
			hasGoalKick = para;
			cameraScript[0].PlaySound(1);
			// Only indices 0 and 1 change the score. The save is written after every goal.
			if(para == 0 || para == 1) {
				scores[para]++;//the interesting part ;-)
			}
			SaveGameToFile();
		break;
		case GameState.Out:
		if(state != GameState.Playing)
		return;
			// para is the player who gets the goal kick. The other player is shown losing and is
			// followed by the camera.
			int other = GetOther(para);//The player the ball is NOT out
			cameraScript[0].target = players[other];
			playerScript[other].avatarScript.SetAnimation(AvatarAni.Loose);
			playerScript[para].avatarScript.SetAnimation(AvatarAni.Idle);
			playerScript[other].Respawn(spawns[10+other]);
			playerScript[para].Respawn(spawns[10+para]);
			cameraScript[0].PlaySound(2);
			hasGoalKick = para;
			time = 1.2f;
			break;
		case GameState.End:
		// End runs its slide-in timing from 2 down past 0, in real seconds.
		time = 2;
			ResetCameras();
			// winner 2 means a draw. In that case no confetti is spawned and both avatars play
			// Win.
			if(scores[0] > scores[1])
				winner = 0;
			if(scores[0] < scores[1])
				winner = 1;
			if(scores[0] == scores[1])
				winner = 2;
			int loser = GetOther(winner);
			RespawnPlayers(13, 11, 9);//middle, enemy
			if(winner!= 2) {//Only for one won
				// The spawn height drops as the camera distance grows. For example, cameraDistance
				// 9 gives 10 − 20 × 0.3 = 4 units above the winner.
				konfetties = Instantiate(konfettiePrefab, players[winner].transform.position+new Vector3(0,10-((GameSettings.settings.cameraDistance+11)*0.3f),0),Quaternion.identity);
			}
			// Only a winning margin earns points. At 6:4 with 3 AI points the gain is 6, and at
			// 3:5 it is 0.
			int kiPointsGain = Mathf.Max(0, (scores[0]-scores[1])*GameSettings.GetAIPoints());
			rankingPointsDSPString = new string[9];
			rankingPointsDSPString[0] = ManagerBaseClass.playerNames[0]+ " "+scores[0]+":"+scores[1]+" "+"Computer (<color=green>"+GameSettings.GetAIPoints()+"</color>)";
			rankingPointsDSPString[1] = "=";
			rankingPointsDSPString[2] =  "<color=green>"+GameSettings.GetAIPoints()+"</color>";
			rankingPointsDSPString[3] = "*";
			rankingPointsDSPString[4] = "<color=blue>"+kiPointsGain+"</color>";
			rankingPointsDSPString[5] = String.Empty+Mathf.Max(0, scores[0]-scores[1]);
			// Strings 6 and 7 are built before the bonus is added below. String 6 therefore shows
			// the total without the end bonus, and string 7 shows it with the bonus.
			rankingPointsDSPString[6] = "<color=blue>"+rankingPoints+"</color>";
			rankingPointsDSPString[7] = "<color=blue>"+(kiPointsGain + rankingPoints)+"</color> ";
			// Every call to SetState(End, …) in this class passes 0, so the bonus is added here.
			if(para == 0) {
				rankingPoints += kiPointsGain;
				rankingPointsDSPToAdd = kiPointsGain;
				}
			cameraScript[0].target = players[para];
			if(winner < 2) {
				playerScript[winner].avatarScript.SetAnimation(AvatarAni.Win);
				playerScript[loser].avatarScript.SetAnimation(AvatarAni.Loose);
				CrowdManager.manager.AnimateStand(winner, -1f);// Specs, wich direction
			}
			else
			{
				playerScript[0].avatarScript.SetAnimation(AvatarAni.Win);
				playerScript[1].avatarScript.SetAnimation(AvatarAni.Win);
			}
			// When there is no network, the result is recorded locally through the main menu.
			// Otherwise it is sent by a coroutine. Both receive the scores, the AI strength and
			// the real seconds since StartGame.
			if(Application.internetReachability == NetworkReachability.NotReachable) {// no internet access
				MainMenu.GetInstance().AddResult(scores[0], scores[1], GameSettings.settings.kiStrength, Time.realtimeSinceStartup-startTime);
			} else {
				StartCoroutine(PHPStuff.AddAIGameOnServer(scores[0], scores[1], GameSettings.settings.kiStrength, Time.realtimeSinceStartup-startTime));
			}
				break;
		}
		state = newState;
	}
	
	public override void ResetCameras() {
		//Cameraview
					Vector3 angles = cameras[0].transform.eulerAngles;
					angles.z = 0;
					cameras[0].transform.eulerAngles = angles;
					cameras[0].rect = new Rect(0,0,1,1);
	}
	
	public override void DrawGUI() {
		base.DrawGUI();
		if(IsPlaying() || state == GameState.Kickoff) {
			DrawScore();
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.DrawTexture(GUITools.ingameRects[18],GUITools.GetInstance().textures[21],ScaleMode.StretchToFill, true, 5);//INGAME
			if(state == GameState.Goal) {
				// Pulses 0→1→0 over each 0.15 s tick. With a screen width of 800, the font grows
				// from 20 to 26 at the peak.
				float curve = Mathf.Sin(rankingPointsDSPAniTime/0.15f * Mathf.PI);
				GUI.skin.label.fontSize = (int)(Screen.width / (40 - curve * 10));
			}
			GUI.Label(GUITools.ingameRects[19],String.Empty+rankingPointsDSP);//RankingGesamt
			// Resets the font size so the pulse does not affect the labels after it.
			GUI.skin.label.fontSize = Screen.width / 40;
			if(state == GameState.Goal) {
				GUI.DrawTexture(GUITools.GetRect(0.3f,0.2f+Mathf.Sin(time*20)/80,0.4f,0.3f),GUITools.GetInstance().textures[16],ScaleMode.StretchToFill, true, 1);//Goal
				if(lastGoal == 0 && rankingPointsDSPTime > 0.3f) {
					GUI.contentColor = Color.blue;
					// After 0.3 s the "+N" slides from y −0.12 to 0.01 over 0.2 s. The Max hides
					// the final −1 of the counter.
					GUI.Label(GUITools.GetRect(0.07f,Mathf.Lerp(-0.12f,0.01f,Mathf.Clamp01((rankingPointsDSPTime-0.3f)*5)),0.1f,0.12f),"+"+Mathf.Max(rankingPointsDSPToAdd,0));//own Goal
					GUI.contentColor = Color.white;
				}
			}
			else if(state == GameState.Out || (state == GameState.Goal && lastGoal != Player.ownID-1)) {
				// The banner holds at 0.2 until time drops below 1, then drops by 0.7 × (1 −
				// time)², reaching 0.9 at time 0.
				float y = 0.2f;
				if(time < 1)
				y += Mathf.Pow((1-time)*Mathf.Sqrt(0.7f),2);
				GUI.DrawTexture(GUITools.GetRect(0.3f,y,0.4f,0.3f),GUITools.GetInstance().textures[17],ScaleMode.StretchToFill, true, 1);//Out
			}
		}
		else if(state == GameState.End) {
			GUI.skin.label.fontSize = Screen.width / 40;
			GUI.skin.label.fontStyle = FontStyle.Normal;
			if(time <= 0) {
				// The panel is shown once time reaches 0 and slides from y −0.9 to 0.1 over the
				// next second.
				GUI.BeginGroup(GUITools.GetRect(0.2f,0.1f-Mathf.Max(time+1,0),0.6f,0.9f));
				GUI.DrawTexture(GUITools.GetRect(0,0.17f,0.6f,0.4f),GUITools.GetInstance().textures[18],ScaleMode.StretchToFill, true, 5);//Win Background
				GUI.skin.label.alignment = TextAnchor.LowerLeft;
				GUI.Label(GUITools.GetRect(0.03f,0.31f,0.15f,0.06f),Localization.GetText(TextID.GoalScored));
				GUI.skin.label.alignment = TextAnchor.LowerCenter;
				GUI.Label(GUITools.GetRect(0,0.21f,0.6f,0.06f),rankingPointsDSPString[0]);//WE
				GUI.skin.label.alignment = TextAnchor.LowerLeft;
				GUI.Label(GUITools.GetRect(0.22f,0.31f,0.15f,0.06f),String.Empty+scores[0]);//GoalsScored
				GUI.Label(GUITools.GetRect(0.03f,0.38f,0.15f,0.06f),Localization.GetText(TextID.GoalConceded));
				GUI.Label(GUITools.GetRect(0.22f,0.38f,0.15f,0.06f),rankingPointsDSPString[5]);//GoalsConceded
				GUI.Label(GUITools.GetRect(0.33f,0.38f,0.15f,0.06f),rankingPointsDSPString[4]);//GoalsDSPToAdd
				GUI.Label(GUITools.GetRect(0.33f,0.31f,0.15f,0.06f),rankingPointsDSPString[6]);//Points
				GUI.Label(GUITools.GetRect(0.31f,0.38f,0.15f,0.06f),rankingPointsDSPString[1]);//Equal
				GUI.Label(GUITools.GetRect(0.31f,0.31f,0.15f,0.06f),rankingPointsDSPString[1]);//Equal
				GUI.Label(GUITools.GetRect(0.27f,0.38f,0.15f,0.06f),rankingPointsDSPString[2]);//GoalKINormal
				GUI.Label(GUITools.GetRect(0.27f,0.31f,0.15f,0.06f),rankingPointsDSPString[2]);//GoalskiNormal
				GUI.Label(GUITools.GetRect(0.25f,0.31f,0.15f,0.06f),rankingPointsDSPString[3]);//cross
				GUI.Label(GUITools.GetRect(0.25f,0.38f,0.15f,0.06f),rankingPointsDSPString[3]);//cross
				GUI.DrawTexture(GUITools.GetRect(0.31f,0.475f,0.02f,0.06f),GUITools.GetInstance().textures[14],ScaleMode.StretchToFill, true, 5);//star
				GUI.Label(GUITools.GetRect(0.33f,0.475f,0.6f,0.06f),rankingPointsDSPString[7]+Localization.GetText(TextID.Points));//GoalsWeighted
				GUI.skin.label.alignment = TextAnchor.LowerRight;
				GUI.Label(GUITools.GetRect(0.02f,0.475f,0.29f,0.06f),Localization.GetText(TextID.Difference));
				GUI.skin.label.alignment = TextAnchor.LowerLeft;
				// LeaveGame resets the cameras and destroys the confetti before the menu changes.
				if(GUI.Button(GUITools.GetRect(0,0.65f,0.29f,0.14f),Localization.GetText(TextID.NewGame))) {
					LeaveGame();
					MainMenu.GetInstance().SetState(MenuState.GameSelection);
				}
				if(GUI.Button(GUITools.GetRect(0.31f,0.65f,0.29f,0.14f),Localization.GetText(TextID.Statistic))) {
					LeaveGame();
					MainMenu.GetInstance().SetState(MenuState.Statistic);
				}
				
				GUI.EndGroup();
			}
			// The banner starts at y −0.4 when time is 2 and settles at 0.1 once time reaches 1.
			GUI.BeginGroup(GUITools.GetRect(0.2f,0.1f-Mathf.Max((time-1)*0.5f,0),0.6f,0.2f));
			GUI.DrawTexture(GUITools.GetRect(0,0,0.6f,0.2f),GUITools.GetInstance().textures[19],ScaleMode.StretchToFill, true, 1);//Wins
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.fontStyle = FontStyle.Bold;
				if(winner!=2) {
				// Shrinks the font so the winner's name plus "Wins" fits in the 0.36-wide label.
				GUITools.FitFontsize(playerNames[winner]+" "+Localization.GetText(TextID.Wins),0.36f,Screen.width/30,Screen.width);
				GUI.Label(GUITools.GetRect(0.12f,0,0.36f,0.2f),playerNames[winner]+" "+Localization.GetText(TextID.Wins));
				GUI.DrawTexture(GUITools.GetRect(0.02f,0.05f,0.1f,0.1f),playerScript[winner].avatarScript.GetFlag(), ScaleMode.StretchToFill, true, 5);
				GUI.DrawTexture(GUITools.GetRect(0.48f,0.05f,0.1f,0.1f),playerScript[winner].avatarScript.GetFlag(), ScaleMode.StretchToFill, true, 5);
				}
				else 
				GUI.Label(GUITools.GetRect(0.12f,0,0.36f,0.2f),Localization.GetText(TextID.Equal));
			GUI.EndGroup();
		}
	}
	
	public override void DrawScore() {
	//Scoregui
		int winWidth = Screen.width;
		GUI.DrawTexture(GUITools.ingameRects[0],GUITools.GetInstance().textures[15],ScaleMode.StretchToFill, true, 5);//ScoreBackground
		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		GUI.skin.label.fontSize = (int)fontSizes[0];
		GUI.Label(GUITools.ingameRects[1],playerNames[0]);
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.skin.label.fontSize = (int)fontSizes[1];
		GUI.Label(GUITools.ingameRects[2],playerNames[1]);
		GUI.skin.label.fontSize = winWidth/40;
		GUI.DrawTexture(GUITools.ingameRects[3],playerScript[0].avatarScript.GetFlag(), ScaleMode.StretchToFill, true, 5);
		GUI.DrawTexture(GUITools.ingameRects[4],playerScript[1].avatarScript.GetFlag(), ScaleMode.StretchToFill, true, 5);
		GUI.skin.label.fontSize = winWidth/33;
		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(GUITools.ingameRects[5],String.Empty+scores[0]);
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.Label(GUITools.ingameRects[6],String.Empty+scores[1]);
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		GUI.Label(GUITools.ingameRects[7],":");
		// The clock is drawn 10 points smaller than the scores.
		GUI.skin.label.fontSize = GUI.skin.label.fontSize-10;
		// A local copy is clamped so the clock never shows a negative time.
		float timeLeftLocal = timeLeft;
		if(timeLeftLocal <= 0)
		timeLeftLocal = 0;
		GUI.Label(GUITools.ingameRects[8],Utils.ToTimeStr(timeLeftLocal));//time left
		GUI.skin.label.fontStyle = FontStyle.Normal;
	}
	
	public override void SaveGameToFile() {
		string saveGame = CreateSaveGame();
		saveGame += String.Empty+timeLeft+";"+rankingPoints+";";
			
		PostSave(saveGame);//to file
	}
	
	public override void LoadGame() {
		base.LoadGame();
		playerData[0] = PlayerData.LoadXML(GameSettings.settings.avatarNames[0]);
		playerData[1] = PlayerData.LoadXML(GameSettings.settings.avatarNames[1]);
		playerNames[0] = GameSettings.settings.playerName;
		// The displayed name is built from the strength setting, for example "Computer (3)".
		playerNames[1] = "Computer ("+GameSettings.settings.kiStrength+")";
		timeLeft = float.Parse(SaveGame.save.lines[7]);
		rankingPoints = int.Parse(SaveGame.save.lines[8]);
		// The displayed counter starts at the loaded total instead of counting up to it.
		rankingPointsDSP = rankingPoints;
	}
}
