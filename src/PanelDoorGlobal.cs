/*
 * The doors between the menu and the game scene. CloseDoorsLoadGame / CloseDoorsLoadMenu close them
 * (GO_Doors on, Animator "Close"), wait ClosingTime, set ManagerApp.currentSceneID (GAME for the
 * game, NONE for the menu so PanelsManager picks a screen) and load the scene. Open shows them
 * opening (Animator "Open") or, without animation, hides them at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelDoorGlobal : MonoBehaviour
{
	public const string GameSceneName = "Game";
	public const string MenuSceneName = "MainMenu";

	public static PanelDoorGlobal Instance { get; private set; }

	public float ClosingTime = 0.5f;

	[SerializeField] private GameObject GO_Doors;
	[SerializeField] private Animator _animator;

	private void Awake()
	{
		Instance = this;
	}

	public void Open(bool animation)
	{
		GO_Doors.SetActive(animation);
		if (animation) _animator.SetTrigger("Open");
	}

	public void CloseDoorsLoadGame()
	{
		StartCoroutine(CloseDoorsLoadCoroutine(GameSceneName, AppScene.GAME));
	}

	public void CloseDoorsLoadMenu()
	{
		StartCoroutine(CloseDoorsLoadCoroutine(MenuSceneName, AppScene.NONE));
	}

	private IEnumerator CloseDoorsLoadCoroutine(string sceneName, AppScene sceneID)
	{
		GO_Doors.SetActive(true);
		_animator.SetTrigger("Close");
		yield return new WaitForSeconds(ClosingTime);
		ManagerApp.currentSceneID = sceneID;
		SceneManager.LoadSceneAsync(sceneName);
	}
}
