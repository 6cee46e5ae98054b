/*
 * Tests name entry, the options screen, language choice, statistics, the avatar creator and a
 * colour round trip. RegisterTaken seeds server.txt with player 5, named Taken, before the first
 * start. After it, a newly registered player gets ID 6, while the unseeded MatchTests sees ID 1.
 * Menu buttons are clicked by number: #1 Play, #2 Avatars, #3 Options, #4 Statistics.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// This is the avatar's XML file in the Avatars folder of the test's data folder.
	/// </summary>
	string Avatar(string name) { return Path.Combine(data, "Avatars", name + ".xml"); }

	/// <summary>
	/// It must run before Start. It creates the data folder itself, since nothing has created it
	/// yet.
	/// </summary>
	void RegisterTaken()
	{
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "server.txt"), "5;Taken;0;0\n");
	}

	[Fact]
	public void NameEntryRefusesInvalidAndTakenNamesAndRegistersThePlayer()
	{
		RegisterTaken();
		Start();
		// Same steps as StartAtMenu up to the name box. The clear then drops what the tutorial's
		// end logged, so Dispose's check covers only the name entry.
		Run("click OK", "key escape", "frames 2");
		Engine.errors.Clear();
		// The semicolon is refused. It is the character that separates the fields of server.txt.
		Run("type bad;name", "click OK", "frames 2");
		Assert.Contains("The name 'bad;name' contains the character ';', which is not allowed.", Shown());
		// Each refusal is a message closed with OK, and the box then takes the next name.
		Run("click OK", "type Taken", "click OK", "frames 2");
		Assert.Contains("The name 'Taken' is already taken.", Shown());
		Run("click OK", "type Tester", "click OK", "frames 2");
		// With player 5 seeded, the new player gets 6. The ID goes both to server.txt and to
		// settings.xml.
		Assert.Equal(6, GameSettings.settings.playerID);
		Assert.Contains("6;Tester;0;0", File.ReadAllText(Path.Combine(data, "server.txt")));
		Assert.Contains("<playerID>6</playerID>", FileFunctions.ReadFile(Path.Combine(data, "settings.xml"), true));
		Assert.Contains("Label Play", Shown());
	}

	[Fact]
	public void OptionsChangeTheNameOnTheServerAndTheCameraDistance()
	{
		RegisterTaken();
		StartAtMenu();
		Run("click #3", "frames 2");
		string options = Shown();
		// Button #3 opened the options screen.
		Assert.Contains("Label Version 1.0", options);
		// A small scroll in the list, then a tap outside it: the list stays where it is.
		Run("touch 0.5 0.5", "move 0.5 0.52", "release", "touch 0.5 0.95", "release", "frames 30");
		// The small scroll stays at 9.6 after the outside tap.
		Assert.Contains("Scrollbar 9.6", Shown());
		Run("click Credits", "frames 2");
		Assert.Contains("Box Credits", Shown());
		Run("click Back", "frames 2");
		// Renaming in the options is checked against server.txt in the same way as the first
		// entry.
		Run("type Taken", "click OK", "frames 5");
		Assert.Contains("The name 'Taken' is already taken.", Shown());
		Run("click OK", "click #6", "frames 2");
		// Button #6 sets the camera distance. The camera moves to z -12 at once, and the value is
		// saved only with OK.
		Assert.Contains("Label 12", Shown());
		Assert.Equal(-12, Camera.main.transform.position.z);
		Run("type Neo", "click OK", "frames 10");
		Assert.Equal("Neo", GameSettings.settings.playerName);
		Assert.Equal(-12, GameSettings.settings.cameraDistance);
		// The rename keeps ID 6 and replaces the name in the server line.
		Assert.Contains("6;Neo;0;0", File.ReadAllText(Path.Combine(data, "server.txt")));
		Assert.Contains("Label Play", Shown());
	}

	[Fact]
	public void ChoosingAnotherLanguageReloadsEveryText()
	{
		StartAtMenu();
		// The language list offers each language as a button with its flag texture.
		Run("click #3", "frames 2", "click English", "frames 2");
		string list = Shown();
		Assert.Contains("Button Deutsch", list);
		Assert.Contains("Texture german", list);
		// The options screen reloads at once. The rest of the menu is German after OK.
		Run("click Deutsch", "click Back", "frames 2");
		Assert.Contains("Label Optionen", Shown());
		Run("click OK", "frames 5");
		Assert.Equal("Deutsch", GameSettings.settings.localization);
		Assert.Contains("Label Spielen", Shown());
	}

	[Fact]
	public void StatisticsShowTheRankingWithTheOwnPlace()
	{
		RegisterTaken();
		StartAtMenu();
		Run("click #4", "frames 3");
		string ranking = Shown();
		Assert.Contains("Label Rank", ranking);
		// The ranking shows the seeded player next to the player's own entry.
		Assert.Contains("Label Taken", ranking);
		Assert.Contains("Label Tester", ranking);
		Run("click Back", "frames 2");
		Assert.Contains("Label Play", Shown());
	}

	[Fact]
	public void StatisticsOfflineSayWhy()
	{
		StartAtMenu(offline: true);
		// Offline, no ID is registered, so it stays -1.
		Assert.Equal(-1, GameSettings.settings.playerID);
		Run("click #4", "frames 3");
		Assert.Contains("Label You are playing offline.", Shown());
	}

	[Fact]
	public void AvatarCreatorMakesSavesLoadsAndDeletesAnAvatar()
	{
		StartAtMenu();
		Run("click #2", "frames 2");
		// The avatar screen shows the ad banner.
		Assert.Contains("(ad banner shown)", Shown());
		// A tap below the last row of shirts picks the one above it.
		Run("click #1", "frames 2", "click #7", "click #9", "touch 0.35 0.3", "release", "click OK", "click #11", "frames 2");
		Assert.Contains("Box Pick the skin colour", Shown());
		// The name box comes up after the first Save, and the second Save writes the file.
		Run("click OK", "click Save", "type Hero", "click Save", "frames 2");
		Assert.Contains("Avatar saved:", Shown());
		Run("click OK");
		// The saved file holds the hair and shirt picked by the clicks above.
		PlayerData hero = PlayerData.LoadXML("Hero");
		Assert.Equal("hair2male", hero.hairName);
		Assert.Equal("sweden", hero.trikotName);
		// Selecting Hero reopens it in the editor.
		Run("key escape", "frames 2", "click #2", "frames 2", "click Hero", "click Select", "frames 2");
		Assert.Contains("Box Edit avatar", Shown());
		Run("click #7", "key escape", "frames 2");
		// Leaving after a change asks to save it.
		Assert.Contains("Save the changes?", Shown());
		// From the list, button #3 starts the deletion, and Yes removes the XML file.
		Run("click No", "frames 2", "click #3", "frames 2", "click Hero", "click Delete", "frames 2");
		Assert.Contains("Delete the avatar 'Hero'?", Shown());
		Run("click Yes", "frames 5");
		Assert.False(File.Exists(Avatar("Hero")));
		Assert.Contains("The avatar 'Hero' was deleted.", Shown());
		Run("click OK", "key escape", "frames 2", "key escape", "frames 2");
		Assert.Contains("Label Play", Shown());
	}

	[Fact]
	public void ColoursGoThroughHueSaturationBrightnessAndBack()
	{
		Color c = new Color(0.2f, 0.6f, 0.4f);
		Vector3 hsb = ColorTools.RGB2HSB(c);
		// Brightness is the largest channel: of 0.2, 0.6 and 0.4 it is 0.6.
		Assert.Equal(0.6f, hsb.z, 3);
		Color back = ColorTools.HSB2RGB(hsb);
		// Each channel must come back to within three decimals.
		Assert.Equal(c.r, back.r, 3);
		Assert.Equal(c.g, back.g, 3);
		Assert.Equal(c.b, back.b, 3);
	}
}
