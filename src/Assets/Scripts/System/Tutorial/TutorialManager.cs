using UnityEngine;

//! Defines the tutorial.
[System.Serializable]
public class TutorialManager : ManagerBaseClass {

	// Members
	private int stage; //!< The current stage.
	private int winner; //!< The index of the winner.
	public int numStages; //!< The number of stages.
	
	// Textures for the areas.
	public Texture[] areaTex; //!< Textures to display different touch areas.

	private float touchAreaTimer; //!< Timer of the touch testing stage.
	private int oldStage; //!< Save the old stage in case of repeating.
	private bool hasPlayers; //!< True if players exist.
	
	[HideInInspector]
	private TutorialLoader loader; //!< Loader for the text.

	//---Methods------------

	/*! 
		@brief Awake is called after all objects are initialized. 
		The tutorial is started.
	*/
	public override void Awake() {
		base.Awake();
		
		managerType = (int)GameMode.Tutorial;
		StartTutorial();
	}

	/*! 
		@brief Start the tutorial. 
		The state is Menu and the text is loaded.
	*/
	public override void StartTutorial()
	{
		state = GameState.Menu;
		stage = 0;
		
		loader = new TutorialLoader();
		loader.LoadTutorial();
		
		// The ID is kept so EndTutorial can remove this GUI callback again.
		functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(DrawGUI));
	}

	/*! 
		@brief Start the game. 
		The state is playing and the slow motion is initialized. 
		The two players are created with their controls. 
		And other initializations.
	*/
	public override void StartGame() {
		base.StartGame();
		
		touchAreaTimer = 0;
		
		Time.timeScale = 0.5f;
		// Scaling the physics step with the time scale keeps the number of fixed steps per real
		// second unchanged. At 0.5, a step of 0.02 becomes 0.01. This multiplies the current
		// value, so each call shrinks it again.
		Time.fixedDeltaTime *= Time.timeScale;	
		
		playerScript[0].StartGame(PlayerData.LoadXML("Germany"), 1, GameSettings.settings, null);
		playerScript[1].StartGame(PlayerData.LoadXML("Sweden"), 2, GameSettings.settings, typeof(DefKI));
		
		SetArrows();
		arrowScripts[0].enabled = true;
		arrowScripts[2].enabled = true;
		arrowScripts[1].enabled = false;
		arrowScripts[3].enabled = false;
		
		kiStrength = GameSettings.settings.aiValues[0];
		
		RespawnPlayers(1, 2, 0);
		
		hasPlayers = true;
	}
	
	//! Ends the tutorial.
	public override void EndTutorial() {
		cameraScript[0].offset = 0;
		
		loader = null;

		GUITools.GetInstance().DeleteGUIFunction(functionID);
		DeletePlayers();
		
		if(GameSettings.settings.playerID == -1)
			MainMenu.GetInstance().SetState(MenuState.EnterPlayername);
		else
			MainMenu.GetInstance().SetState(MenuState.ModeSelection);
			
		GameSettings.settings.firstStart = false;
		GameSettings.SaveXML();
		
		// Stage 0 means StartGame never ran, so there is no game to leave and only the manager is
		// removed.
		if (stage == 0) DestroyManager(); else LeaveGame();
	}

	// Delete players.
	private void DeletePlayers() {
		// hasPlayers is set only by StartGame, so escaping before then skips all cleanup.
		if(!hasPlayers)
			return;
			
		CrowdManager.manager.DeleteSpectators();
		
		playerScript[0].EndGame();
		playerScript[1].EndGame();
				
		Destroy(players[0], 0.1f);
		Destroy(players[1], 0.1f);
		Destroy(ball, 0.1f);
		
		hasPlayers = false;
	}
	
	//! An escape key is pressed.
	public override void EscapeKey() {
		EndTutorial();
	}

	/*! 
		@brief Before the physics step. 
		Progress the game according to the state. 
		Update the countdowns.
	*/
	public override void FixedUpdate() {
		deltaTime = Time.deltaTime;
		
		switch (state) {
			case GameState.Kickoff:
				time -= deltaTime;
				
				if(time <= 0)
					SetState(GameState.Playing, 0);
				
				break;
				
			case GameState.Goal:
				playerScript[0].ComputeFrame();
				playerScript[1].ComputeFrame();
			
				for(int index = 0; index < 2; index++) {
				
					// The transform follows the computed position before newState becomes the
					// current state.
					players[index].transform.position = playerScript[index].newState.pos;
					
					playerScript[index].state = playerScript[index].newState;
				
				}
							
				if(time <= 0) 
					SetState(GameState.Kickoff, 0);
				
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
				if(!pause) { //Progress the phycis.
					playerScript[0].ComputeFrame();
					playerScript[1].ComputeFrame();
				
					for(int index = 0; index < 2; index++) {
				
						players[index].transform.position = playerScript[index].newState.pos;
						
						playerScript[index].state = playerScript[index].newState; //Sets the newState as the current state.
				
					}
				}
				
				// Dividing by the time scale counts real seconds rather than slowed ones. At 0.5,
				// a 0.01 step adds 0.02 to the timer.
				touchAreaTimer += deltaTime/Time.timeScale;
				
				break;
				
			default:
				break;
		}
	}

	/*! 
		@brief Update is called before rendering. 
		Checks for escape key. 
		Updates the state sensitive the player's input.
	*/
	public override void Update() {
		if(Input.GetKeyDown("escape")) { //Escape key.
			EscapeKey();
		} else {
			switch (stage) {
				case 2: //Goal stage.
					if(scores[0] == 1)
						NextStage(stage+1);
					
					if(scores[1] == 1)
						WrongGoal();
					
					break;
					
				case 3: //Touch area stage.
					// In stage 3 the timer also advances here by frame time, in addition to
					// FixedUpdate while Playing.
					touchAreaTimer += Time.deltaTime;
					break;
					
				case 4: //Penalty stage.
					if(scores[0] == 1)
						NextStage(stage+1);
						
					if(scores[1] == 1)
						WrongGoal();
					
					break;
					
				case 6: //Penalty with 2 jumps stage.
					if(scores[0] == 1)
						NextStage(stage+1);
					
					if(scores[1] == 1)
						WrongGoal();
						
					break;
				
				default:
					break;
			}
			
		}
	}

	/*! 
		@brief The other player scored. 
		State and AI changes for the retry.
	*/
	public override void WrongGoal() {
		// The stage must be saved before NextStage(8) overwrites it, because Retry restores it.
		oldStage = stage;
		cameraScript[0].offset = -6;
		
		SetState(GameState.Goal, 0);
		
		NextStage(8);
	}

	/*! 
		@brief Retry a stage. 
		The old state is restored.
	*/
	public override void Retry() {
		cameraScript[0].target = players[0];
		cameraScript[0].offset = 0;
		
		SetState(GameState.Kickoff, 0);
		
		// The stage is restored after the Kickoff transition, so that SetState still runs under
		// retry stage 8.
		stage = oldStage;
	}

	/*! 
		@brief The game progress to the next stage. 
		States are changed according to the stage.
		params next  The new stage.
	*/
	public override void NextStage(int next) {
		// Clearing the scores stops the score checks in Update from firing again on the following
		// frames.
		scores[0] = 0;
		scores[1] = 0;
		
		// Reaching stage 6 ends the tutorial instead of entering it.
		if(next == 6) 
			EndTutorial();
		else {
			// This switch runs on the stage being left, not on the next one. For example, leaving
			// stage 3 prepares the touch-area display shown in stage 4.
			switch(stage) {
				case 0: //Start stage.
					StartGame();
					break;
					
				case 1: //Movement stage.
					cameraScript[0].target = players[0];
					
					SetState(GameState.Kickoff, 0);
					break;
					
				case 2: //Goal stage.
					cameraScript[0].offset = -6;
					
					SetState(GameState.Goal, 0);
					break;
					
				case 3: //Touch area stage.
					// The timer starts at minus the kickoff duration, so the countdown is not
					// counted. The areas in stage 4 then stay up for 5 seconds of play.
					touchAreaTimer = -getTimeValue(kickoffTime);
					
					cameraScript[0].offset = 0;
				
					ManagerBaseClass.manager.kiStrength = GameSettings.settings.aiValues[0];
					
					playerScript[1].ChangeKI(typeof(NormalKI));
					
					SetState(GameState.Kickoff, 0);
					break;
					
				case 4: //Penalty stage.
					cameraScript[0].offset = -6;
					
					SetState(GameState.Goal, 0);
					break;
					
				case 5: //Penalty without one jump stage.
					cameraScript[0].offset = 0;
					
					playerScript[1].ChangeKI(typeof(NormalKI));
					
					SetState(GameState.Kickoff, 0);
					break;
					
				case 6: //Penalty with 2 jumps stage.
					cameraScript[0].offset = -6;
					
					SetState(GameState.Goal, 0);
					break;
			}
			
			stage = next;
		}
	}

	/*! 
		@brief Changes the state. 
		Play the animation and update the state.
		@param newState  New state.
		@param para  Additional parameter for the transition checking.
	*/
	public override void SetState(GameState newState, int para) {
		base.SetState(newState, para);
		
		switch (newState) {
			case GameState.Kickoff: //A new round begins.
				cameraScript[0].target = players[0];
				
				RespawnPlayers(1, 2, 0);
				
				time = getTimeValue(kickoffTime);
				
				playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
				playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
				
				break;
				
			case GameState.GoalKick: //A new round begins.
				cameraScript[0].target = players[0];
				
				time = getTimeValue(kickoffTime);
				
				playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
				playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
			
				// para comes from hasGoalKick, so the side that caused the Out picks the spawn
				// set.
				if(para == 1)
					RespawnPlayers(7, 8, 6);
				else
					RespawnPlayers(4, 5, 3);
					
				break;
				
			case GameState.Playing: //Only the sound.
				cameraScript[0].PlaySound(0);
			
				break;
				
			case GameState.Goal: //A goal by a player.
				// A goal counts only during play. The early return also skips the state assignment
				// at the end.
				if(state != GameState.Playing)
					return;
				
				cameraScript[0].target = players[para];
				
				playerScript[para].avatarScript.SetAnimation(AvatarAni.Win);
				playerScript[GetOther(para)].avatarScript.SetAnimation(AvatarAni.Loose);
				
				RespawnPlayers(10, 11, -1);
				
				CrowdManager.manager.AnimateStand(para, 0.2f);
				
				lastGoal = para;
				hasGoalKick = para;
				
				cameraScript[0].PlaySound(1);
				
				time = 1.2f;
				
				// Only the two player indices get a score.
				if(para == 0 || para == 1)
					scores[para] = scores[para]+1;
				
				break;
				
			case GameState.Out: //Ball outside the playground.
				// Like a goal, Out is accepted only during play and otherwise leaves the state
				// unchanged.
				if(state != GameState.Playing)
					return;
				
				int other = GetOther(para);
				cameraScript[0].target = players[other];
				
				playerScript[other].avatarScript.SetAnimation(AvatarAni.Loose);
				playerScript[para].avatarScript.SetAnimation(AvatarAni.Idle);
				
				// Spawn points 10 and 11 belong to players 0 and 1.
				playerScript[other].Respawn(spawns[10+other]);
				playerScript[para].Respawn(spawns[10+para]);
								
				cameraScript[0].PlaySound(2);
				
				hasGoalKick = para;
				
				time = 1.2f;						
				break;	
				
			case GameState.End: //The game is over.
				if(scores[0] > scores[1])
					winner = 0;
					
				if(scores[0] < scores[1])
					winner = 1;
					
				if(scores[0] == scores[1])
					winner = 2;
					
				int loser = GetOther(winner);
				
				RespawnPlayers(13, 14, 12);
				
				if(winner<2) {
					playerScript[winner].avatarScript.SetAnimation(AvatarAni.Win);
					playerScript[loser].avatarScript.SetAnimation(AvatarAni.Loose);
											
					CrowdManager.manager.AnimateStand(winner, (-1));
				} else {
					playerScript[0].avatarScript.SetAnimation(AvatarAni.Loose);
					playerScript[1].avatarScript.SetAnimation(AvatarAni.Loose);
				}
				
				break;
		}
		
		state = newState;
		
	}

	// Draw the mobile control areas for the jump and the run.
	private void DrawAreas() {
		float runline  = GUITools.GetRunline(false);
		float jumpline = GUITools.GetJumpline(false);
		
		// The jump band is the bottom jumpline of the height, split into two halves. Above it, run
		// columns of width runline flank a middle of 1-2*runline; a runline of 0.2 leaves 0.6.
		GUI.DrawTexture(GUITools.GetRect(0, 1.0f-jumpline, 0.5f, jumpline), areaTex[0]);
		GUI.DrawTexture(GUITools.GetRect(0.5f, 1.0f-jumpline, 0.5f, jumpline), areaTex[1]);
		GUI.DrawTexture(GUITools.GetRect(0, 0, runline, 1.0f-jumpline), areaTex[2]);
		GUI.DrawTexture(GUITools.GetRect(runline, 0, 1.0f-2*runline, 1.0f-jumpline), areaTex[3]);
		GUI.DrawTexture(GUITools.GetRect(1.0f-runline, 0, runline, 1.0f-jumpline), areaTex[4]);
	}

	/*! 
		@brief GUI drawing. 
		- Choose the correct text for the current stage. <br>
		- Draw the mobile control areas.
	*/
	public override void DrawGUI() {
		// Tutorial stages and loader text indices differ. Stage 3 shows text 2, stage 5 text 3,
		// stage 7 text 5 and stage 8 text 4. A true result from DrawStage advances the stage.
		switch(stage) {
			case 0:
				if(loader.DrawStage(0))
					NextStage(stage+1);
					
				break;
				
			case 1:
				if(loader.DrawStage(1))
					NextStage(stage+1);
				 
				break;
				
			case 2:
				DrawAreas();
				break;
				
			case 3:
				if(loader.DrawStage(2))
					NextStage(stage+1);
				
				break;
				
			case 4:
				// The timer is in real seconds, counting from the end of the kickoff.
				if(touchAreaTimer >= 5) //Show the areas for 5 seconds.
					break;
				
				DrawAreas();
				break;
				
			case 5:
				if(loader.DrawStage(3))
					NextStage(stage+1);
				
				break;
				
			case 7:
				if(loader.DrawStage(5))
					NextStage(9);
				
				break;
				
			case 8:
				if(loader.DrawStage(4))
					Retry();
				
				break;
		}
	}
	

}
