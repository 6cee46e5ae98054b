// Stand-in for the game's PHP server (not rebuilt): answers the scripts PHPStuff and StatisticsWindow call, in process; players kept in one text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

public class GameServer
{
	class Player { public int id; public string name; public int points; public int highscore; }

	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	const string Version = "1.0";
	static readonly float[] aiValues = { 1.0f, 0.63f, 0.21f, 0.07f, 0.01f };
	static readonly int[] aiPoints = { 1, 2, 3, 4, 5 };

	readonly string dataFile;
	readonly List<Player> players = new List<Player>();

	public GameServer(string dataFile)
	{
		this.dataFile = dataFile;
		if (!File.Exists(dataFile)) return;
		foreach (string line in File.ReadAllLines(dataFile))
		{
			string[] p = line.Split(';');
			players.Add(new Player { id = Int(p[0]), name = p[1], points = Int(p[2]), highscore = Int(p[3]) });
		}
	}

	void Save()
	{
		File.WriteAllLines(dataFile, players.Select(p => string.Join(";", p.id.ToString(Inv), p.name, p.points.ToString(Inv), p.highscore.ToString(Inv))));
	}

	static int Int(string s) { return int.Parse(s, Inv); }
	// names go into ';'-separated lines and ','-separated ranking entries
	static string Clean(string name) { return name.Replace(';', '_').Replace(',', '_'); }
	Player Find(Dictionary<string, string> f) { int id = Int(f["id"]); return players.FirstOrDefault(p => p.id == id); }

	public string Handle(string url, Dictionary<string, string> fields)
	{
		string path = url.Split('?')[0];
		string script = path.Substring(path.LastIndexOf('/') + 1);
		script = script.Substring(0, script.Length - 4);
		Player pl;
		switch (script)
		{
			case "add_player":
				pl = new Player { id = players.Count == 0 ? 1 : players.Max(p => p.id) + 1, name = Clean(fields["name"]) };
				players.Add(pl);
				Save();
				return pl.id.ToString(Inv);
			case "player_exists":
				return players.Any(p => p.name == Clean(fields["name"])) ? "-1" : "1";
			case "change_player_name":
				if ((pl = Find(fields)) == null) return "0";
				pl.name = Clean(fields["newName"]);
				Save();
				return "1";
			case "get_version":
				return string.Join(";", new[] { Version, "0", "-1", "" }
					.Concat(aiValues.Select(v => v.ToString(Inv))).Concat(aiPoints.Select(v => v.ToString(Inv))));
			case "add_game":
				if ((pl = Find(fields)) == null) return "0";
				pl.points = Math.Max(0, pl.points + Int(fields["score"]));
				Save();
				return "1";
			case "add_aigame":
				if ((pl = Find(fields)) == null) return "0";
				AddAIGame(pl, Int(fields["score"]), Int(fields["score_ki"]), Int(fields["ki_strength"]));
				Save();
				return "1";
			case "add_aigames":
				if ((pl = Find(fields)) == null) return "0";
				int num = Int(fields["num"]);
				for (int i = 0; i < num; i++)
					AddAIGame(pl, Int(fields["score_" + i]), Int(fields["score_ki_" + i]), Int(fields["ki_strength_" + i]));
				Save();
				return "1";
			case "add_highscore":
				if ((pl = Find(fields)) == null) return "0";
				pl.highscore = Math.Max(pl.highscore, Int(fields["highscore"]));
				Save();
				return "1";
			case "get_ranking":
				return Ranking(Int(fields["id"]));
			default:
				throw new Exception("unknown script " + script);
		}
	}

	// per goal the AI points, plus the goal difference times the AI points
	static void AddAIGame(Player pl, int score, int scoreKI, int kiStrength)
	{
		int pts = aiPoints[Math.Clamp(kiStrength, 1, aiPoints.Length) - 1];
		pl.points = Math.Max(0, pl.points + pts * (score + Math.Max(0, score - scoreKI)));
	}

	string Ranking(int id)
	{
		List<Player> order = players.OrderByDescending(p => p.points).ThenBy(p => p.id).ToList();
		int own = order.FindIndex(p => p.id == id);
		string text = own < 0 ? "-2,0,0;" : (own + 1).ToString(Inv) + "," + order[own].points.ToString(Inv) + ",0;";
		for (int i = 0; i < order.Count && i < 10; i++)
			text += (i + 1).ToString(Inv) + "," + order[i].name + "," + order[i].points.ToString(Inv) + ";";
		return text;
	}
}
