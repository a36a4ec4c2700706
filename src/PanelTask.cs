/*
 * Shows the current enemy task as an icon with a "count / total" counter, and plays short iTween
 * sequences that slide, fade and wiggle its content. SetData stores the task and calls
 * UpdateContent, which hides the panel for NONE or PASSIVE tasks and otherwise picks the
 * in-progress or done look. Animate then picks a sequence by number. Every tween runs on
 * GO_Content, so one iTween.Stop on it cancels any of them, including the endless loops. Hide
 * clears active, while JustHide only deactivates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelTask : MonoBehaviour
{
    public Image Image_Enemy;
    public Text Text_ReviveCoins;
    public GameObject GO_BackInProcess;
    public GameObject GO_BackInDone;
    public RectTransform GO_Content;
    public GameObject GO_Mark;
    public GameObject GO_Mark_Check;
    public bool active;
    public CanvasGroup canvasGroup;
    public Image GO_BackInDone_Glow;
    /// <summary>
    /// Held by reference and read by UpdateContent on every call, so it must be set before
    /// UpdateContent runs.
    /// </summary>
    public DataTaskLive dataLiveTask;

    /// <summary>
    /// Mode numbers: 1 drops the content, then fades and hides it; 2 fades in, then wiggles the
    /// mark; 3 only wiggles; 4 fades in, then glows; 5 only glows; 6 drops and hides. Any other
    /// number only shows the content and sets active.
    /// </summary>
    public void Animate(int anim)
    {
        iTween.Stop(GO_Content.gameObject);
        // Show also stops tweens and activates the content, so every mode starts from a visible
        // panel with no running tween.
        Show();
        active = true;

        if (anim == 1)
        {
            // This start height is replaced on the first tween update: with newValue at 1 the
            // formula below gives -108 + 110 = 2.
            GO_Content.anchoredPosition = new Vector3(0f, 110f, 0f);
            GO_Mark.transform.eulerAngles = new Vector3(0, 0, 0);
            canvasGroup.alpha = 1f;
            GO_BackInDone_Glow.gameObject.SetActive(false);
            iTween.ValueTo(GO_Content.gameObject, iTween.Hash(new object[]
                {
                    "from",
                    1f,
                    "to",
                    0f,
                    "time",
                    0.1f,
                    "easetype",
                    iTween.EaseType.easeInBounce,
                    "onupdate",
                     new Action<float>(delegate(float newValue)
                    {
                        // newValue eases from 1 to 0, so the content moves from y 2 down to the
                        // resting y of -108 within 0.1 s.
                        float value = -108f + 110f*newValue;
                        GO_Content.anchoredPosition = new Vector3(0f, value, 0f);
                    }),
                    "oncomplete",
                     new Action(delegate()
                    {
                        // Second step: after holding for 1 s, alpha falls from 1 to 0 in 0.1 s,
                        // then Hide deactivates the content and clears active.
                        iTween.ValueTo(this.GO_Content.gameObject, iTween.Hash(new object[]
                        {
                            "from",
                            1f,
                            "to",
                            0f,
                            "time",
                            0.1f,
                            "delay",
                            1f,
                            "easetype",
                            iTween.EaseType.linear,
                            "onupdate",
                             new Action<float>(delegate(float newValue)
                            {
                                canvasGroup.alpha = newValue;
                            }),
                            "oncomplete",
                             new Action(delegate()
                            {
                                Hide();
                            })
                        }));
                    })
                }));

            return;
        }

        if (anim == 2)
        {
            GO_Content.anchoredPosition = new Vector3(0f, -108f, 0f);

            GO_Mark.transform.eulerAngles = new Vector3(0, 0, 0);

            canvasGroup.alpha = 0f;
            GO_BackInDone_Glow.gameObject.SetActive(false);

            iTween.ValueTo(GO_Content.gameObject, iTween.Hash(new object[]
                {
                    "from",
                    0f,
                    "to",
                    1f,
                    "time",
                    0.2f,
                    "easetype",
                    iTween.EaseType.linear,
                    "onupdate",
                     new Action<float>(delegate(float newValue)
                    {
                        canvasGroup.alpha = newValue;
                    }),
                    "oncomplete",
                     new Action(delegate()
                    {
                        // Chaining re-enters Animate, which stops the finished tween and starts
                        // the wiggle loop of mode 3.
                        Animate(3);

                    })
                }));
            return;
        }

        if (anim == 3)
        { 	
            GO_Mark.transform.eulerAngles = new Vector3(0, 0, -10);
            // Ping-pong loops until stopped, swinging the mark between -10 and +10 degrees:
            // newValue 0 gives -10, 0.5 gives 0 and 1 gives +10, with each sweep taking 0.4 s.
            iTween.ValueTo(GO_Content.gameObject, iTween.Hash(new object[]
                {
                    "from",
                    0f,
                    "to",
                    1f,
                    "time",
                    0.4f,
                    "easetype",
                    iTween.EaseType.linear,
                    "loopType",
                         iTween.LoopType.pingPong,
                    "onupdate",
                     new Action<float>(delegate(float newValue)
                    {
                        GO_Mark.transform.eulerAngles = new Vector3(0, 0, -10 + 20*newValue);
                    }),
                    "oncomplete",
                     new Action(delegate()
                    {
                    })
                }));


            return;
        }

        if (anim == 4)
        {
            GO_Content.gameObject.SetActive(true);
            // Resets to the resting height and zero alpha, so the fade starts from an invisible
            // panel whatever the previous mode left.
            GO_Content.anchoredPosition = new Vector3(0f, -108f, 0f);

            canvasGroup.alpha = 0f;
            GO_BackInDone_Glow.gameObject.SetActive(false);

            iTween.ValueTo(GO_Content.gameObject, iTween.Hash(new object[]
                {
                    "from",
                    0f,
                    "to",
                    1f,
                    "time",
                    0.2f,
                    "easetype",
                    iTween.EaseType.linear,
                    "onupdate",
                     new Action<float>(delegate(float newValue)
                    {
                        canvasGroup.alpha = newValue;
                    }),
                    "oncomplete",
                     new Action(delegate()
                    {
                        // On completion, mode 5 starts the endless glow pulse.
                        Animate(5);

                    })
                }));


            return;
        }


        if (anim == 5)
        {
            GO_BackInDone_Glow.gameObject.SetActive(true);
            // The glow starts fully transparent, so the pulse below begins from nothing rather
            // than flashing.
            GO_BackInDone_Glow.color = new Color(1f, 1f, 1f, 0f);
            // Pulses the glow alpha between 0 and 1, one way every 0.4 s, until another Animate
            // call or Hide stops it.
            iTween.ValueTo(GO_Content.gameObject, iTween.Hash(new object[]
                {
                    "from",
                    0f,
                    "to",
                    1f,
                    "time",
                    0.4f,
                    "easetype",
                    iTween.EaseType.linear,
                    "loopType",
                         iTween.LoopType.pingPong,
                    "onupdate",
                     new Action<float>(delegate(float newValue)
                    {
                    GO_BackInDone_Glow.color = new Color(1f, 1f, 1f, newValue);
                    }),
                    "oncomplete",
                     new Action(delegate()
                    {
                    })
                }));


            return;
        }

        if (anim == 6)
        {
            //  just hide
            GO_Content.anchoredPosition = new Vector3(0f, -108f, 0f);
            GO_Mark.transform.eulerAngles = new Vector3(0, 0, 0);
            canvasGroup.alpha = 1f;
            GO_BackInDone_Glow.gameObject.SetActive(false);

            // Reversed from mode 1: newValue rises from 0 to 1, so the content moves from -108 up
            // to y 2 in 0.1 s before Hide.
            iTween.ValueTo(GO_Content.gameObject, iTween.Hash(new object[]
                {
                    "from",
                    0f,
                    "to",
                    1f,
                    "time",
                    0.1f,
                    "easetype",
                    iTween.EaseType.easeInBounce,
                    "onupdate",
                     new Action<float>(delegate(float newValue)
                    {
                        float value = -108f + 110f*newValue;
                        GO_Content.anchoredPosition = new Vector3(0f, value, 0f);
                    }),
                    "oncomplete",
                     new Action(delegate()
                    {
                        Hide();
                    })
                }));
        }
    }

    public void Show()
    {
        iTween.Stop(this.GO_Content.gameObject);
        this.GO_Content.gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Only Hide clears active; JustHide deactivates the same way but leaves the flag as it
        // was.
        active = false;
        iTween.Stop(this.GO_Content.gameObject);
        this.GO_Content.gameObject.SetActive(false);
    }

    public void JustHide()
    {
        iTween.Stop(this.GO_Content.gameObject);
        this.GO_Content.gameObject.SetActive(false);
    }

    public void SetData(DataTaskLive dataLiveTask)
    {
        this.dataLiveTask = dataLiveTask;
        UpdateContent();
    }

    public void UpdateContent()
    {

        // NONE and PASSIVE tasks are never shown, and returning here skips the text and icon load.
        if (dataLiveTask.State == TaskState.NONE || dataLiveTask.State == TaskState.PASSIVE)
        {
            Hide();
            return;
        }

        // Resets what the animations may have moved or faded, so the panel always starts at the
        // resting height and full alpha.
        GO_Content.anchoredPosition = new Vector3(0f, -108f, 0f);
        canvasGroup.alpha = 1f;
        // For example, 3 of 10 enemies shows "3 / 10".
        Text_ReviveCoins.text = dataLiveTask.EnemyCount + " / " + dataLiveTask.EnemyTotalCount;
        // Resources.Load returns null when no sprite exists at that path, which leaves the image
        // without a sprite.
        Sprite sprite = Resources.Load<Sprite>("Chars/Icons/shop_" + dataLiveTask.EnemyID);
        Image_Enemy.sprite = sprite;

        // Any state other than FINISHED, IDLE or ACTIVE keeps the marks and backgrounds as the
        // previous call left them.
        if (dataLiveTask.State == TaskState.FINISHED)
        {
            GO_Content.gameObject.SetActive(true);

            GO_Mark.SetActive(false);
            GO_Mark_Check.SetActive(true);
            GO_BackInProcess.SetActive(false);
            GO_BackInDone.SetActive(true);
        }
        else
        if (dataLiveTask.State == TaskState.IDLE || dataLiveTask.State == TaskState.ACTIVE)
        {
            GO_Content.gameObject.SetActive(true);

            GO_Mark.SetActive(true);
            GO_Mark_Check.SetActive(false);
            GO_BackInProcess.SetActive(true);
            GO_BackInDone.SetActive(false);
        }
    }
}
