/*
 * A background piece whose x is driven from outside while y and z stay at their start values;
 * SetXValue moves it to an absolute x, and Swing offsets it from the start x.
 */
using UnityEngine;

public class ItemBack : MonoBehaviour
{
    public float width;
    public float xValue;
    private Vector3 _defaultPosition;

    private void Awake()
    {
        _defaultPosition = transform.localPosition;
        xValue = _defaultPosition.x;
    }

    public void SetXValue(float x)
    {
        xValue = x;
        transform.localPosition = new Vector3(xValue, _defaultPosition.y, _defaultPosition.z);
    }

    public void Swing(float x)
    {
        transform.localPosition = new Vector3(_defaultPosition.x + x, _defaultPosition.y, _defaultPosition.z);
    }
}
