/*
 * Small enums of the menu and the shared UI: the app's screens and scenes, the state of a playing
 * sound, the on-screen log row type, the popup state and the fade state.
 */

/// <summary>
/// Menu screens plus the game scene. NONE (0) means no screen is selected, so SetScene never skips
/// the first request. The order is kept because scenes serialize these values.
/// </summary>
public enum AppScene
{
	NONE = 0,
	HEROES,
	WANDS,
	SPELLS,
	LOCATIONS,
	CHESTS,
	BOOSTS,
	BANK,
	QUIZ,
	GAME
}

/// <summary>
/// NONE once the sound has ended or stopped; STOPPING while it fades out before it is removed.
/// </summary>
public enum ItemAudioState
{
	NONE = 0,
	PLAYING,
	STOPPING
}

public enum Message_Type
{
	LOG,
	WARNING,
	ERROR
}

public enum POPUP_STATE
{
	PASSIVE,
	IN_PROCESS,
	ACTIVE
}

public enum FadeState
{
	IDLE,
	FADE_IN,
	FADE_OUT
}
