/*
 * Pops a container in by scaling it from zero to full size with a bouncing ease after a 1.2 s
 * delay, and shrinks it back on Hide. The Button on the same object is made interactable once the
 * pop-in finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class ButtonRevive : MonoBehaviour
{
    public GameObject GO_Container;

    private void Awake()
    {
        // The container starts collapsed, so it stays invisible until Show runs.
        this.GO_Container.transform.localScale = new Vector3(0f, 0f, 0f);
    }

    public void Show()
    {
        // Stopping first keeps an earlier pop or shrink from still writing the scale while this
        // tween runs.
        iTween.Stop(this.GO_Container);
        this.GO_Container.transform.localScale = Vector3.zero;
        iTween.ValueTo(this.GO_Container, iTween.Hash(new object[]
        {
            "from",
            0f,
            "to",
            1f,
            "time",
            0.4f,
            "delay",
            1.2f,
            "easetype",
            iTween.EaseType.easeOutBounce,
            "onupdate",
             new Action<float>(delegate(float newValue)
            {
                this.GO_Container.transform.localScale = new Vector3(newValue, newValue, newValue);
            }),
            "oncomplete",
             new Action(delegate()
            {
                GetComponent<Button>().interactable = true;
            })
        }));
    }

    public void Hide()
    {
        GetComponent<Button>().interactable = false;
        iTween.Stop(this.GO_Container);
        // Always runs from 1 down to 0 over 0.2 s, so a Hide during the pop-in jumps to full size
        // before shrinking.
        iTween.ValueTo(this.GO_Container, iTween.Hash(new object[]
        {
            "from",
            1f,
            "to",
            0f,
            "time",
            0.2f,
            "easetype",
            iTween.EaseType.linear,
            "onupdate",
             new Action<float>(delegate(float newValue)
            {
                this.GO_Container.transform.localScale = new Vector3(newValue, newValue, newValue);
            }),
            "oncomplete",
             new Action(delegate()
            {
            })
        }));
    }
}
