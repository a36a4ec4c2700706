/*
 * Shows an alert badge on a button, with the badge state kept in PlayerPrefs under othersState; a
 * click clears the badge and saves state 0.
 */
using UnityEngine;
using System.Collections;

public class ButtonOther : MonoBehaviour
{
    public float fadeSpeed;

    public Transform GO_Alert;
	
	void Awake()
	{		
		// PlayerPrefs.GetInt returns 0 for a missing key, so the badge starts hidden until another
		// state is saved.
		int state = PlayerPrefs.GetInt("othersState");
        SetState(state);
    }

    public void Button_Click()
    {
        SetState(0);

        PlayerPrefs.SetInt("othersState", 0);
    }

    public void SetState(int state)
    {
        ///notification
        if (state == 0)
        {
            iTween.Stop(gameObject);

            GO_Alert.localScale = new Vector3(0f, 0f, 0f);
        }
        ///state 0=unvisible, 1=passive, 2=animating
        else if (state == 1)
        {
            iTween.Stop(gameObject);

            GO_Alert.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (state == 2)
        {
            GO_Alert.localScale = new Vector3(0f, 0f, 0f);

            Hashtable hash = new Hashtable();
            hash.Add("from", 0.8f);
            hash.Add("to", 1.2f);
            hash.Add("time", fadeSpeed);
            hash.Add("loopType", iTween.LoopType.pingPong);

            // iTween calls this method by name on each update, so renaming TweenedSomeValue stops
            // the pulse. The pulse ping-pongs the scale between 0.8 and 1.2.
            hash.Add("onupdate", "TweenedSomeValue");
            iTween.ValueTo(gameObject, hash);
        }
    }

    public void TweenedSomeValue(float val)
    {
        GO_Alert.localScale = new Vector3(val, val, val);
    }
}
