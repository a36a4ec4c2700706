/*
 * Base platform for the character. It remembers its activation position, follows the character's x
 * while keeping that y and z, and fades its broom sprite on Hit. Subclasses override Activate,
 * TargetPoint and SetXValue for swaying or fixed stands.
 */
using UnityEngine;


public class ItemStand : MonoBehaviour
{
    public StandType standType;
    public Vector3 defaultPosition;
    protected float _height;
    protected float _xValue;
    public bool isStatic;

    protected SpriteRenderer _spriteRenderer;
    
    public GameObject GO_Broom;

    public virtual void Activate(Vector3 position)
    {
	    defaultPosition = position;
        transform.position = position;
        // Vertical distance to ManagerParams.YValue, exposed through Height.
        _height = Mathf.Abs(ManagerParams.YValue - defaultPosition.y);

        _xValue = position.x;

        _spriteRenderer = GO_Broom.GetComponent<SpriteRenderer>();
        _spriteRenderer.color = Color.white;
    }

    public virtual void SwingOn()
    {
    }

    public virtual void SwingOff()
    {
    }

    public virtual void Hit()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.2f,
            "onupdate", (System.Action<float>)((float newValue) => {
                _spriteRenderer.color = new Color(1, 1, 1, newValue);
            }),
            "onComplete", (System.Action)(() => {
            })
        ));
    }

    public float XValue {
        get {
            return _xValue;
        }
    }

    /// <summary>
    /// Where the character stands. EnterFrame takes y and z from here.
    /// </summary>
    public virtual Vector3 TargetPoint {
        get {
            return transform.position;
        }
    }
    
    public virtual void SetXValue(float x)
    {
        transform.position = new Vector3(x, defaultPosition.y, defaultPosition.z);
    }

    public float Height {
        get {
            return _height;
        }
    }
    

}
