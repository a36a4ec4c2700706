/*
 * A fighter's wand in the duel (on the Wands/Game/Prefabs/Wand_<id> prefabs). PointTarget is the tip
 * where bullets start. SetState shows the child named after the location's wand state (children
 * with other names are left alone); Hide/Show switch the sprite off and on, and FadeOut fades it
 * when its holder dies.
 */
using System;
using UnityEngine;

public class ItemWand : MonoBehaviour
{
	public Wands wandID;
	public Transform PointTarget;
	public SpriteRenderer spriteRenderer;
	public WandState wandState;

	public float fadeOutTime = 0.3f;

	public void SetToPosition(Vector3 position)
	{
		transform.position = position;
	}

	public void SetState(WandState state)
	{
		wandState = state;
		foreach (Transform child in transform)
		{
			if (Enum.IsDefined(typeof(WandState), child.name))
			{
				child.gameObject.SetActive(child.name == state.ToString());
			}
		}
	}

	public void Hide()
	{
		spriteRenderer.enabled = false;
	}

	public void Show()
	{
		spriteRenderer.enabled = true;
	}

	public void FadeOut()
	{
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", fadeOutTime, "easetype", iTween.EaseType.linear,
			"onupdate", new Action<float>(SetAlpha)));
	}

	private void SetAlpha(float alpha)
	{
		Color color = spriteRenderer.color;
		color.a = alpha;
		spriteRenderer.color = color;
	}
}
