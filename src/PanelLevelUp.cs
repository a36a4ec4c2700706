/*
 * Shows a level-up banner. Activate writes the level number, enables the content, fires the Show
 * trigger and uses ManagerTime to call Hide after 1.5 s. Hide fires the Hide trigger and starts a
 * coroutine that checks once per frame. Only when layer 0 is outside a transition and in the
 * LevelUp_Hide state does the coroutine disable the content.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelLevelUp : MonoBehaviour {
    public Animator animatorPanelLevelUp;
    public GameObject GO_Content;
    public GameObject Image_Glow;
    public GameObject Text_LevelUp;
    public GameObject LevelItem;
    public UnityEngine.UI.Text Text_Level;

    private void Awake() {
        GO_Content.SetActive(false);
    }

    public void Activate(int level) {
        Text_Level.text = level.ToString();
        GO_Content.SetActive(true);
        animatorPanelLevelUp.SetTrigger("Show");
        ManagerTime.Instance.Delay(1.5f, delegate {
            Hide();
        });
    }
    
    public void Hide() {
        animatorPanelLevelUp.SetTrigger("Hide");
        StartCoroutine(DisablePanelDeleyed());
    }

    private IEnumerator<object> DisablePanelDeleyed() {
        bool closedStateReached = false;
        bool wantToClose = true;
        while (!closedStateReached && wantToClose) {
            // During a transition the current state is still the one being left, so the state is
            // checked only once the transition is over.
            if (!animatorPanelLevelUp.IsInTransition(0)) {
                closedStateReached = animatorPanelLevelUp.GetCurrentAnimatorStateInfo(0).IsName("LevelUp_Hide");
            }
            yield return new WaitForEndOfFrame();
        }
        if (wantToClose) {
            GO_Content.SetActive(false);
        }
    }
}
