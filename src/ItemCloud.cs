/*
 * Drifts a cloud left in world space while holding y and z at the start. Each Activate draws a
 * speed between speedMin and speedMax, and each frame's step is scaled by speedScale.
 */
using UnityEngine;

public class ItemCloud : MonoBehaviour
{
    public bool isOn;  // cloud is on
    public float speedMin;
    public float speedMax;

    public float speed;
    Vector3 _positionStart;
    float _timeValue;

    void Start()
    {

    }

    public void Activate(Vector3 position)
    {
        transform.position = position;
        _positionStart = position;
        speed = Random.Range(speedMin, speedMax);
        isOn = true;
        _timeValue = 0;
    }

    public void EnterFrame(float speedScale = 1f)
    {
        if (isOn)
        {
            transform.position = new Vector3(transform.position.x - speed * Time.deltaTime * speedScale, _positionStart.y, _positionStart.z);
        }
    }
}
