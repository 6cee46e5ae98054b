/*
 * Tests the tutorial and the modes picked from the game carousel. StartGame's swipe count selects
 * the mode: none for vs Computer, one for Two players, two for Endless, three for Training. Each
 * test checks the manager type, the goals or points, and the way back to the menu. Tests that end
 * away from the menu clear Engine.errors before Dispose checks it.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ModeTests : GameTest
{
	[Fact]
	public void TutorialPagesGoalWrongGoalRetryAndNameEntry()
	{
		// A first start without StartAtMenu opens the tutorial.
		Start();
		Run("click OK");
		Assert.Contains("Movement:", Shown());
		Run("click OK", "frames 2");
		Assert.Contains("Texture area0", Shown());
		RunUntil(GameState.Playing);
		Transform player = Manager.players[0].transform;
		float x = player.position.x;
		// Holding a touch at the right edge for 20 frames must move the player more than 3 to the
		// right.
		Run("touch 0.9 0.1", "frames 20", "release");
		Assert.True(player.position.x > x + 3);
		// The tutorial's goal is hit from x 47.
		Shoot(47, 2, 20, 0);
		Run("frames 2");
		Assert.Contains("You scored!", Shown());
		Run("click OK");
		RunUntil(GameState.Playing);
		// A shot into the left, own, goal is refused, and the page is played again.
		Shoot(-44, 2, -20, 0);
		Run("frames 2");
		Assert.Contains("wrong goal", Shown());
		Run("click OK");
		RunUntil(GameState.Playing);
		Shoot(47, 2, 20, 0);
		Run("frames 2");
		Assert.Contains("Well done!", Shown());
		// Passing the tutorial leads to the name entry and clears firstStart.
		Run("click OK", "frames 2");
		Assert.Contains("Box Enter your player name", Shown());
		Assert.False(GameSettings.settings.firstStart);
		Engine.errors.Clear();
	}

	[Fact]
	public void EscapeOnTheFirstPageEndsTheTutorial()
	{
		Start();
		// Escape on the first page skips to the name entry without a running match.
		Run("key escape", "frames 2");
		Assert.Null(Manager);
		Assert.Contains("Box Enter your player name", Shown());
		Assert.False(GameSettings.settings.firstStart);
	}

	[Fact]
	public void SwipingTheCarouselSelectsTwoPlayersWhoPlayOnASplitScreen()
	{
		StartAtMenu();
		StartGame("Two players", 1);
		Assert.IsType<TwoPlayerManager>(Manager);
		// The second camera is on for the split screen.
		Assert.True(GameObject.FindGameObjectWithTag("Camera 1").GetComponent<Camera>().enabled);
		RunUntil(GameState.Playing);
		// The left goal counts for player 2.
		Shoot(-44, 2, -20, 0);
		RunUntil(GameState.Playing);
		Run("key escape", "click Yes", "wait 3");
		string end = Shown();
		Assert.Contains("Label Player 2 wins", end);
		Assert.Contains("Label Own goals", end);
		Assert.Contains("Label Outs", end);
		// New game leaves the match and goes back to the carousel.
		Run("click New game", "frames 2");
		Assert.Null(Manager);
		Assert.Contains("Button Two players", Shown());
	}

	[Fact]
	public void GoalHandicapGrowsTheLeadersGoalSoThatAHigherShotCounts()
	{
		StartAtMenu();
		GameSettings.settings.goalHandicap = 1;
		StartGame("Two players", 1);
		RunUntil(GameState.Playing);
		// At 0:0, the shot at height 6 into the left goal goes over it as an Out.
		Shoot(-44, 6, -20, 0);
		Assert.Equal(GameState.Out, Manager.GetState());
		RunUntil(GameState.Playing);
		// Player 1 scores on the right and leads 1:0.
		Shoot(44, 2, 20, 0);
		RunUntil(GameState.Playing);
		// Now the same shot at height 6 counts, because the leader's left goal has grown.
		Shoot(-44, 6, -20, 0);
		Assert.Equal(GameState.Goal, Manager.GetState());
	}

	[Fact]
	public void EndlessTargetGivesPointsAndAGoalEndsWithTheHighscore()
	{
		StartAtMenu();
		StartGame("Endless", 2);
		Assert.IsType<EndlessManager>(Manager);
		RunUntil(GameState.Playing);
		// After one frame at rest at (45, 10), the ball is at x -25, within one decimal.
		Shoot(45, 10, 0, 0, 1);
		Assert.Equal(-25, Manager.ballScript.transform.position.x, 1);
		Shoot(-40, 4, -40, 0);
		RunUntil(GameState.End);
		Run("wait 3");
		string end = Shown();
		Assert.Contains("Label New highscore!", end);
		// One point is the new highscore. The server line's last field shows it.
		Assert.Equal(1, GameSettings.settings.endlessHighscore);
		Assert.Contains("1;Tester;0;1", File.ReadAllText(Path.Combine(data, "server.txt")));
		Run("click Play again");
		Assert.Equal(GameState.Kickoff, Manager.GetState());
		// Play again restarts at Kickoff with a fixed step of 0.008.
		Assert.Equal(0.008f, Time.fixedDeltaTime, 4);
	}

	[Fact]
	public void ResumedEndlessGameKeepsItsPointsUntilPlayAgain()
	{
		StartAtMenu();
		StartGame("Endless", 2);
		RunUntil(GameState.Playing);
		// One point, then the ball goes into the left goal. Play goes on, since the next Start
		// cuts the match short.
		Shoot(45, 10, 0, 0, 1);
		Shoot(-40, 4, -40, 0);
		// The restart offers the endless game that was still running.
		Start();
		Run("click Yes", "frames 2");
		Assert.IsType<EndlessManager>(Manager);
		// The newline keeps "Label 1" from matching a longer number such as 10.
		Assert.Contains("Label 1\n", Shown());
		RunUntil(GameState.Playing);
		Shoot(-40, 4, -40, 0);
		RunUntil(GameState.End);
		Run("wait 3", "click Play again", "frames 2");
		// Play again resets the points to 0.
		Assert.Contains("Label 0\n", Shown());
	}

	[Fact]
	public void TrainingShowsTheTouchAreasAndEscapeLeavesIt()
	{
		StartAtMenu();
		StartGame("Training", 3);
		Assert.IsType<TrainingManager>(Manager);
		RunUntil(GameState.Playing);
		// In training, the touch areas are shown as area textures.
		Assert.Contains("Texture area4", Shown());
		Run("key escape", "click Yes", "frames 2");
		Assert.Null(Manager);
		Assert.Contains("Button Training", Shown());
	}
}
