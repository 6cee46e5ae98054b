/*
 * Holds the user settings as an XML-serializable object, with one shared static copy in settings.
 * LoadXML reads and deserializes the file at settingsPath into settings, then repairs missing or
 * out-of-range values. SaveXML writes settings back to the same path. CreateWithDefaults builds a
 * fresh object with starting values, and Clone makes an independent copy. settingsPath needs to be
 * set before loading or saving.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("GameSettings")]
public class GameSettings
{
	public float gameTime = 0.0f;
	public int goals = 0;
	public int goalDiff;
	public float cameraRotation;
	public float gameSpeed;
	public float cameraDistance;
	public float volume;
	public string localization;
	public string[] avatarNames = new string[2];
	public bool firstStart;
	public string playerName;
	public long playerID;
	public int kiStrength = 0;
	/// <summary>
	/// Five entries, matching the kiStrength - 1 index used by GetAIPoints.
	/// </summary>
	public float[] aiValues = new float[5];
	public int[] aiPoints = new int[5];
	public int endlessHighscore = 0;
	public float gameTimeMulti = 0.0f;
	public int goalsMulti = 0;
	public int goalDiffMulti;
	public int goalHandicapMulti;
	public int speedHandicapMulti;
	public float goalHandicap;
	public float speedHandicap;
	public float gameSpeedMulti;
	public string[] avatarNamesMulti = new string[2];
	public int trainingSpeed = 0;
	[NonSerialized]
	public static GameSettings settings;
	[NonSerialized]
	public static GameSettings tmpSettings;
	[NonSerialized]
	public static string settingsPath;

	public virtual GameSettings Clone()
	{
		// Copies every field. The arrays are reallocated at lengths 2 and 5 and filled element by
		// element, so the clone shares no array with the original.
		GameSettings es = new GameSettings();
		es.gameTime = this.gameTime;
		es.goals = this.goals;
		es.goalDiff = this.goalDiff;
		es.goalHandicap = this.goalHandicap;
		es.speedHandicap = this.speedHandicap;
		es.cameraRotation = this.cameraRotation;
		es.volume = this.volume;
		es.playerName = this.playerName;
		es.firstStart = this.firstStart;
		es.avatarNames = new string[2];
		es.avatarNames[0] = this.avatarNames[0];
		es.avatarNames[1] = this.avatarNames[1];
		es.localization = this.localization;
		es.playerID = this.playerID;
		es.kiStrength = this.kiStrength;
		es.aiValues = new float[5];
		int i = 0;
		for (; i < 5; i++)
			es.aiValues[i] = this.aiValues[i];
		es.aiPoints = new int[5];
		i = 0;
		for (; i < 5; i++)
			es.aiPoints[i] = this.aiPoints[i];
		es.gameSpeed = this.gameSpeed;
		es.gameTimeMulti = this.gameTimeMulti;
		es.goalsMulti = this.goalsMulti;
		es.goalDiffMulti = this.goalDiffMulti;
		es.goalHandicapMulti = this.goalHandicapMulti;
		es.speedHandicapMulti = this.speedHandicapMulti;
		es.avatarNamesMulti = new string[2];
		es.avatarNamesMulti[0] = this.avatarNamesMulti[0];
		es.avatarNamesMulti[1] = this.avatarNamesMulti[1];
		es.gameSpeedMulti = this.gameSpeedMulti;
		es.endlessHighscore = this.endlessHighscore;
		es.cameraDistance = this.cameraDistance;
		es.trainingSpeed = this.trainingSpeed;
		return es;
	}

	public static void LoadXML()
	{
		settings = FileFunctions.DeserializeXML(FileFunctions.ReadFile(settingsPath, true), typeof(GameSettings)) as GameSettings;
		if (settings.avatarNames == null)
			settings.avatarNames = new string[2];
		// Each missing avatar name gets its default separately.
		if (settings.avatarNames[0]==null)
			settings.avatarNames[0] = "Germany";
		if (settings.avatarNames[1]==null)
			settings.avatarNames[1] = "Sweden";
		// for default setting
		if (!(settings.gameSpeed >= -1))
			settings.gameSpeed = -1;
		// While firstStart is still true, every load generates a new random player name.
		if (settings.firstStart)
			settings.playerName = "Player" + Utils.RandomString(8);
		if (settings.localization==null)
			settings.localization = "Deutsch";
		if (settings.goalDiff < 1)
			settings.goalDiff = 1;
		if (settings.avatarNamesMulti == null)
		{
			settings.avatarNamesMulti = new string[2];
			settings.avatarNamesMulti[0] = "Germany";
			settings.avatarNamesMulti[1] = "Sweden";
		}
		// Keeps the camera distance within -22 to -11, so -30 becomes -22 and 0 becomes -11.
		settings.cameraDistance = Mathf.Clamp(settings.cameraDistance, -22, -11);
		if (settings.goalDiffMulti < 1)
			settings.goalDiffMulti = 1;
		if (settings.gameSpeedMulti == 0)
			settings.gameSpeedMulti = 1;
		// Game times must be multiples of 30; anything else, such as 45, resets to 90. Zero passes
		// the test and is kept.
		if (settings.gameTime % 30 != 0)
			settings.gameTime = 90;
		if (settings.gameTimeMulti % 30 != 0)
			settings.gameTimeMulti = 90;
		// kiStrength 0 would make GetAIPoints index -1, so it is raised to 1.
		if (settings.kiStrength == 0)
			settings.kiStrength = 1;
		// Passes the first avatar name to AvatarLoader once the values are repaired.
		AvatarLoader.SetSelection(settings.avatarNames[0]);
	}


	public static  void SaveXML()
	{
		FileFunctions.WriteFile(settingsPath, FileFunctions.SerializeXML(settings), true);
	}

	public static void GetSettingsString()
	{
	}

	public static GameSettings CreateWithDefaults()
	{
		GameSettings settings_ = new GameSettings();
		settings_.gameTime = 90;
		settings_.goals = 0;
		settings_.goalDiff = 1;
		settings_.speedHandicap = 0.1f;
		settings_.goalHandicap = 0;
		settings_.cameraRotation = 0.15f;
		settings_.volume = 1.0f;
		settings_.avatarNames[0] = "Germany";
		settings_.avatarNames[1] = "Sweden";
		settings_.playerName = "Player" + Utils.RandomString(8);
		settings_.localization = "English";
		// Only the system language German switches the default to Deutsch; every other language
		// keeps English.
		string lang = Application.systemLanguage.ToString();
		if (lang.Equals("German"))
		{
			settings_.localization = "Deutsch";
		}
		settings_.firstStart = true;
		settings_.playerID = -1;
		settings_.kiStrength = 1;
		// gameSpeed and gameSpeedMulti start at 0 here, but LoadXML turns a gameSpeedMulti of 0
		// into 1.
		settings_.gameSpeed = 0;
		settings_.aiValues = new float[5];
		settings_.aiPoints = new int[5];
		settings_.gameTimeMulti = 90;
		settings_.goalDiffMulti = 1;
		settings_.goalsMulti = 0;
		settings_.goalHandicapMulti = 0;
		settings_.speedHandicapMulti = 0;
		settings_.gameSpeedMulti = 0;
		settings_.endlessHighscore = 0;
		settings_.trainingSpeed = 0;
		// -11 is the upper end of the -22 to -11 range that LoadXML enforces.
		settings_.cameraDistance = -11;
		return settings_;
	}

	public static int GetAIPoints()
	{
		// kiStrength is 1-based, so valid values are 1 to 5 for the five-entry array.
		return settings.aiPoints[settings.kiStrength - 1];
	}
}
