/*
 * Runs a single-player endless mode against an AI opponent. Each point speeds the game up and
 * pushes the player back, and a goal ends the run. FixedUpdate steps a state machine (Kickoff,
 * Playing, Out, GoalKick, Goal, End) through SetState, which places players at spawn indices and
 * loads the shared time countdown. The displayed score lags the real count and ticks up during
 * Playing, and DrawGUI reads that counter and the countdown to animate the HUD and end screen.
 * StartGame must run first because it creates the particles, optionally loads a save, starts both
 * players and calls PlayAgain to reset the run.
 */
using UnityEngine;
using System;

[System.Serializable]
public class EndlessManager : ManagerBaseClass
{
	public GameObject konfettiePrefab;
	GameObject konfetties;
	public GameObject playerParticlesPrefab;
	GameObject playerParticles;
	public GameObject virtualGoalPrefab;
	[HideInInspector]
	GameObject virtualGoal;
	/// <summary>
	/// rankingPoints is the real score. The DSP fields drive the HUD counter, which catches up one
	/// step per 0.15 s animation cycle once 0.7 s of unpaused Playing time have passed.
	/// </summary>
	int rankingPoints;
	int rankingPointsDSP;
	int rankingPointsDSPToAdd;
	float rankingPointsDSPTime;
	float rankingPointsDSPAniTime;
	bool isNewHighscore;
	string[] scoreString;
	float timefactor;
	bool loadedGame;

	/// <summary>
	/// Slot 0 holds the previous best and slot 1 this run's score, both filled when End is entered.
	/// </summary>
	public EndlessManager() { scoreString = new string[2]; }
 
 	public override void Awake()
	{
		base.Awake();
		state = GameState.Menu;
		managerType = (int)GameMode.Endless;
 		virtualGoal = Instantiate(virtualGoalPrefab, new Vector3(45, 10, 0), Quaternion.identity);
 	}
 	
 	public override void AddPoint()
 	{
		CrowdManager.manager.AnimateStand(0, 0.5f);
		// This sets one pending display step rather than adding to the count. The Playing branch
		// moves it into rankingPointsDSP and then drives rankingPointsDSPToAdd to -1, which stops
		// the counter animation.
		rankingPointsDSPToAdd = 1;
		rankingPoints ++;
		// Each point shrinks timefactor by 4%, so the time scale climbs toward 1. From 0.6 the
		// first point gives 0.576 and a scale of 0.424, and the second gives 0.55296 and 0.44704.
		timefactor *= 0.96f;
		Time.timeScale = 1 - timefactor;
		
		int circleHeight = -25;
		Vector3 pos = ball.transform.position; pos.x = circleHeight; ball.transform.position = pos;
		// The player moves 70 units back along x, and anything past -48 is clamped to -46. For
		// example, x = 10 becomes -60 and then -46.
		playerScript[0].state.pos.x = playerScript[0].state.pos.x - 70;
		if(playerScript[0].state.pos.x < -48)
			playerScript[0].state.pos.x = -46;
			
		playerParticles.transform.position = playerScript[0].state.pos;
		playerParticles.GetComponent<ParticleSystem>().Play();
 	}
 	
 	public override void LeaveGame()
 	{
 		if(konfetties != null)
 			Destroy(konfetties);
 			
 		base.LeaveGame();
	}
 
