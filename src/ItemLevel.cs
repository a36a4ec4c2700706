/*
 * A level badge at one end of the level line: shows the level number; Animate(1) plays the level-up
 * pulse (Animator "LevelUp").
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemLevel : MonoBehaviour
{
	public Text Text_Level;
	[SerializeField] private Animator _animator;

	public void SetLevel(int level)
	{
		Text_Level.text = level.ToString();
	}

	public void Animate(int anim)
	{
		if (anim == 1) _animator.SetTrigger("LevelUp");
	}
}
