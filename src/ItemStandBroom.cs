/*
 * Swaying platform. While swingOn is set, each SetXValue call advances a sine phase and bobs the
 * broom child up and down. TargetPoint follows the broom, so the character bobs with it.
 */
using UnityEngine;

public class ItemStandBroom : ItemStand {
    public bool swingOn;
    public float amplitude;
    public float amplitudeSpeed;
    float _timeValue;
 
    /// <summary>
    /// Swinging is switched on at every activation, and the phase restarts at zero.
    /// </summary>
    public override void Activate(Vector3 position)
    {
        SwingOn();
        defaultPosition = position;
        transform.position = position;
        _height = Mathf.Abs(ManagerParams.YValue - defaultPosition.y);

        _timeValue = 0;

        _xValue = position.x;

        _spriteRenderer = GO_Broom.GetComponent<SpriteRenderer>();
        _spriteRenderer.color = Color.white;
    }

    public override void SwingOn()
    {
        swingOn = true;
    }

    public override void SwingOff()
    {
        swingOn = false;
    }

    public override void Hit()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.2f,
            "onupdate", (System.Action<float>)((float newValue) => {
                _spriteRenderer.color = new Color(1, 1, 1, newValue);
            }),
            "onComplete", (System.Action)(() => {
            })
        ));
    }


    public override Vector3 TargetPoint {
        get {
            return GO_Broom.transform.position;
        }
    }

    public override void SetXValue(float x)
    {
        if (swingOn) {
            // The offset uses the phase before it advances. For example, amplitude 0.2 at phase
            // π/2 lifts the broom 0.2 local units.
            float dY = Mathf.Sin(_timeValue) * amplitude;
            _timeValue += Time.deltaTime * amplitudeSpeed;

            GO_Broom.transform.localPosition = new Vector3(GO_Broom.transform.localPosition.x, dY, GO_Broom.transform.localPosition.z);
        }

        transform.position = new Vector3(x, defaultPosition.y, defaultPosition.z);
    }

}
