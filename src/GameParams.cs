/*
 * Test parameters of the game scene. With usingParams off the run uses the player's own location,
 * character, wand and spell and starts at once; with it on, SceneGame and SceneFinish take the
 * location, player loadout and enemy set here (or in the parameter panel) and wait for the start
 * button.
 */
using UnityEngine;

public class GameParams : MonoBehaviour
{
	public bool usingParams;
	public string locationID;
	public Chars playerCharID;
	public Wands playerWandID;
	public Spells playerSpellID;
	public Chars enemyCharID;

	private static GameParams _instance;

	public static GameParams Instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}
}
