/*
 * Handlers for Animator events and button clicks on popups: ScaleOut triggers, switching the
 * object off at the end of an animation, and one-shot sound effects. The splash-end handler hides
 * the splash and starts the background music only if no music source is found. It then opens the
 * quiz when the IsQuizCompleted preference is 0, which includes the case where it was never set,
 * and opens the menu panels otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationEventHelper : MonoBehaviour {

    private int _soundIDMagic = -1;
    
    public void Trigger_ButtonClick_ScaleOut() {
        GetComponent<Animator>().SetTrigger("ScaleOut");
    }

    public void AnimationEvent_Deactivate() {
        gameObject.SetActive(false);
    }

    public void AnimationEvent_OnQuizSchoolAppeared() {
        ManagerSounds.PlayEffect("fx_success1");
    }

    public void AnimationEvent_OnQuizCharAppeared() {
        ManagerSounds.PlayEffect("fx_success2");
        // The handler is invoked only when something has subscribed to it.
        if (Shop.OnQuizCharAppeared != null) {
            Shop.OnQuizCharAppeared();
        }
    }

    public void AnimationEvent_PlayMagicAmbientSound() {
        
    }

    public void AnimationEvent_OnSplashEnded() {
        gameObject.SetActive(false);
        Debug.Log("AnimationEvent_OnSplashEnded = " + gameObject.name);

        ItemAudioSource itemAudioSourceMusic = ManagerSounds.GetItemAudioSource("music");
        if (itemAudioSourceMusic == null) {
            ManagerSounds.PlayBackground("music");
        }
        if (PlayerPrefs.GetInt("IsQuizCompleted") == 0) {
            PanelsManager.Instance.OpenQuizPanel();
        } else {
            PanelsManager.Instance.OpenMenuPanels();
        }
    }

    public void AnimationEvent_PlaySplashSound() {
        ManagerSounds.PlayEffect("fx_gamestart");
    }

    public void AnimationEvent_PlayPopupInSound() {
        ManagerSounds.PlayEffect("fx_popupin");
    }

    public void AnimationEvent_PlayPopupOutSound() {
        ManagerSounds.PlayEffect("fx_popupout");
    }
}
