/*
 * Base for screen panels; it carries an AppScene id and shows or hides its whole GameObject.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class SceneBase : MonoBehaviour
{
	public AppScene sceneID;

	public void Activate()
	{
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
