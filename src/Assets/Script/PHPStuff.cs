using UnityEngine;
using System.Collections;

//this class manages the php calls to get and save highscores
//all functions are just coroutines and can be called from anywhere
public class PHPStuff : MonoBehaviour 
{
	//result of last addaigame call
	public static int addedGames = 0;
	//result of last existing player check
	public static int nameIsFree = 0;
	//server version for software check
	public static string serverVersion;
	public static bool getOnlineBonus = false;
	public static int serverMessageType;
	public static string serverMessage;
	//offline secret key
	private static string offlineSecretKey = "YOUR_SECRET_KEY";
	
	//get full secret key
	public static string GetSecretKey()
	{
		// The version string is part of the key, so the hashes in AddGameOnServer,
		// AddAIGameOnServer, AddMultipleAIGamesOnServer and AddHighscoreOnServer depend on the
		// client version. The calls that hash with offlineSecretKey do not.
		return "YOUR_SECRET_KEY" + MainMenu.GetInstance().versionString;
	}
	
	//get full url for PHP call
	public static string GetScriptUrl(string scriptname)
	{
		return "http://www.game-server.example/" + scriptname + ".php?";
	}
	
	//add a new player to the server
	public static IEnumerator AddPlayerOnServer(string name)
	{
		//exit if no internet connection
		if (Application.internetReachability == NetworkReachability.NotReachable)
			yield break;

		string url = GetScriptUrl("add_player");
		
		//calculate php login
		string hash = Crypto.Md5(name + offlineSecretKey);
		
		//build form
		WWWForm form = new WWWForm();
		form.AddField("name", name);
		form.AddField("hash", hash);
		//make call
		WWW message = new WWW(url, form);
		//wait
		yield return message;
		
		//if error: exit
		if (!string.IsNullOrEmpty(message.error))
		{
			yield break;
		}

		//get new player id
		GameSettings.settings.playerID = int.Parse(message.text);
		//save changes locally
		GameSettings.SaveXML();
	}
	
	//add finished game to the server
	public static IEnumerator AddGameOnServer(int score)
	{
		//exit if offline mode
		if (MainMenu.offlineMode)
			yield break;
		
		//build php login
		string hash = Crypto.Md5("" + GameSettings.settings.playerID + score + GetSecretKey());
		
		//build form
		WWWForm form = new WWWForm();
		// The server checks the hash against id, then score, then key, concatenated in that order.
		form.AddField("id", GameSettings.settings.playerID);
		form.AddField("score", score);
		form.AddField("hash", hash);
		
		//make call
		WWW message = new WWW(GetScriptUrl("add_game"), form);
		yield return message;

		//if error: exit
		if (!string.IsNullOrEmpty(message.error)) 
			yield break;
	}
	
	//add finished ai game to the server
	public static IEnumerator AddAIGameOnServer(int score, int scoreKI, int kiStrength, float timePlayed)
	{
		//exit if offline mode
		if (MainMenu.offlineMode)
			yield break;
		
		//build php login
		string hash = Crypto.Md5("" + GameSettings.settings.playerID + score + scoreKI + kiStrength + GetSecretKey());
		
		//build form
		WWWForm form = new WWWForm();
		form.AddField("id", GameSettings.settings.playerID);
		form.AddField("score", score);
		form.AddField("score_ki", scoreKI);
		form.AddField("ki_strength", kiStrength);
		// The time is truncated toward zero, so 12.7 is sent as 12.
		form.AddField("time_played", (int)timePlayed);
		form.AddField("game_speed", (int)GameSettings.settings.gameSpeed);
		form.AddField("hash", hash);
		
		//make call
		WWW message = new WWW(GetScriptUrl("add_aigame"), form);
		yield return message;

		//if error: exit
		if (!string.IsNullOrEmpty(message.error)) 
			yield break;
	}
	
	//add multiple finished ai games to the server
	public static IEnumerator AddMultipleAIGamesOnServer(int[] score, int[] scoreKI, int[] kiStrength, float[] times, int[] speeds)
	{
		// 0 means still running, -1 means failure or offline, and 1 means success.
		addedGames = 0;
		
		//exit if offline mode
		if (MainMenu.offlineMode)
		{
			addedGames = -1;
			yield break;
		}
		
		//check if parameters are okay
		if (score.Length != scoreKI.Length || score.Length != kiStrength.Length || score.Length != times.Length)
		{
			addedGames = -1;
			yield break;
		}
		
		//build long php string
		string stringHash = "" + GameSettings.settings.playerID + score.Length;
		
		for (int i = 0; i < score.Length; ++i)
		{
			// Values are joined with no separators, and time and speed are left out of the hash.
			// For id 7 with games (10,8,2) and (5,9,1) the string is "7"+"2"+"1082"+"591" =
			// "721082591" before the key is added.
			stringHash += "" + score[i] + scoreKI[i] + kiStrength[i];
		}
		
		//build php login
		string hash = Crypto.Md5(stringHash + GetSecretKey());
		
		//build form
		WWWForm form = new WWWForm();
		form.AddField("id", GameSettings.settings.playerID);
		form.AddField("num", score.Length);
		
		//add all games to the form
		for (int i = 0; i < score.Length; ++i)
		{
			form.AddField("score_" + i, score[i]);
			form.AddField("score_ki_" + i, scoreKI[i]);
			form.AddField("ki_strength_" + i, kiStrength[i]);
			form.AddField("time_played_" + i, (int)times[i]);
			form.AddField("game_speed_" + i, speeds[i]);
		}
		
		form.AddField("hash", hash.ToString());
		
		//make call
		WWW message = new WWW(GetScriptUrl("add_aigames"), form);
		yield return message;
		
		//if error: exit
		if (!string.IsNullOrEmpty(message.error)) 
			addedGames = -1;
		else
			addedGames = 1;
		
		yield break;
	}
	
