/*
 * Moves a train left in world space at trainSpeed while isOn. Activate shifts it so the
 * Point_Start child lands on the given x: at unit scale, x 10 with Point_Start at local x -3 puts
 * the train at 13.
 */
using UnityEngine;

public class ItemTrain : MonoBehaviour
{
    public Transform Point_Start;
    public Transform Point_End;
    public bool isOn;  // train is on
    public float trainSpeed;
    private Vector3 _positionStart;

    public void Activate(Vector3 position)
    {
        position = new Vector3(position.x - Point_Start.localPosition.x, position.y, position.z);
        transform.position = position;
        _positionStart = position;
        isOn = true;
    }

    public void EnterFrame()
    {
        if (isOn)
        {
            transform.position = new Vector3(transform.position.x - trainSpeed * Time.deltaTime, _positionStart.y, _positionStart.z);
        }
    }
}
