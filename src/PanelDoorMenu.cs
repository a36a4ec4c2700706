/*
 * The menu doors that hide a screen swap. Close and Open fire the Animator's "Close" and "Open";
 * CloseOpen closes and opens again after ClosingTime, the time callers wait before they swap.
 */
using System.Collections;
using UnityEngine;

public class PanelDoorMenu : MonoBehaviour
{
	public static PanelDoorMenu Instance { get; private set; }

	public float ClosingTime = 0.3f;

	[SerializeField] private Animator _animator;

	private void Awake()
	{
		Instance = this;
	}

	public void Close()
	{
		StopAllCoroutines();
		_animator.SetTrigger("Close");
	}

	public void Open()
	{
		StopAllCoroutines();
		_animator.SetTrigger("Open");
	}

	public void CloseOpen()
	{
		Close();
		StartCoroutine(OpenCoroutine());
	}

	private IEnumerator OpenCoroutine()
	{
		yield return new WaitForSeconds(ClosingTime);
		Open();
	}
}