	public override void FixedUpdate()
	{
		deltaTime = Time.deltaTime;
		switch(state)
		{
			case GameState.Kickoff:
				time -= deltaTime;
				if(time <= 0)
					SetState(GameState.Playing, 0);
				break;
			case GameState.Goal:
				MovePlayers();
				time -= deltaTime;
				if(time <= 0)
					SetState(GameState.End, 0);
				break;
			case GameState.GoalKick:
				time -= deltaTime;
				if(time <= 0)
					SetState(GameState.Playing, 0);
				break;
			case GameState.Out:
				time -= deltaTime;
				if(time <= 0)
					SetState(GameState.GoalKick, hasGoalKick);
				break;
			case GameState.Playing:
				if(!pause)
				{
					// At each wrap of rankingPointsDSPAniTime to 0, one pending step is taken.
					// With rankingPointsDSPToAdd = 1 the first wrap adds one to the display and
					// leaves 0, and the next wrap only lowers it to -1, ending the block.
					if(rankingPointsDSPTime >= 0.7f && rankingPointsDSPToAdd >= 0)
					{
						if(rankingPointsDSPAniTime >= 0.15f)
							rankingPointsDSPAniTime = 0;
						
						if(rankingPointsDSPAniTime <= 0)
						{
							if(rankingPointsDSPToAdd > 0)
								rankingPointsDSP ++;
							rankingPointsDSPToAdd --;
						}
						rankingPointsDSPAniTime += deltaTime;
					}
					rankingPointsDSPTime += deltaTime;
					MovePlayers();
				}
				break;
			case GameState.End:
				// Dividing by the time scale keeps the End countdown from slowing with the game's
				// time scale. time keeps falling below zero here because DrawGUI uses the negative
				// range to slide the result panel in.
				time -= deltaTime / Time.timeScale;
				MovePlayers();
				break;
		}
	}
	
