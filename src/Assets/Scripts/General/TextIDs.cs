// Text ids: line numbers in Resources/Localizations/<language>.txt (see Localization.GetText).

//! Text ids of the end screen of a match.
public static class TextID
{
	public const int GoalScored = 140;
	public const int GoalConceded = 141;
	public const int Points = 142;
	public const int Difference = 143;
	public const int NewGame = 144;
	public const int Statistic = 145;
	public const int Wins = 146;
	public const int Equal = 147;
}

//! Text ids of the avatar creator.
public static class Translation
{
	public const int SELECT = 150;
	public const int DELETE = 151;
	public const int SAVE_SUCCESS = 152;
	public const int CONTINUE = 153;
	public const int SAVE_ERROR = 154;
	public const int DELETE_QUESTION_1 = 155;
	public const int DELETE_QUESTION_2 = 156;
	public const int DELETE_SUCCESS_1 = 157;
	public const int DELETE_SUCCESS_2 = 158;
	public const int HAIR_STYLE = 159;
	public const int HAIR_COLOR = 160;
	public const int SHIRT = 161;
	public const int SHOE_COLOR = 162;
	public const int SKIN_COLOR = 163;
	public const int SAVE_CAPTION = 164;
	public const int NAME = 165;
	public const int SAVE = 166;
	public const int CANCEL = 167;
	public const int EDIT_CAPTION = 168;
	public const int RESET = 169;
	public const int PICK_SKIN_COLOR = 170;
	public const int PICK_TRIKOT_COLOR = 171;
	public const int ASK_SAVE = 172;
}

//! Manager types (ManagerBaseClass.managerType); the numbers are those of GameMode.
public static class ManagerType
{
	public const int Game = 0;
}
