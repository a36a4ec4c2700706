/*
 * Works out camera and screen sizes once from the main camera and holds fixed game tuning values.
 * Because of the done guard, repeated Init calls from Awake or elsewhere do nothing.
 */
using UnityEngine;

public class ManagerParams : MonoBehaviour
{
	public static float ScreenWidth;
	public static float ScreenHeight;
	public static float CameraHalfHeight;
	public static float CameraHalfWidth;
	public static bool done = false;

	#region data

	public static float Char_Scale = 1f;
	public static float YValue = -5.313f;
	public static float SceneWidth = 12.42f;
	public static float HeadShootBonus = 3.0f;
	public static float ChestPlaceUnderTower = 1.6f;
	public static float ChestScaleUnderTower = 0.3f;
	public static float ChestScaleOnLevelLine = 10.0f;

	#endregion

	void Awake()
	{
		Init();
	}

	public static void Init()
	{
		if (done) return;
		done = true;

		CameraHalfHeight = Camera.main.orthographicSize;
		// Half height times aspect ratio: a size of 5 on a 1920x1080 screen gives about 8.89, so
		// ScreenWidth becomes about 1778.
		CameraHalfWidth = CameraHalfHeight * Screen.width / Screen.height;
		ScreenWidth = CameraHalfWidth * 100 * 2;
		ScreenHeight = CameraHalfHeight * 100 * 2;

		Debug.Log("CameraHalfWidth = " + ScreenWidth);
	}
}
