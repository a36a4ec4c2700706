/*
 * The aiming mark that rides on the player's wand, distanceFromTop further along the wand than its
 * tip. SetSize shows it at a length of 1 (normal) or 3 (big-wand boost); Hide takes it away until
 * the next SetSize.
 */
using UnityEngine;

public class WandTarget : MonoBehaviour
{
	public float distanceFromTop;
	public int size = 1;

	public void SetSize(int size)
	{
		this.size = size;
		transform.localScale = new Vector3(size, 1f, 1f);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
