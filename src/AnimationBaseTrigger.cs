/*
 * Bridges an Animator and code: it forwards event strings to callBackAnimEvent, fires Animator
 * triggers by name, and can deactivate its own GameObject.
 */
using UnityEngine;
using System;

public class AnimationBaseTrigger : MonoBehaviour
{
	[SerializeField] Animator animator;
	
    public Action<string> callBackAnimEvent;

	#region

	public void Trigger_Animation(string animEvent)
	{
		if (callBackAnimEvent != null)
            callBackAnimEvent(animEvent);
	}

	public void PlayAnimation(string animTrigger)
	{
		animator.SetTrigger(animTrigger);
	}

    public void AnimationEvent_Deactivate()
    {
        gameObject.SetActive(false);
    }

    #endregion
}
