/*
 * Fades a CanvasGroup in or out over a set time. FadeIn and FadeOut start a countdown, Update
 * turns the remaining time into alpha each frame, and SetAlpha clamps the value, activates or
 * deactivates the object, and allows interaction only at full alpha.
 */
using UnityEngine;

public class FadeAnimator : MonoBehaviour
{
	public FadeState fadeState;
	
	///references
	public CanvasGroup canvasGroup;

	///configuration
	public float fadeInTime;
	public float fadeOutTime;
	
	///behaviours
	public float currentTimeTotal;
	public float currentTimeValue;
	public float fadeValue;
	
	#region
	void Awake()
	{
		// -1 never equals a valid alpha, so the equality check does not skip the SetAlpha(0)
		// below, and the group starts hidden.
		fadeValue = -1f;
		SetAlpha(0f);
	}
	
	public void FadeIn(float speedScale = 1f)
	{
        fadeState = FadeState.FADE_IN;

		// speedScale multiplies the duration: fadeInTime 0.5 with speedScale 2 gives a 1-second
		// fade.
		currentTimeTotal = fadeInTime * speedScale;
		currentTimeValue = currentTimeTotal;
	}
	
	public void FadeOut(float speedScale = 1f)
	{
        fadeState = FadeState.FADE_OUT;

		currentTimeTotal = fadeOutTime * speedScale;
		currentTimeValue = currentTimeTotal;
	}
    
	#endregion;

	#region

	public void SetAlpha(float v)
	{
        if (fadeValue == v)
            return;

        if (0f < v && canvasGroup.gameObject.activeSelf == false)
        {
            canvasGroup.gameObject.SetActive(true);
        }

        // Reaching either end returns fadeState to IDLE, which stops Update from changing alpha.
        if (v <= 0f)
        {
            v = 0f;
            fadeState = FadeState.IDLE;

            canvasGroup.gameObject.SetActive(false);
        }
        else if (1f <= v)
        {
            v = 1f;
            canvasGroup.interactable = true;
            fadeState = FadeState.IDLE;
        }

        fadeValue = v;

        canvasGroup.alpha = fadeValue;

        if (fadeValue < 1f && canvasGroup.interactable == true)
        {
            canvasGroup.interactable = false;
        }
    }

    void Update()
	{
        if (fadeState == FadeState.FADE_IN)
        {
            currentTimeValue -= Time.deltaTime;

            if (currentTimeValue < 0f)
            {
                currentTimeValue = 0f;
            }

            // Alpha rises as time runs down. With a 1-second total and 0.25 seconds passed, 0.75
            // remains and alpha is 0.25.
            SetAlpha(1f - ((currentTimeValue) / (currentTimeTotal)));
        }
        else if (fadeState == FadeState.FADE_OUT)
        {
            currentTimeValue -= Time.deltaTime;

            if (currentTimeValue < 0f)
            {
                currentTimeValue = 0f;
            }

            SetAlpha(currentTimeValue / currentTimeTotal);
        }
    }


    #endregion
}
