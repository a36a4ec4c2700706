/*
 * Runs the end-of-run screen. Activate fills in the score, best score and revive price, places the
 * shadow for the location, sets up the task panel and starts the show animations. The button
 * handlers then hide the screen and go home, replay, or try to pay for a revive. Replay and revive
 * report back through the callback stored by SetCallback, with "Replay" or "Continue". Extra
 * panels for a level-up or missing coins are created on first use and reused after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneFinish : MonoBehaviour
{
    public GameObject prefabPanelNewItemsInGame;
    public GameObject prefabPanelNotEnoughCoinsInGame;
    public CanvasGroup canvasGroup;
    public Animator animatorFinish;
    public ButtonRevive Button_Revive;
    public GameObject GO_FinishBack;

    GameObject _panelNewItemsInGame;
    GameObject _panelNotEnoughCoinsInGame;


    public RectTransform Image_Shadow;

    public Text Text_Score;
    public Text Text_BestScore;
    public Text Text_ReviveCoins;

    public PanelTask Panel_Task;

    public GameObject GO_Content;

    private void Awake()
    {
        // Keeps the screen hidden until Activate turns it on.
        GO_Content.SetActive(false);
    }

    Action<string> _callBackAction;

    /// <summary>
    /// The dictionary must hold a boxed int under "CurrentScore"; the cast unboxes it, so a null
    /// dictionary or a value of another type throws.
    /// </summary>
    public void Activate(Dictionary<string, object> dictionary = null)
    {
        GO_Content.SetActive(true);
        GO_FinishBack.SetActive(true);
        canvasGroup.alpha = 1f;

        PanelChestsButton.Instance.ToFinish();

        string locationID;
        // The location only chooses the shadow offset; the task panel below always reads the
        // current location's task.
        if (GameParams.Instance.usingParams)
        {
            locationID = GameParams.Instance.locationID;
        }
        else
        {
            locationID = ManagerGame.Instance.CurrentLocation.LocationID;
        }

        if (locationID == "Evil")
        {
            Image_Shadow.gameObject.SetActive(true);
            // Setting both offsets to the same value moves the stretched shadow down by that
            // amount without resizing it: 2 units here, 57 for School.
            Image_Shadow.offsetMin = new Vector2(0, -2);
            Image_Shadow.offsetMax = new Vector2(0, -2);
        }
        else
        if (locationID == "School")
        {
            Image_Shadow.gameObject.SetActive(true);
            Image_Shadow.offsetMin = new Vector2(0, -57);
            Image_Shadow.offsetMax = new Vector2(0, -57);
        }
        else
        if (locationID == "Station")
        {
            Image_Shadow.gameObject.SetActive(true);
            Image_Shadow.offsetMin = new Vector2(0, -60);
            Image_Shadow.offsetMax = new Vector2(0, -60);
        }
        else
        if (locationID == "Sea")
        {
            // Sea shows no shadow, and any unlisted location keeps it at zero offset.
            Image_Shadow.gameObject.SetActive(false);
        }
        else
        {
            Image_Shadow.gameObject.SetActive(true);
            Image_Shadow.offsetMin = new Vector2(0, 0);
            Image_Shadow.offsetMax = new Vector2(0, 0);
        }


        int score = (int)dictionary["CurrentScore"];
       
        Text_Score.text = score.ToString();
        Text_BestScore.text = "Best:" + ManagerGame.Instance.Player.BestScore;
        Text_ReviveCoins.text = "REVIVE FOR  " + ManagerGame.Instance.ReviveCoins;

        Panel_Task.SetData(ManagerGame.Instance.CurrentLocation.DataLiveTask);
        // Only active task states get the fade-in and mark wiggle of Animate(2); SetData has
        // already hidden the panel for NONE and PASSIVE.
        if (ManagerGame.Instance.CurrentLocation.DataLiveTask.State != TaskState.NONE && ManagerGame.Instance.CurrentLocation.DataLiveTask.State != TaskState.PASSIVE)
        {
            Panel_Task.Animate(2);
        }

        animatorFinish.SetTrigger("Show");

        // The revive button pops in after its own 1.2 s delay.
        Button_Revive.Show();
        // The flag is cleared here, so the new-level panel opens once per level-up.
        if (SceneGame.Instance.levelUpped)
        {
            OpenNewLevelStaff();
            SceneGame.Instance.levelUpped = false;
        }
    }

    public void Show()
    {
        iTween.Stop(GO_Content.gameObject);
        // Fades the whole screen in over 0.2 s; JustHide below runs the same fade from 1 to 0.
        iTween.ValueTo(canvasGroup.gameObject, iTween.Hash(new object[]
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
                })   
            }));
    }

    public void JustHide()
    {
        iTween.Stop(GO_Content.gameObject);
        iTween.ValueTo(canvasGroup.gameObject, iTween.Hash(new object[]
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
                    canvasGroup.alpha = newValue;
                }),
                "oncomplete",
                    new Action(delegate()
                {
                })   
            }));
    }


    public void OpenNewLevelStaff()
    {
        // Input on the screen is blocked for the 0.4 s delay, then the panel is shown and input
        // returns.
        canvasGroup.interactable = false;
        ManagerTime.Instance.Delay(0.4f, delegate ()

        {
            // not created before
            if (_panelNewItemsInGame == null)
            {
                // Created once as a child of this screen and reused by later calls.
                _panelNewItemsInGame = Instantiate(prefabPanelNewItemsInGame,this.transform);  
            }
            _panelNewItemsInGame.SetActive(true);
            canvasGroup.interactable = true;
        });
    }

    public void OpenNotEnoughtCoins()
    {
        // not created before
        if (_panelNotEnoughCoinsInGame == null)
        {
        	_panelNotEnoughCoinsInGame = Instantiate(prefabPanelNotEnoughCoinsInGame, this.transform);   
        }
        _panelNotEnoughCoinsInGame.SetActive(true);
    }

    public void Hide()
    {
        GO_FinishBack.SetActive(false);
        // The animator plays the hide animation while the revive button shrinks;
        // Trigger_Animation_Hide deactivates the content.
        animatorFinish.SetTrigger("Hide");
        Button_Revive.Hide();
    }

    public void Trigger_Animation_Hide()
    {
        GO_Content.SetActive(false);
    }

    /// <summary>
    /// An iterator: the callback is stored only when the coroutine is started or stepped, so
    /// calling this without StartCoroutine stores nothing.
    /// </summary>
    public IEnumerator SetCallback(Action<string> callBackAction)
    {
        _callBackAction = callBackAction;
        yield return null;
    }

    public void Trigger_ButtonClick_Home()
    {
        Hide();
        PanelDoorGlobal.Instance.CloseDoorsLoadMenu();
    }

    public void Trigger_ButtonClick_Replay()
    {
        Hide();
        // Throws if no callback was ever stored.
        _callBackAction.Invoke("Replay");
    }

    public void Trigger_ButtonClick_Revive()
    {
        // Three outcomes: CAN_BUY pays at once, CAN_EXCHANGE opens the purchase of the missing
        // amount, and NO_MONEY shows the not-enough-coins panel. Any other state does nothing.
        BuyState state = ManagerGame.Instance.TryToBuyByCoins(ManagerGame.Instance.ReviveCoins);

        if (state == BuyState.CAN_BUY)
        {
            ManagerGame.Instance.Player.SubCoins(ManagerGame.Instance.ReviveCoins);
            PanelCoins.Instance.UpdateContent(true);
            Revive();
        }
        else
        if (state == BuyState.CAN_EXCHANGE)
        {
            // WantExchange returns two numbers: index 0 is passed on as the total coins and index
            // 1 as the missing coins.
            int[] coinAndAva = ManagerGame.Instance.WantExchange(ManagerGame.Instance.ReviveCoins);
            int allCoins = coinAndAva[0];
            int missingCol1Coins = coinAndAva[1];
            CanvasPanels.Instance.Panel_BuyMissingCoins.OpenRevive(allCoins, missingCol1Coins);
        }
        else
        if (state == BuyState.NO_MONEY)
        {
            OpenNotEnoughtCoins();
        }
    }

    public void Revive()
    {
        ManagerSounds.PlayEffect("fx_revive");
        // The caller receives "Continue", while the replay button sends "Replay".
        _callBackAction.Invoke("Continue");
    }

    public void Trigger_ButtonClick_Share()
    {
    }
}
