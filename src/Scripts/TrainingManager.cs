/*
 * Training mode: player 0 practises while player 1, given the TrainKI type, is kept at (-80, 0,
 * 0). FixedUpdate counts down time in the timed states and moves to the next state through
 * SetState. SetState runs the base camera logic, then respawns players, restarts the timer and
 * records the new state last.
 */
using System;
using UnityEngine;

[Serializable]
public class TrainingManager : ManagerBaseClass
{
	/// <summary>
	/// Five textures, drawn by DrawGUI in index order: left and right halves of the bottom band,
	/// then the left, middle and right columns above it.
	/// </summary>
	public Texture[] areaTex;

	public override void Awake()
	{
		base.Awake();
		state = GameState.Menu;
	}

	public override void LeaveGame()
	{
		base.LeaveGame();
	}

	public override void FixedUpdate()
	{
		deltaTime = Time.deltaTime;
		if (state == GameState.Kickoff)
		{
			time -= deltaTime;
			// Once time reaches zero or less, play starts.
			if (!(time > 0f))
			{
				SetState(GameState.Playing, 0);
			}
		}
		else if (state == GameState.Goal)
		{
			MovePlayers();
			time -= deltaTime;
			// Goal and Out set time to 0.01, so after one step a goal restarts with Kickoff and an
			// out ball leads to GoalKick for the stored side.
			if (!(time > 0f))
			{
				SetState(GameState.Kickoff, 0);
			}
		}
		else if (state == GameState.GoalKick)
		{
			time -= deltaTime;
			if (!(time > 0f))
			{
				SetState(GameState.Playing, 0);
			}
		}
		else if (state == GameState.Out)
		{
			time -= deltaTime;
			if (!(time > 0f))
			{
				SetState(GameState.GoalKick, hasGoalKick);
			}
		}
		else if (state == GameState.Playing)
		{
			// Player 1's position is pinned again every step before players move.
			playerScript[1].state.pos = new Vector3(-80f, 0f, 0f);
			if (!pause)
			{
				MovePlayers();
			}
		}
		else if (state == GameState.End)
		{
			time -= deltaTime / Time.timeScale;
			MovePlayers();
		}
	}

	protected override void RespawnPlayers(int spawn1, int spawn2, int spawnb)
	{
		base.RespawnPlayers(spawn1, spawn2, spawnb);
		// Player 1 is put back off the field after each respawn, both in its state and its
		// transform.
		playerScript[1].state.pos = new Vector3(-80f, 0f, 0f);
		players[1].transform.position = new Vector3(-80f, 0f, 0f);
	}

	public override void StartGame()
	{
		base.StartGame();
		// Speed setting 0 gives timeScale 0.5 and each step adds 0.2, so setting 2 gives 0.9.
		Time.timeScale = 0.5f + 0.2f * GameSettings.settings.trainingSpeed;
		players[1].transform.position = new Vector3(-80f, 0f, 0f);
		playerScript[0].StartGame(playerData[0], 1, GameSettings.settings, null);
		playerScript[1].StartGame(playerData[1], 2, GameSettings.settings, typeof(TrainKI));
		SetArrows();
		// Only ball arrow 0 is shown in training.
		arrowScripts[0].enabled = true;
		arrowScripts[2].enabled = false;
		arrowScripts[1].enabled = false;
		arrowScripts[3].enabled = false;
		SetState(GameState.Kickoff, 0);
		functionID = GUITools.GetInstance().AddGUIFunction(new GUIFunctionCallable(DrawGUI));
	}

	public override void SetState(GameState newState, int para)
	{
		base.SetState(newState, para);
		if (newState == GameState.Menu)
		{
			ball.transform.position = spawns[9].transform.position;
		}
		else if (newState == GameState.Kickoff)
		{
			cameraScript[0].target = players[0];
			// Kickoff uses spawns 1 and 2 with the ball at 0; a goal kick uses 7, 8 and 6 when
			// para is 1, otherwise 4, 5 and 3.
			RespawnPlayers(1, 2, 0);
			time = getTimeValue(kickoffTime);
			playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
			playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
			GC.Collect();
		}
		else if (newState == GameState.GoalKick)
		{
			cameraScript[0].target = players[0];
			time = getTimeValue(kickoffTime);
			playerScript[0].avatarScript.SetAnimation(AvatarAni.Play);
			playerScript[1].avatarScript.SetAnimation(AvatarAni.Play);
			if (para == 1)
			{
				RespawnPlayers(7, 8, 6);
			}
			else
			{
				RespawnPlayers(4, 5, 3);
			}
		}
		else if (newState == GameState.Playing)
		{
			cameraScript[0].PlaySound(0);
		}
		else if (newState == GameState.Goal)
		{
			// Goal and Out are accepted only from Playing; returning early leaves state unchanged.
			if (state != GameState.Playing)
			{
				return;
			}
			time = 0.01f;
		}
		else if (newState == GameState.Out)
		{
			if (state != GameState.Playing)
			{
				return;
			}
			hasGoalKick = para;
			time = 0.01f;
		}
		else if (newState == GameState.End)
		{
			LeaveGame();
			MainMenu.GetInstance().SetState(MenuState.GameSelection);
		}
		// Set last so the branches above still compare against the previous state.
		state = newState;
	}

	public override void DrawGUI()
	{
		// Does not call the base DrawGUI; it only draws the five input areas split by the run and
		// jump lines.
		float runline = GUITools.GetRunline(false);
		float jumpline = GUITools.GetJumpline(false);
		GUI.DrawTexture(GUITools.GetRect(0f, 1f - jumpline, 0.5f, jumpline), areaTex[0]);
		GUI.DrawTexture(GUITools.GetRect(0.5f, 1f - jumpline, 0.5f, jumpline), areaTex[1]);
		GUI.DrawTexture(GUITools.GetRect(0f, 0f, runline, 1f - jumpline), areaTex[2]);
		GUI.DrawTexture(GUITools.GetRect(runline, 0f, 1f - 2f * runline, 1f - jumpline), areaTex[3]);
		GUI.DrawTexture(GUITools.GetRect(1f - runline, 0f, runline, 1f - jumpline), areaTex[4]);
	}
}
