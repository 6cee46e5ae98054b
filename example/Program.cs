// The host's part (Unity's player, not rebuilt): starts the scene and plays typed commands.
// dotnet run --project example -- [--data DIR] [--offline] [SCRIPT]
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Arguments are read left to right: "--data" takes the next argument as the data folder,
		// "--offline" sets the flag, and any other argument becomes the script path, so a later
		// script argument replaces an earlier one.
		string data = Path.Combine("example", "data"), script = null;
		bool offline = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--offline") offline = true;
			else script = args[i];
		}
		// The scene is started before any command is read, because every command works on the
		// engine, GUI and input state that Start sets up.
		Scene.Start(data, offline);
		TextReader input = script == null ? Console.In : new StreamReader(script);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			// Lines that are blank or start with '#' are skipped, so a script can hold comments.
			if (line.Length > 0 && !line.StartsWith("#")) Run(line);
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static Vector2 ScreenPoint(string[] words)
	{
		// Coordinates are fractions of the screen: "touch 0.5 0.25" on an 800 by 600 screen gives
		// the point (400, 150).
		return new Vector2(Number(words[1]) * Screen.width, Number(words[2]) * Screen.height);
	}

	//! Runs one command line.
	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// rest is everything after the command word with its inner spaces kept, used as a button
		// label, typed text or key name.
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "frames":
				for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame();
				break;
			case "wait":
				float end = Time.realtimeSinceStartup + Number(words[1]);
				while (Time.realtimeSinceStartup < end) Engine.Frame();
				break;
			case "show":
				foreach (GUIControl c in GUI.lastFrame)
					Console.WriteLine((c.number > 0 ? "#" + c.number + " Button " : c.kind + " ") + c.text.Replace("\n", " / "));
				if (AdMobPlugin.bannerShown) Console.WriteLine("(ad banner shown)");
				break;
			case "objects":
				foreach (GameObject go in Engine.Objects)
					if (go.tag != "Untagged") Console.WriteLine(go.tag + " " + go.name + " " + go.transform.position);
				break;
			case "click":
			case "type":
				if (words[0] == "type") GUI.Type(rest);
				else if (rest.StartsWith("#")) GUI.ClickNumber(int.Parse(rest.Substring(1)));
				else GUI.Click(rest);
				// After a click or typed text, up to ten frames run until the GUI has used the
				// pending input; if it is still pending the command is reported, otherwise one
				// more frame lets its effect show.
				for (int i = 0; i < 10 && GUI.pending; i++) Engine.Frame();
				if (GUI.pending) Console.WriteLine("nothing took " + line);
				else Engine.Frame();
				// Pending input is cleared either way, so input that nothing took cannot act in a
				// later command.
				GUI.ClearPending();
				break;
			case "touch": Input.TouchDown(ScreenPoint(words)); Engine.Frame(); break;
			case "move": Input.TouchMove(ScreenPoint(words)); Engine.Frame(); break;
			case "release": Input.TouchUp(); Engine.Frame(); break;
			case "key": Input.KeyDown(rest); Engine.Frame(); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}
}