	//update change of player name
	public static IEnumerator ChangePlayernameOnServer(string newName)
	{
		//exit if no internet connection
		if (Application.internetReachability == NetworkReachability.NotReachable)
			yield break;
		
		//build php login
		string hash = Crypto.Md5("" + GameSettings.settings.playerID + newName + offlineSecretKey);
		
		//build form
		WWWForm form = new WWWForm();
		form.AddField("id", GameSettings.settings.playerID);
		form.AddField("newName", newName);
		form.AddField("hash", hash);
		
		//make call
		WWW message = new WWW(GetScriptUrl("change_player_name"), form);
		//wait
		yield return message;
		
		//if error: exit
		if (!string.IsNullOrEmpty(message.error))
			yield break;
	}
	
	//check if name exists in database
	public static IEnumerator CheckIfNameExists(string newName)
	{
		// This stays 0 when there is no connection. -2 means a request error, and any other value
		// is the integer the server returned.
		nameIsFree = 0;
		
		//exit if no internet connection
		if (Application.internetReachability == NetworkReachability.NotReachable)
			yield break;
		
		//build php login
		string hash = Crypto.Md5("" + newName + offlineSecretKey);
		
		//build form
		WWWForm form = new WWWForm();
		form.AddField("name", newName);
		form.AddField("hash", hash);
		
		//make call
		WWW message = new WWW(GetScriptUrl("player_exists"), form);
		//wait
		yield return message;
		
		//if error: exit
		if (!string.IsNullOrEmpty(message.error))
			nameIsFree = -2;
		else
			nameIsFree = int.Parse(message.text);
	}
	
	//get server version for software check
	public static IEnumerator GetGameVersion()
	{
		// serverVersion stays empty until the call ends. It then becomes "offline", "timeout" or
		// the server's value.
		serverVersion = "";
		getOnlineBonus = false;
		serverMessageType = -1;
		serverMessage = "";
		
		//exit if no internet connection
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			serverVersion = "offline";
			yield break;
		}
		
		//build form
		WWWForm form = new WWWForm();
		//build php login
		string hash = Crypto.Md5("" + GameSettings.settings.playerID + offlineSecretKey);
		//build form
		form.AddField("id", GameSettings.settings.playerID);
		form.AddField("hash", hash);
		
		//make call
		WWW message = new WWW(GetScriptUrl("get_version"), form);
		//wait
		yield return message;
		//if error: exit
		if (!string.IsNullOrEmpty(message.error))
			serverVersion = "timeout";
		else
		{
			//parse response
			string[] response = message.text.Split(";_"[0]);
			
			// Both arrays are replaced whenever the server answers, before either branch fills
			// them.
			GameSettings.settings.aiValues = new float[5];
			GameSettings.settings.aiPoints = new int[5];
			
			// This branch needs at least 14 fields: version, bonus flag, message type, message,
			// five aiValues, then five aiPoints. Because the reply is split on ';', a message
			// containing ';' shifts every later field.
			if (response.Length >= 14)
			{
				serverVersion = response[0];
				if (response[1] == "1")
					getOnlineBonus = true;
				
				serverMessageType = int.Parse(response[2]);
				serverMessage = response[3];
				
				for (int i = 0; i < 5; ++i)
					GameSettings.settings.aiValues[i] = float.Parse(response[i+4]);
				
				for (int i = 0; i < 5; ++i)
					GameSettings.settings.aiPoints[i] = (int)float.Parse(response[i+9]);
			}
			else
			{
				GameSettings.settings.aiValues[0] = 1.0f;
				GameSettings.settings.aiValues[1] = 0.63f;
				GameSettings.settings.aiValues[2] = 0.21f;
				GameSettings.settings.aiValues[3] = 0.07f;
				GameSettings.settings.aiValues[4] = 0.01f;
				
				GameSettings.settings.aiPoints[0] = 1;
				GameSettings.settings.aiPoints[1] = 2;
				GameSettings.settings.aiPoints[2] = 3;
				GameSettings.settings.aiPoints[3] = 4;
				GameSettings.settings.aiPoints[4] = 5;
				
				// A reply that arrives but is too short is treated like no connection, and the
				// local defaults below are used.
				serverVersion = "offline";
			}
			
			// Settings are saved on both branches, including when the defaults were used.
			GameSettings.SaveXML();
		}
	}
	
	//add endless highscore to the server
	public static IEnumerator AddHighscoreOnServer()
	{
		//exit if offline mode
		if (MainMenu.offlineMode)
			yield break;
		

		//build php login
		string hash = Crypto.Md5("" + GameSettings.settings.playerID + GameSettings.settings.endlessHighscore + GetSecretKey());
		
		//build form
		WWWForm form = new WWWForm();
		form.AddField("id", GameSettings.settings.playerID);
		form.AddField("highscore", GameSettings.settings.endlessHighscore);
		form.AddField("hash", hash);
		
		//make call
		WWW message = new WWW(GetScriptUrl("add_highscore"), form);
		yield return message;

		//if error: exit
		if (!string.IsNullOrEmpty(message.error)) 
			yield break;
	}
}
