/*
 * Reads a one-time save file, savegame.dat in the persistent data path, holding a game mode and
 * two scores separated by semicolons. It builds a localized summary in the static save and sets
 * hasSaveGame, then deletes the file so the save is offered only once.
 */
using System;
using UnityEngine;
using Path = System.IO.Path;
using File = System.IO.File;

[Serializable()]
public class SaveGame
{
    [NonSerialized()]
    public static SaveGame save;
    [NonSerialized()]
    public static bool hasSaveGame;
    [NonSerialized()]
    public static bool loadedSaveGame;
    public string text;
    public int gameType;
    public int[] scores = new int[2];
    public string[] lines;

    public static void LoadSaveGame()
    {
        hasSaveGame = false;
        string fileName = Path.Combine(Application.persistentDataPath, "savegame.dat");
        if (!File.Exists(fileName))
            return;
        hasSaveGame = true;
        save = new SaveGame();
        string file = FileFunctions.ReadFile(fileName, true);
        save.lines = file.Split(';');
        save.gameType = int.Parse(save.lines[0]);
        save.scores[0] = int.Parse(save.lines[1]);
        save.scores[1] = int.Parse(save.lines[2]);
        // The mode's title text id is the mode number plus 5.
        save.text = Localization.GetText(136) + Localization.GetText(save.gameType + 5) + "\n";
        switch (save.gameType)
        {
            case (int)GameMode.Single:
                // The ids for the computer strength labels start at 108 and are offset by the
                // settings value.
                save.text += Localization.GetText(137) + save.scores[0] + ":" + save.scores[1] + "\n" + "Computer: " +
                    Localization.GetText(108 + GameSettings.settings.kiStrength);
                break;
            case (int)GameMode.TwoPlayer:
                save.text += Localization.GetText(137) + save.scores[0] + ":" + save.scores[1];
                break;
            case (int)GameMode.Endless:
                save.text += Localization.GetText(126) + " " + save.scores[0];
                break;
        }
        // The file is deleted only after parsing; if a parse throws first, the file stays.
        File.Delete(fileName);
    }
}
