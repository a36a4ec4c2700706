/*
 * Fixed tower platform. On activation it stretches its column sprite down to ManagerParams.YValue
 * and sets the bottom piece under it. Hit does nothing here.
 */
using UnityEngine;

public class ItemStandTower : ItemStand {
    public Transform Top;
    public Transform Ring;
    public SpriteRenderer Column;
    public Transform Bottom;
    public float columnYCut;
    
    public override void Activate(Vector3 position)
    {
	    defaultPosition = position;
        transform.position = position;
        _height = Mathf.Abs(ManagerParams.YValue - defaultPosition.y);
        _xValue = position.x;

        // Height 5, column offset 0.5 and columnYCut 0.3 give a column of 4.2 and a bottom at
        // -4.7.
        _height -= Mathf.Abs(Column.transform.localPosition.y);
        _height -= columnYCut;
        Column.size = new Vector2(Column.size.x, _height);
 
 	    Bottom.localPosition = new Vector3(Bottom.localPosition.x, -(Mathf.Abs(Column.transform.localPosition.y) + _height), 0);
    }

    public override void Hit()
    {
    }

    public override Vector3 TargetPoint {
        get {
            return transform.position;
        }
    }

    public override void SetXValue(float x)
    {
        transform.position = new Vector3(x, defaultPosition.y, defaultPosition.z);
    }

}
