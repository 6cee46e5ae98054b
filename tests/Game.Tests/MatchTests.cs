/*
 * Plays whole matches against the computer through the menu and checks the game state, the shown
 * screen and the files written to the test's own data folder. Every test but the last begins at
 * the mode menu with Tester registered. Shoot stops as soon as the state leaves Playing, so the
 * assert after it sees the state the shot caused. The last test starts the scene only and checks
 * ParticleScript in one frame.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
	/// <summary>
	/// Tests match whole lines of this file, such as "1;Tester;6;0", as plain strings.
	/// </summary>
	string ServerFile() { return File.ReadAllText(Path.Combine(data, "server.txt")); }

	[Fact]
	public void MatchAgainstTheComputerFromKickoffToGoalToEndScreenAndRanking()
	{
		StartAtMenu();
		Run("click #1", "frames 2");
		Assert.Contains("Label Computer strength: Very easy", Shown());
		// Dragging along the strength row moves the label from Very easy to Medium.
		Run("touch 0.22 0.15", "move 0.5 0.15", "release");
		Assert.Contains("Label Computer strength: Medium", Shown());
		Run("click vs Computer");
		Assert.IsType<Gamemanager>(Manager);
		// The setting is 3, while the manager gets aiValues[2].
		Assert.Equal(3, GameSettings.settings.kiStrength);
		Assert.Equal(GameSettings.settings.aiValues[2], Manager.kiStrength);
		Assert.Equal(GameState.Kickoff, Manager.GetState());
		RunUntil(GameState.Playing);
		// A ball at height 2 flying right at 20 ends in the right goal. At height 7 the same shot
		// is an Out, as the next test shows.
		Shoot(44, 2, 20, 0);
		Assert.Equal(GameState.Goal, Manager.GetState());
		string shown = Shown();
		Assert.Contains("Label 1", shown);
		Assert.Contains("Texture goal", shown);
		// Escape waits for the next Kickoff, so the match is ended from a still position.
		RunUntil(GameState.Kickoff);
		Run("key escape", "click Yes");
		Assert.Equal(GameState.End, Manager.GetState());
		// The end screen shows the winner only after this wait.
		Run("wait 3");
		shown = Shown();
		Assert.Contains("Label Tester wins", shown);
		Assert.Contains("Button New game", shown);
		Assert.Contains("1;Tester;6;0", ServerFile());
		Run("click Statistics", "frames 3");
		Assert.Contains("Label Tester", Shown());
	}

	[Fact]
	public void BallOverTheCrossbarIsAnOutAndLeadsToAGoalKick()
	{
		StartAtMenu();
		StartGame("vs Computer");
		RunUntil(GameState.Playing);
		// Same shot as a goal, but at height 7, over the crossbar.
		Shoot(44, 7, 20, 0);
		Assert.Equal(GameState.Out, Manager.GetState());
		Assert.Contains("Texture out", Shown());
		RunUntil(GameState.GoalKick);
		// The goal kick puts the ball at (40, 3).
		Assert.Equal(new Vector3(40, 3, 0), Manager.ballScript.transform.position);
		RunUntil(GameState.Playing);
	}

	[Fact]
	public void DrawAtTheEndOfTimeGoesOnUntilTheNextGoalDecides()
	{
		StartAtMenu();
		// The time is set before the match is started.
		GameSettings.settings.gameTime = 30;
		StartGame("vs Computer");
		RunUntil(GameState.Playing);
		// Each pass parks the ball high above the middle for one frame, so nobody scores while the
		// clock runs to 0:00. There are at most 2000 passes.
		for (int i = 0; i < 2000 && !Shown().Contains("Label 0:00"); i++)
			Shoot(0, 30, 0, 0, 1);
		// At 0:00 and 0:0 play goes on.
		Assert.Equal(GameState.Playing, Manager.GetState());
		Manager.GetPlayerScript(1).state.pos = new Vector3(-30, 1.15f, 0);
		Shoot(-44, 2, -20, 0);
		// The goal in the left net decides it for the computer.
		RunUntil(GameState.End);
		Run("wait 3");
		Assert.Contains("Label Computer (1) wins", Shown());
	}

	[Fact]
	public void OfflineResultIsKeptAndSentOnTheNextOnlineStart()
	{
		StartAtMenu();
		// Restarts in the same data folder, but offline.
		Start(offline: true);
		StartGame("vs Computer");
		RunUntil(GameState.Playing);
		Shoot(44, 2, 20, 0);
		RunUntil(GameState.Kickoff);
		Run("key escape", "click Yes", "frames 2");
		Assert.True(File.Exists(Path.Combine(data, "results.txt")));
		// Offline, the server line stays at 1;Tester;0;0, and the result waits in results.txt.
		Assert.Contains("1;Tester;0;0", ServerFile());
		// The online start sends the result. results.txt is removed, and the line becomes
		// 1;Tester;2;0.
		Start();
		Assert.False(File.Exists(Path.Combine(data, "results.txt")));
		Assert.Contains("1;Tester;2;0", ServerFile());
	}

	[Fact]
	public void SavedMatchIsOfferedOnTheNextStartAndResumed()
	{
		StartAtMenu();
		StartGame("vs Computer");
		RunUntil(GameState.Playing);
		Shoot(44, 2, 20, 0);
		// The save is written right after the goal, while the match still runs.
		Assert.True(File.Exists(Path.Combine(data, "savegame.dat")));
		// Starting again in the same folder offers the saved match.
		Start();
		string dialog = Shown();
		Assert.Contains("Saved game found: vs Computer / Score: 1:0 / Computer: Very easy", dialog);
		Run("click Yes", "frames 2");
		Assert.IsType<Gamemanager>(Manager);
		Assert.Contains("Label 1", Shown());
		// Resuming consumes the save file.
		Assert.False(File.Exists(Path.Combine(data, "savegame.dat")));
	}

	[Fact]
	public void WaitKIStandsStillForFiveSecondsAfterARespawnThenPlays()
	{
		StartAtMenu();
		StartGame("vs Computer");
		Player ai = Manager.GetPlayerScript(1);
		// The AI is swapped before the kickoff. The check counts from the respawn after the goal.
		ai.ChangeKI(typeof(WaitKI));
		RunUntil(GameState.Playing);
		Shoot(44, 2, 20, 0);
		RunUntil(GameState.Playing);
		Vector3 start = ai.transform.position;
		// After 240 frames its x is unchanged, and 100 frames later it has moved.
		Run("frames 240");
		Assert.Equal(start.x, ai.transform.position.x);
		Run("frames 100");
		Assert.NotEqual(start.x, ai.transform.position.x);
	}

	[Fact]
	public void ParticleScriptKeepsBelowItsTargetFacingItsDirection()
	{
		Start();
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(3, 2, 0);
		target.transform.forward = Vector3.left;
		GameObject effect = new GameObject("Effect");
		effect.AddComponent<ParticleScript>().target = target;
		Run("frames 1");
		// The effect sits 0.7 below the target at (3, 2) and faces the target's forward, -x.
		Assert.Equal(new Vector3(3, 1.3f, 0), effect.transform.position);
		Assert.True(effect.transform.forward.x < 0);
	}
}
