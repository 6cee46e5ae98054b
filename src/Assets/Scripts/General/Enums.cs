// The game's enumerations (shared by the managers, the menus and the avatar code).

//! State of a running game (ManagerBaseClass.state).
public enum GameState
{
	Menu,
	Kickoff,
	Playing,
	Goal,
	GoalKick,
	Out,
	End
}

//! Animation of an avatar; the value indexes PlayerAvatar.faces.
public enum AvatarAni
{
	Idle,
	Play,
	Win,
	Loose
}

//! Mode of the CameraScript.
public enum CameraMode
{
	Normal,
	Game,
	Follow,
	Rotate
}

//! Direction an arrow points to.
public enum ArrowMode
{
	X,
	negX,
	Y,
	negY,
	Z,
	negZ
}

//! Buttons of a ModalDialog.
public enum DialogButtons
{
	YesNo,
	OK,
	None
}

//! Result of a ModalDialog.
public enum DialogResult
{
	Pending,
	Yes,
	No
}

//! State of the AvatarCreator.
public enum CreatorState
{
	Menu,
	Edit,
	Save,
	Load,
	Delete,
	PickColor,
	PickFlag
}

//! State of the MainMenu.
public enum MenuState
{
	ModeSelection,
	GameSelection,
	Statistic,
	Options,
	SelectLocalization,
	Credits,
	Tutorial,
	EnterPlayername,
	AvatarCreator,
	Game
}

//! The game modes: the same numbers as ManagerBaseClass.managerType and SaveGame.gameType (text ids 5..9 name them).
public enum GameMode
{
	Single = 0,
	TwoPlayer = 1,
	Endless = 2,
	Training = 3,
	Tutorial = 4
}
