/*
 * Small enums of the game run: the duel screen's states, the fighters' animation, life and hand
 * states, a bullet's outcome and state, the shield, particle groups, stand kinds and backgrounds.
 */

/// <summary>
/// States of SceneGame's frame loop. NONE (0) is the state before the first run starts; Update
/// does nothing in it.
/// </summary>
public enum GameState
{
	NONE = 0,
	START,
	TONEXT,
	GAME,
	SHOOTING,
	SHOOT,
	WAITNEXT,
	REPLAY,
	FINISH
}

/// <summary>
/// NONE (0) is the state of a character that has not been set yet, so the first Idle request sends
/// the Idle trigger instead of being skipped as a repeat.
/// </summary>
public enum CharAnimationState
{
	NONE = 0,
	Idle,
	Walk,
	Shoot,
	Dead,
	DeadHead
}

/// <summary>
/// Only an IDLE character takes hits and moves; NONE (0) is unloaded, DEAD is killed.
/// </summary>
public enum CharState
{
	NONE = 0,
	IDLE,
	DEAD
}

/// <summary>
/// The shooting arm: UP raising (aiming), WAIT holding after a shot, DOWN lowering, IDLE swaying.
/// </summary>
public enum HandState
{
	UP,
	WAIT,
	DOWN,
	IDLE
}

/// <summary>
/// How a bullet ended; the spell passes it to its shooter.
/// </summary>
public enum BulletCallBack
{
	NONE,
	Shield,
	Wall,
	Body,
	Head,
	Out
}

public enum BulletState
{
	ACTIVE,
	PASSIVE
}

/// <summary>
/// PASSIVE (0) off, ACTIVE up and unspent, INACTION while it absorbs a hit.
/// </summary>
public enum ShieldState
{
	PASSIVE = 0,
	ACTIVE,
	INACTION
}

public enum ParticleState
{
	PASSIVE,
	ACTIVE,
	REMOVING
}

public enum StandType
{
	ITEM_UPGRADE,
	TallTower
}

/// <summary>
/// NONE (0) is a background not yet activated; Activate sets MOVING and Stop sets IDLE.
/// </summary>
public enum BackState
{
	NONE = 0,
	IDLE,
	MOVING
}