	public override void StartGame()
	{
		base.StartGame();
		
		playerParticles = Instantiate(playerParticlesPrefab, Vector3.zero, Quaternion.identity);
		
		loadedGame = false;
		if(SaveGame.loadedSaveGame)
		{
			loadedGame = true;
			LoadGame();
		}
		// Player 0 runs without an AI type while player 1 is driven by NormalKI, and only arrows 0
		// and 2 are shown below.
		playerScript[0].StartGame(ManagerBaseClass.playerData[0], 1, GameSettings.settings, null);
		playerScript[1].StartGame(ManagerBaseClass.playerData[1], 2, GameSettings.settings, typeof(NormalKI));
		CreateSpectators();
		
		SetArrows();
		arrowScripts[0].enabled = true;
		arrowScripts[2].enabled = true;
		arrowScripts[1].enabled = false;
		arrowScripts[3].enabled = false;

		PlayAgain();
		functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(DrawGUI));
	}
	
	public override void PlayAgain()
	{
		if(konfetties != null)
			Destroy(konfetties);
		
		Time.timeScale = 0.4f;
		// This keeps 50 physics steps per real second at the starting scale of 0.4.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
		kiStrength = GameSettings.settings.aiValues[0];
		
		isNewHighscore = false;
		pause = false;

		rankingPointsDSP = 0;
		rankingPoints = 0;
		// loadedGame is cleared here, so the saved score carries into the first run only and Play
		// Again restarts from zero.
		if(loadedGame)
		{
			rankingPointsDSP = SaveGame.save.scores[0];
			rankingPoints = rankingPointsDSP;
			loadedGame = false;
		}
		rankingPointsDSPToAdd = 0;
		timefactor = 0.6f;
		SetState(GameState.Kickoff, 0);
		cameraScript[0].SetMode(CameraMode.Game);
	}
	
	public override void SetState(GameState newState, int para)
	{
		// state is only assigned at the end, so the Goal and Out guards read the previous state.
		// Their early return leaves state unchanged, which ignores a Goal or Out outside Playing.
		base.SetState(newState, para);

		switch (newState)
		{
			case GameState.Menu: ball.transform.position = spawns[9].transform.position;
				break;
			case GameState.Kickoff:
				cameraScript[0].target = players[0];
				RespawnPlayers(1, 2, 0);
				time = getTimeValue(kickoffTime);
				playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
				playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
				GC.Collect();
				break;
			case GameState.GoalKick:
				cameraScript[0].target = players[0];
				time = getTimeValue(kickoffTime);
				playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
				playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
				// para is the hasGoalKick value stored by Out: 1 selects spawns 7, 8 and 6, and
				// any other value selects 4, 5 and 3.
				if (para == 1)
				{
					RespawnPlayers(7, 8, 6);
				}
				else
				{
					RespawnPlayers(4, 5, 3);
				}
				break;
			case GameState.Playing: cameraScript[0].PlaySound(0); break;
			case GameState.Goal:
				if (this.state != GameState.Playing) return;
				
				// After 0.8 s FixedUpdate moves from Goal to End, so any goal finishes the run.
				// The score is saved first.
				time = 0.8f;
				cameraScript[0].target = players[para];
				playerScript[para].avatarScript.SetAnimation(AvatarAni.Win);
				playerScript[GetOther(para)].avatarScript.SetAnimation(AvatarAni.Loose);
				RespawnPlayers(10, 11, -1);
				CrowdManager.manager.AnimateStand(para, 0.2f);
				
				hasGoalKick = para;
				cameraScript[0].PlaySound(1);
				SaveGameToFile();
				break;
			case GameState.Out:
				if (this.state != GameState.Playing) return;
				int other = GetOther(para);
				cameraScript[0].target = players[other];
				playerScript[other].avatarScript.SetAnimation(AvatarAni.Loose);
				playerScript[para].avatarScript.SetAnimation(AvatarAni.Idle);
				
				playerScript[other].Respawn(spawns[10 + other]);
				playerScript[para].Respawn(spawns[10 + para]);
				cameraScript[0].PlaySound(2);
				// Out waits 1.2 s and then enters GoalKick with this player index as para.
				hasGoalKick = para;
				time = 1.2f;
				break;
			case GameState.End:
				isNewHighscore = rankingPoints > GameSettings.settings.endlessHighscore;
				RespawnPlayers(13, 11, 9);
				// The previous best is captured before it may be overwritten below, so the end
				// screen shows old best against new score.
				scoreString[0] = string.Empty + GameSettings.settings.endlessHighscore;
				scoreString[1] = "<color=blue>" + rankingPoints + "</color>";
				if(isNewHighscore)
					GameSettings.settings.endlessHighscore = rankingPoints;
				time = 2;
				cameraScript[0].target = players[0];
				if(isNewHighscore)
				{
					playerScript[0].avatarScript.SetAnimation(AvatarAni.Win);
					CrowdManager.manager.AnimateStand(0, -1);
					// The confetti height drops as camera distance grows. A distance of 9 gives 10
					// - 20 * 0.3 = 4 units above the player.
					konfetties = Instantiate(konfettiePrefab, players[0].transform.position + new Vector3(0, 10 - (GameSettings.settings.cameraDistance+11) * 0.3f, 0), Quaternion.identity);
				}
				else playerScript[0].avatarScript.SetAnimation(AvatarAni.Loose);
				playerScript[1].avatarScript.SetAnimation(AvatarAni.Loose);
				if(Application.internetReachability != NetworkReachability.NotReachable)
					StartCoroutine(PHPStuff.AddHighscoreOnServer());
				break;
		}
		this.state = newState;
	}
	
	public override void DrawGUI()
	{
		base.DrawGUI();
		if(IsPlaying() || state == GameState.Kickoff)
		{
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.DrawTexture(GUITools.ingameRects[18], GUITools.GetInstance().textures[2], ScaleMode.StretchToFill, true, 5);
			// This sine over one 0.15 s cycle enlarges the counter's font mid-step. At the peak
			// the divisor drops from 40 to 30.
			float curve = Mathf.Sin(((rankingPointsDSPAniTime / 0.15f) * Mathf.PI));
			GUI.skin.label.fontSize = (int)(Screen.width / (40 - curve * 10));
			GUI.Label(GUITools.ingameRects[19], string.Empty + rankingPointsDSP);
			GUI.skin.label.fontSize = Screen.width / 40;

			if(state == GameState.Goal)
				GUI.DrawTexture(GUITools.GetRect(0.3f, 0.2f + Mathf.Sin(time*20)/80, 0.4f, 0.3f), GUITools.GetInstance().textures[16], ScaleMode.StretchToFill, true, 1);
			else if(state == GameState.Out)
			{
				// With time starting at 1.2, the banner holds at 0.2 and then, during the last
				// second, moves down by 0.7*(1-time)², reaching 0.9 at time 0.
				float movement = 0.2f;
				if(time < 1)
					movement += Mathf.Pow((1-time) * Mathf.Sqrt(0.7f), 2);
				GUI.DrawTexture(GUITools.GetRect(0.3f, movement, 0.4f, 0.3f), GUITools.GetInstance().textures[17], ScaleMode.StretchToFill, true, 1);
			}
		}
		else if(state == GameState.End)
		{
			GUI.skin.label.fontSize = Screen.width / 40;
			GUI.skin.label.fontStyle = FontStyle.Normal;
			
			if(time <= 0)
			{
				// The result panel appears once time reaches 0 and slides from offset 1 to its
				// rest position as time falls to -1.
				GUI.BeginGroup(GUITools.GetRect(0.2f, 0.1f - Mathf.Max(time + 1, 0), 0.6f, 0.9f));
				GUI.DrawTexture(GUITools.GetRect(0, 0.17f, 0.6f, 0.4f), GUITools.GetInstance().textures[18], ScaleMode.StretchToFill, true, 5);
				GUI.skin.label.alignment = TextAnchor.LowerLeft;

				GUI.skin.label.alignment = TextAnchor.LowerCenter;
				if(isNewHighscore)
					GUI.Label(GUITools.GetRect(0, 0.21f, 0.6f, 0.06f), Localization.GetText(129));
					
				GUI.skin.label.alignment = TextAnchor.LowerLeft;
				GUI.Label(GUITools.GetRect(0.03f, 0.38f, 0.3f, 0.06f), Localization.GetText(127));
				GUI.Label(GUITools.GetRect(0.03f, 0.31f, 0.3f, 0.06f), Localization.GetText(126));

				float height = 0.025f * Screen.width/Screen.height;
				GUI.DrawTexture(GUITools.GetRect(0.25f, 0.385f, 0.025f, height), GUITools.GetInstance().textures[10], ScaleMode.StretchToFill, true, 5);
				GUI.Label(GUITools.GetRect(0.28f, 0.38f, 0.15f, 0.06f), scoreString[0]);
				GUI.DrawTexture(GUITools.GetRect(0.25f, 0.315f, 0.025f, height), GUITools.GetInstance().textures[10], ScaleMode.StretchToFill, true, 5);
				GUI.Label(GUITools.GetRect(0.28f, 0.31f, 0.15f, 0.06f), scoreString[1]);
				
				if(GUI.Button(GUITools.GetRect(0, 0.65f, 0.29f, 0.14f), Localization.GetText(61)))
				{
					LeaveGame();
					MainMenu.GetInstance().SetState(MenuState.GameSelection);
				}
				if(GUI.Button(GUITools.GetRect(0.31f, 0.65f, 0.29f, 0.14f), Localization.GetText(130)))
					PlayAgain();
				GUI.EndGroup();
			}
			// The header starts 0.5 above rest when End sets time to 2 and settles as time reaches
			// 1.
			GUI.BeginGroup(GUITools.GetRect(0.2f, 0.1f - Mathf.Max((time-1) * 0.5f, 0), 0.6f, 0.2f));
			GUI.DrawTexture(GUITools.GetRect(0, 0, 0.6f, 0.2f), GUITools.GetInstance().textures[19], ScaleMode.StretchToFill, true, 1);
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontStyle = FontStyle.Bold;
			GUI.skin.label.fontSize = Screen.width / 30;
			if(isNewHighscore)
				GUI.Label(GUITools.GetRect(0.12f, 0, 0.36f, 0.2f), Localization.GetText(125));
			else
				GUI.Label(GUITools.GetRect(0.12f, 0, 0.36f, 0.2f), Localization.GetText(128));
			GUI.EndGroup();
		}
	}
	
	public override void OnDestroy()
	{
		Destroy(virtualGoal);
	}
	
	public override void SaveGameToFile()
	{
		// scores[0] must be filled before CreateSaveGame serializes it, and LoadGame reads the
		// same slot back.
		scores[0] = rankingPoints;
		string saveString = CreateSaveGame();
		PostSave(saveString);
	}
	
	public override void LoadGame()
	{
		base.LoadGame();
		ManagerBaseClass.playerData[0] = PlayerData.LoadXML(GameSettings.settings.avatarNames[0]);
		ManagerBaseClass.playerData[1] = PlayerData.LoadXML(GameSettings.settings.avatarNames[1]);
		ManagerBaseClass.playerNames[0] = GameSettings.settings.playerName;
		// The opponent's name is built from the configured AI strength, and the score comes from
		// the save, which PlayAgain then copies into the display.
		ManagerBaseClass.playerNames[1] = "Computer (" + GameSettings.settings.kiStrength + ")";
		rankingPoints = SaveGame.save.scores[0];
	}
}
