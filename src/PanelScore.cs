/*
 * A score label that pulses on each update. UpdateScore writes the text and, unless the label is
 * hidden, tweens the content scale up to 1.3 and back to 1, taking 0.2 s each way. HideForTime
 * disables the content and uses an empty value tween as a timer to show it again after the given
 * seconds. While _isHiden is set, the text still updates but no pulse runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelScore : MonoBehaviour {
    public Text Text_Score;
    public GameObject GO_Content;
    private bool _isHiden;

    public void Activate() {
        Text_Score.text = "Score: " + 0;
        Show();
        _isHiden = false;
    }

    public void Show() {
        GO_Content.SetActive(true);
    }

    public void Hide() {
        GO_Content.SetActive(false);
    }

    public void HideForTime(float time) {
        _isHiden = true;
        GO_Content.SetActive(false);
        iTween.Stop(GO_Content);
        // A pulse stopped midway would leave the content enlarged, so its scale is reset.
        GO_Content.transform.localScale = Vector3.one;
        // The timer tween is attached to this component's object, while the pulses are attached to
        // GO_Content.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "easetype", iTween.EaseType.linear, "onupdate", new Action<float>(delegate {
        }), "onComplete", new Action(delegate {
            _isHiden = false;
            GO_Content.SetActive(true);
        })));
    }
    
    public void UpdateScore(int totalTowersPassed) {
        Text_Score.text = "Score: " + totalTowersPassed;
        if (_isHiden) {
            return;
        }
        // Stops tweens on the content before starting a new pulse, so quick updates do not stack.
        // The scale runs 1, then 1.3, then 1; halfway up, newValue 0.5 gives 1.15.
        iTween.Stop(GO_Content);
        iTween.ValueTo(GO_Content, iTween.Hash("from", 0f, "to", 1f, "time", 0.2f, "easetype", iTween.EaseType.linear, "onupdate", new Action<float>(delegate(float newValue) {
            float scale = 1f + 0.3f * newValue;
            GO_Content.transform.localScale = new Vector3(scale, scale, scale);
        }), "onComplete", new Action(delegate {
            iTween.ValueTo(GO_Content, iTween.Hash("from", 1f, "to", 0f, "time", 0.2f, "easetype", iTween.EaseType.linear, "onupdate", new Action<float>(delegate(float newValue) {
                float scale = 1f + 0.3f * newValue;
                GO_Content.transform.localScale = new Vector3(scale, scale, scale);
            }), "onComplete", new Action(delegate {
                
            })));
        })));
    }
}
