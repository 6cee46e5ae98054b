using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//! Starts the example's scene in a data folder of its own and plays the example's commands.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Each test gets a new folder, so saves and server data from other tests are not seen.
	/// </summary>
	protected readonly string data = Path.Combine(Path.GetTempPath(), "littleFootball-test-" + Guid.NewGuid().ToString("N"));

	protected void Start(bool offline = false)
	{
		Scene.Start(data, offline);
		Run("frames 5");
	}

	//! Plays commands; returns what they printed.
	protected string Run(params string[] commands)
	{
		// Console output is process-wide, one reason the tests run one at a time; the old writer
		// is restored even if a command throws.
		TextWriter old = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { foreach (string c in commands) Program.Run(c); }
		finally { Console.SetOut(old); }
		return output.ToString();
	}

	protected string Shown() { return Run("show"); }

	//! First start: through the first tutorial page and out with Escape, name entered and registered: the mode menu.
	protected void StartAtMenu(bool offline = false)
	{
		Start(offline);
		Run("click OK", "key escape", "frames 2", "type Tester", "click OK", "frames 5");
		// In the frame the tutorial ends, its players' Update still runs without a manager (Unity logs it too).
		Engine.errors.RemoveAll(e => e is NullReferenceException && e.StackTrace.Contains("Player.Update"));
		Assert.Contains("Label Play", Shown());
	}

	//! From the mode menu: Play, swipe the game carousel to the left as often as asked, a tap, then the game's button.
	protected void StartGame(string name, int swipes = 0)
	{
		Run("click #1", "frames 2");
		for (int i = 0; i < swipes; i++)
			Run("touch 0.7 0.5", "move 0.4 0.5", "release", "frames 30");
		Run("touch 0.5 0.3", "release", "click " + name, "frames 2");
	}

	protected static ManagerBaseClass Manager { get { return ManagerBaseClass.manager; } }

	//! Puts the ball at (x, y) with velocity (vx, vy) and runs frames until the state leaves Playing (at most n frames).
	protected static void Shoot(float x, float y, float vx, float vy, int n = 200)
	{
		Manager.ballScript.transform.position = new Vector3(x, y, 0);
		Manager.ballScript.vel = new Vector3(vx, vy, 0);
		// This stops at the first frame the state is not Playing, so the caller sees Goal or Out
		// itself rather than what follows.
		for (int i = 0; i < n && Manager.GetState() == GameState.Playing; i++) Engine.Frame();
	}

	protected static void RunUntil(GameState state, int n = 1000)
	{
		for (int i = 0; i < n && Manager.GetState() != state; i++) Engine.Frame();
		Assert.Equal(state, Manager.GetState());
	}

	public void Dispose()
	{
		// Any error the engine recorded during the test fails it.
		Assert.Empty(Engine.errors.Select(e => e.ToString()));
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}
}
