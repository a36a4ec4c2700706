/*
 * Modal pop-up built on ViewBase that shows a dimmed background and an inner panel, either at once
 * or with a 0.1-second iTween grow-in and shrink-out. popUpState guards repeat calls: Activate
 * does nothing while ACTIVE, and Hide does nothing while PASSIVE. Buttons are enabled only once
 * the pop-up is fully shown and are disabled as soon as hiding starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpBase : ViewBase
{
    public POPUP_STATE popUpState;
    
    public GameObject GO_Inner;
    
    public Image Image_Background;

    public float backOpacity = 0.6f;

    #region DEFAULT

    private void Awake()
    {
        // Starts hidden, because Init calls ViewDisable, which also resets the state, the
        // background alpha and the inner scale.
        Init();
    }

    protected override void Init()
    {
        ViewDisable();
    }

    public virtual void Activate(bool animation = false)
    {
        if (popUpState == POPUP_STATE.ACTIVE)
            return;

        ViewEnable();

        if (animation)
        {
            // IN_PROCESS is not ACTIVE, so a second Activate during the tween starts another
            // tween.
            popUpState = POPUP_STATE.IN_PROCESS;

            Image_Background.color = new Color(0f, 0f, 0f, 0f);
            GO_Inner.transform.localScale = new Vector3(0f, 0f, 0f);

            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.1f, "onupdate", (System.Action<object>)((newValue) => {

                var val = (float)newValue;

                // Background alpha follows the tween value scaled by backOpacity. At the halfway
                // value 0.5 with backOpacity 0.6, alpha is 0.3.
                Image_Background.color = new Color(0f, 0f, 0f, backOpacity * val);
                GO_Inner.transform.localScale = new Vector3(val, val, val);

            }), "onComplete", (System.Action)(() => { EnableButtons(true); popUpState = POPUP_STATE.ACTIVE; })));
        }
        else
        {
            Image_Background.color = new Color(0f, 0f, 0f, backOpacity);
            GO_Inner.transform.localScale = new Vector3(1f, 1f, 1f);

            EnableButtons(true);

            popUpState = POPUP_STATE.ACTIVE;
        }
    }

    public virtual void Hide(bool animation = false)
    {
        if (popUpState == POPUP_STATE.PASSIVE)
            return;
        
        // Buttons are disabled before the animation so no click lands during the fade-out.
        // popUpState stays ACTIVE until ViewDisable runs at the end.
        EnableButtons(false);
        
        if (animation)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.1f, "onupdate", (System.Action<object>)((newValue) => {

                var val = (float)newValue;
                
                Image_Background.color = new Color(0f, 0f, 0f, backOpacity * val);
                GO_Inner.transform.localScale = new Vector3(val, val, val);
                
            }), "onComplete", (System.Action)(() => { EnableButtons(false); ViewDisable(); })));
        }
        else
        {
            EnableButtons(false);
            
            ViewDisable();
        }
    }

    public void Trigger_ButtonClose(bool animation)
    {
        Hide(animation);
    }

	public override void ViewEnable()
    {
        base.ViewEnable();
    }
	
	public override void ViewDisable()
    {
        base.ViewDisable();
        
        // Both hide paths end here, so PASSIVE always comes with a transparent background and zero
        // inner scale.
        popUpState = POPUP_STATE.PASSIVE;

        Image_Background.color = new Color(0f, 0f, 0f, 0f);
        GO_Inner.transform.localScale = new Vector3(0f, 0f, 0f);
    }
    
    #endregion
}
