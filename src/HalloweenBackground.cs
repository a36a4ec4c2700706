/*
 * Scrolls three layers at their own speeds, as the Evil background does with two, plus a moon
 * bobbing up and down and a bat started on Activate. FallowCameraX moves the layers and Update
 * moves the moon.
 */
using System.Collections.Generic;
using UnityEngine;

public class HalloweenBackground : BaseBackground
{
    public bool active;
    public float speed0;
    public float speed1;
    public float speed2;
    public float speedMoon;
    public float moonPower;
    public ItemBat Item_Bat;
    public List<ItemBack> arrayBackground0;
    public List<ItemBack> arrayBackground1;
    public List<ItemBack> arrayBackground2;
    public ItemBack Decorations;
    public Transform Moon;
    private Vector3 _defaultMoonPosition;
    private float _diffXDecorations;
    private float _timeValue;

    public override void Activate()
    {
         // The moon's rest position is taken at the first Activate, before Update has moved it, so
         // the bob keeps its centre after a stop and a later Activate.
         if (backState == BackState.NONE) _defaultMoonPosition = Moon.localPosition;
        backState = BackState.MOVING;
        _prefCameraX = 0f;
        Item_Bat.Activate();
    }

    public override void SetCameraOffset(float xValue)
    {
        // Must run before FallowCameraX; with no offset recorded, the decorations sit exactly at
        // the camera x.
        _diffXDecorations = Decorations.transform.position.x - xValue;
    }

    public override void Stop()
    {
        // Resetting the time puts the moon back at its rest height, since sin(0) is 0, while
        // Update keeps it bobbing in IDLE.
        _timeValue = 0f;
        backState = BackState.IDLE;
    }

    public override void FallowCameraX(float cameraX)
    {
        if (_prefCameraX != 0 && _prefCameraX == cameraX)
        {
            return;
        }

        _prefCameraX = cameraX;

        // Keeps the decorations at a fixed distance from the camera, so they never scroll.
        Decorations.SetXValue(cameraX - _diffXDecorations);



        // Each layer moves by its own speed per call: with speed0 at 4 and 60 frames per second,
        // this layer moves about 0.067 units left per frame.
        float positionBackDelta = speed0 * _direction * Time.deltaTime;
        ItemBack itemBack;

        for (int i = 0; i < arrayBackground0.Count; i++)
        {
            itemBack = arrayBackground0[i];
            itemBack.SetXValue(itemBack.xValue + positionBackDelta);
        }


        //Move Right
        itemBack = arrayBackground0[0];

        // A piece is recycled once its x is more than 1.1 widths left of the camera x; with width
        // 10 and the camera at 0, that needs x below -11.
        if (itemBack.xValue + itemBack.width * 1.1f < cameraX)
        {
            arrayBackground0.RemoveAt(0);
            arrayBackground0.Add(itemBack);
            itemBack = arrayBackground0[0];
            // The new position is the new first piece's x plus the widths of every piece except
            // the moved one, so the pieces stay edge to edge.
            float xPosition = itemBack.xValue + itemBack.width;
            for (int i = 1; i < arrayBackground0.Count - 1; i++)
            {
                xPosition += arrayBackground0[i].width;
            }

            itemBack = arrayBackground0[arrayBackground0.Count - 1];
            itemBack.SetXValue(xPosition);
        }






        positionBackDelta = speed1 * _direction * Time.deltaTime;


        for (int i = 0; i < arrayBackground1.Count; i++)
        {
            itemBack = arrayBackground1[i];
            itemBack.SetXValue(itemBack.xValue + positionBackDelta);
        }


        //Move Right
        itemBack = arrayBackground1[0];

        if (itemBack.xValue + itemBack.width * 1.1f < cameraX)
        {
            arrayBackground1.RemoveAt(0);
            arrayBackground1.Add(itemBack);
            itemBack = arrayBackground1[0];
            float xPosition = itemBack.xValue + itemBack.width;
            for (int i = 1; i < arrayBackground1.Count - 1; i++)
            {
                xPosition += arrayBackground1[i].width;
            }

            itemBack = arrayBackground1[arrayBackground1.Count - 1];
            itemBack.SetXValue(xPosition);
        }


        positionBackDelta = speed2 * _direction * Time.deltaTime;

        for (int i = 0; i < arrayBackground2.Count; i++)
        {
            itemBack = arrayBackground2[i];
            itemBack.SetXValue(itemBack.xValue + positionBackDelta);
        }


        //Move Right
        itemBack = arrayBackground2[0];

        if (itemBack.xValue + itemBack.width * 1.1f < cameraX)
        {
            arrayBackground2.RemoveAt(0);
            arrayBackground2.Add(itemBack);
            itemBack = arrayBackground2[0];
            float xPosition = itemBack.xValue + itemBack.width;
            for (int i = 1; i < arrayBackground2.Count - 1; i++)
            {
                xPosition += arrayBackground2[i].width;
            }

            itemBack = arrayBackground2[arrayBackground2.Count - 1];
            itemBack.SetXValue(xPosition);
        }
    }

    void Update()
    {
        if (backState == BackState.IDLE || backState == BackState.MOVING)
        {

            // Example: moonPower 0.5 and speedMoon 1 keep the moon within 0.5 units of its rest
            // height, with one full bob about every 6.28 s.
            Moon.localPosition = new Vector3(_defaultMoonPosition.x, _defaultMoonPosition.y + Mathf.Sin(_timeValue) * moonPower, _defaultMoonPosition.z);
            _timeValue += Time.deltaTime * speedMoon;
        }
    }
}
