/*
 * Bobs a target up and down by sin(time) times swingPower, keeping its x as it is. swingStart sets
 * the starting phase, so several items can be out of step. Example: swingSpeed 2 gives one full
 * bob about every 3.14 s.
 */
using UnityEngine;

public class ItemSwing : MonoBehaviour
{
    public bool isOn;
    public float swingSpeed;
    public float swingPower;
    public float swingStart;
    public Transform targetTransform;
    Vector3 _positionStart;
    float _timeValue;

    void Awake()
    {
        _positionStart = targetTransform.localPosition;
        _timeValue = swingStart;
        float swingValue = Mathf.Sin(_timeValue) * swingPower;
        targetTransform.localPosition = new Vector3(_positionStart.x, _positionStart.y + swingValue, _positionStart.z);
    }

    void Update()
    {
        if (isOn)
        {
            _timeValue += Time.deltaTime * swingSpeed;
            float swingValue = Mathf.Sin(_timeValue) * swingPower;
            targetTransform.localPosition = new Vector3(targetTransform.localPosition.x, _positionStart.y + swingValue, _positionStart.z);
        }
    }
}
