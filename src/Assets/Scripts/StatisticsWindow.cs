/*
 * Fetches the player ranking from the server and shows it as a scrolling table. Start sets a
 * loading state and starts GetRankingFromServer. While no ranking has arrived, the rank field
 * holds a status code (-1 loading, -3 connection error, -4 offline) and DrawList shows the
 * matching message. Once parsed, DrawList lists each entry, marks the player's own row in blue or
 * adds it below dots if the player is not listed, and ends with a point decay note.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
class PlayerRank {
	public int rank;
	public string name;
	public int points;
}

[Serializable]
public class StatisticsWindow : ListWindow {
	PlayerRank[] ranking;
	int rank;
	int points;
	int pointDecay;
	/// <summary>
	/// Index of the player's row in ranking, or -1 when the name is not in it.
	/// </summary>
	int ownIndex;
	
	public StatisticsWindow () {}
	
	public override void Start () {
		base.Start();
		list.drawFunction = new GUIFunctionCallable<bool>(DrawList);
		
		captionTextID = 69;
		backButtonTextID = 68;
		
		list.maxScrollDist = 0.6f;
		ranking = null;
		rank = -1;
		if (MainMenu.offlineMode) rank = -4;
		StartCoroutine (GetRankingFromServer());
	}
	
	public virtual void DrawList (bool canButtonPress) {
		if (ranking == null) {
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.wordWrap = true;
			switch (rank) {
				case -4: // offline mode
					GUI.Label (GUITools.GetRect (0f, 0.1f, 0.64f, 0.2f), Localization.GetText(44));
					break;
					
				case -1:
					GUI.Label (GUITools.GetRect (0f, 0.1f, 0.64f, 0.2f), Localization.GetText(77));
					break;
					
				case -3: // connection error
					GUI.Label (GUITools.GetRect (0f, 0.1f, 0.64f, 0.4f), Localization.GetText(86));
					break;
			}
			GUI.skin.label.wordWrap = false;
		}
		else {
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			float y = 0.03f;
			GUI.Label (GUITools.GetRect (0.02f, y, 0.1f, 0.1f), Localization.GetText(76));
			GUI.Label (GUITools.GetRect (0.12f, y, 0.4f, 0.1f), Localization.GetText(94));
			GUI.DrawTexture (GUITools.GetRect (0.47f, y, 0.03f, 0.1f), GUITools.GetInstance().textures[14], ScaleMode.StretchToFill, true, 5);
			GUI.Label (GUITools.GetRect (0.5f, y, 0.12f, 0.1f), Localization.GetText(93));
			y += 0.12f;
			
			GUI.skin.label.fontSize = Screen.width / 40;
			for (int i = 0; i < ranking.Length; i++) {
				// GUI.contentColor is set on every row so the blue is only on the player's row.
				if (i == ownIndex) GUI.contentColor = Color.blue;
				else GUI.contentColor = Color.white;
				GUI.Label (GUITools.GetRect (0.02f, y, 0.1f, 0.1f), ranking[i].rank + "");
				GUI.Label (GUITools.GetRect (0.12f, y, 0.4f, 0.1f), ranking[i].name);
				GUI.Label (GUITools.GetRect (0.47f, y, 0.12f, 0.1f), ranking[i].points + "");
				y += 0.1f;
			}
			if (ownIndex == -1) {
				GUI.Label (GUITools.GetRect (0.04f, y - 0.04f, 0.1f, 0.1f), ".");
				GUI.Label (GUITools.GetRect (0.04f, y + 0.03f, 0.1f, 0.1f), ".");
				GUI.Label (GUITools.GetRect (0.04f, y + 0.1f, 0.1f, 0.1f), ".");
				
				GUI.contentColor = Color.blue;
				y += 0.2f;
				
				GUI.Label (GUITools.GetRect (0.02f, y, 0.1f, 0.1f), "" + rank);
				GUI.Label (GUITools.GetRect (0.12f, y, 0.4f, 0.1f), GameSettings.settings.playerName);
				GUI.Label (GUITools.GetRect (0.47f, y, 0.12f, 0.1f), points + "");
				y += 0.13f;
			}
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.Label (GUITools.GetRect (0.02f, y, 0.6f, 0.2f), Localization.GetText(102) + pointDecay + Localization.GetText(103));
			y += 0.2f;
			
			// Header ends at 0.15 and each row adds 0.1; ten rows with the player listed give y =
			// 1.35 and a scroll limit of 0.78.
			list.maxScrollDist = y - 0.57f;
			list.canMove = true;
		}
	}
	
	public override void BackButtonFunc () {
		Destroy (this);
		MainMenu.GetInstance().SetState(MenuState.ModeSelection);
	}	
	
	IEnumerator GetRankingFromServer () {
		if (MainMenu.offlineMode) yield break;
		
		ownIndex = -1;
		WWWForm wwwData = new WWWForm();
		wwwData.AddField("id", (int)GameSettings.settings.playerID);
		WWW www = new WWW(PHPStuff.GetScriptUrl("get_ranking"), wwwData);
		yield return www;
		
		if (!String.IsNullOrEmpty(www.error))
			rank = -3;
		else {
		
			// Records are split on ';': the first is "rank,points,decay", then "rank,name,points"
			// rows. Length drops the first and last parts, so "5,120,3;1,a,300;2,b,250;" gives
			// four parts and two rows.
			string[] resStr = www.text.Split(';');
			int length = resStr.Length - 2;
			string[] fields = resStr[0].Split(',');
			rank = (int)float.Parse(fields[0]);
			// A rank of -2 from the server means no points value is read.
			if (rank != -2) points = (int)float.Parse(fields[1]);
			else points = 0;
			pointDecay = int.Parse(fields[2]);
			
			ranking = new PlayerRank[length];
			for (int i = 0; i < length; i++) {
				ranking[i] = new PlayerRank();
				fields = resStr[i+1].Split(',');
				ranking[i].rank = int.Parse(fields[0]);
				ranking[i].name = fields[1];
				ranking[i].points = int.Parse(fields[2]);
				// The player's row is found by name equality, so a matching name in another row
				// would also be marked.
				if (ranking[i].name.Equals(GameSettings.settings.playerName))
					ownIndex = i;
			}
			
			if (ownIndex == -1) list.maxScrollDist += 0.3f;
		}
	}
	
	public override void OnDestroy () {
		// The ranking is cleared on destroy.
		ranking = null;
		base.OnDestroy();
	}
}
