/*
 * Scrolls two background layers and keeps a decoration layer at a fixed distance from the camera.
 * Activate arms movement and SetCameraOffset records the decoration offset. Each FallowCameraX
 * call then moves every layer left at its own speed and recycles pieces that have scrolled past
 * the camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EvilBackground : BaseBackground
{
    public bool active;
    public float speed1;
    public float speed2;
    public List<ItemBack> arrayBackground1;
    public List<ItemBack> arrayBackground2;
    public ItemBack Decorations;
    private float _diffXDecorations;
    private float _timeValue;

    public override void Activate()
    {
        backState = BackState.MOVING;
        _prefCameraX = 0f;
    }

    public override void SetCameraOffset(float xValue)
    {
        _diffXDecorations = Decorations.transform.position.x - xValue;
    }

    public override void Stop()
    {
        _timeValue = 0f;
        backState = BackState.IDLE;
    }

    public override void FallowCameraX(float cameraX)
    {
        // Skips repeated calls for an unchanged camera x; Activate sets the last x to 0, so the
        // first call always runs.
        if (_prefCameraX != 0 && _prefCameraX == cameraX)
        {
            return;
        }

        _prefCameraX = cameraX;

        Decorations.SetXValue(cameraX - _diffXDecorations);


        // The step depends only on speed and frame time, not on how far the camera moved.
        float positionBackDelta = speed1 * _direction * Time.deltaTime;
        ItemBack itemBack;

        for (int i = 0; i < arrayBackground1.Count; i++)
        {
            itemBack = arrayBackground1[i];
            itemBack.SetXValue(itemBack.xValue + positionBackDelta);
        }


        //Move Right
        itemBack = arrayBackground1[0];

        // Example: three pieces of width 10 at x -12, -2 and 8, with the camera at 0. Since -12 +
        // 11 < 0, the first piece moves to the end and is placed at -2 + 10 + 10 = 18, right after
        // the last. Each list must hold at least one piece.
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
}
