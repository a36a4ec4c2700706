/*
 * A chest picture that can be dimmed: SetAlpha sets its canvas group's alpha.
 */
using UnityEngine;

public class ItemChest : MonoBehaviour
{
	public CanvasGroup canvasGroup;

	public void SetAlpha(float alpha)
	{
		canvasGroup.alpha = alpha;
	}
}
