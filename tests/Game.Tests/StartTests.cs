/*
 * Checks what a start does in a fresh and in a used data folder. A first start writes the settings
 * and two default avatars and opens the tutorial online. A later start restores the saved player
 * and opens the mode menu. Starting without network sets the offline flag. Settings saved with
 * out-of-range values are corrected on load.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstStartCreatesSettingsAndAvatarsAndOpensTheTutorial()
	{
		Start();
		Assert.True(File.Exists(Path.Combine(data, "settings.xml")));
		Assert.True(File.Exists(Path.Combine(data, "Avatars", "Germany.xml")));
		Assert.True(File.Exists(Path.Combine(data, "Avatars", "Sweden.xml")));
		Assert.Contains("Box Welcome to littleFootball!", Shown());
		Assert.False(MainMenu.offlineMode);
		Assert.Equal(5, GameSettings.settings.aiPoints[4]);
	}

	[Fact]
	public void LaterStartOpensTheModeMenuWithTheSavedSettings()
	{
		StartAtMenu();
		// The second start reuses the data folder written by StartAtMenu.
		Start();
		Assert.Equal("Tester", GameSettings.settings.playerName);
		string menu = Shown();
		Assert.Contains("Label Avatars", menu);
		Assert.Contains("Label Statistics", menu);
	}

	[Fact]
	public void StartWithoutNetworkIsOffline()
	{
		Start(offline: true);
		Assert.True(MainMenu.offlineMode);
		Assert.Contains("Tutorial", Shown());
	}

	[Fact]
	public void SettingsAreCorrectedWhenLoaded()
	{
		Start();
		// The values are written, saved and read back. LoadXML turns 45 into 90, -40 into -22 and
		// 0 into 1, and turns the empty names into Germany and Sweden.
		GameSettings.settings.gameTime = 45;
		GameSettings.settings.cameraDistance = -40;
		GameSettings.settings.goalDiff = 0;
		GameSettings.settings.avatarNames = new string[2];
		GameSettings.SaveXML();
		GameSettings.LoadXML();
		Assert.Equal(90, GameSettings.settings.gameTime);
		Assert.Equal(-22, GameSettings.settings.cameraDistance);
		Assert.Equal(1, GameSettings.settings.goalDiff);
		Assert.Equal(new[] { "Germany", "Sweden" }, GameSettings.settings.avatarNames);
		Assert.Equal("Germany", AvatarLoader.GetSelection());
	}
}
