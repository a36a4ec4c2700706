/*
 * Base for scrolling location backgrounds: subclasses override the empty virtual methods and share
 * _prefCameraX, the last camera x seen, and _direction, -1, so that layers drift left.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseBackground : MonoBehaviour
{
    public BackState backState;
    public List<GameObject> arrayPrefabEnemyStand;
    public List<GameObject> arrayPrefabPlayerStand;
    protected float _prefCameraX;
    public float speedScale = 1f;
    protected float _direction = -1f;

    public virtual void Activate()
    {
    }

    public virtual void Stop()
    {
    }

    public virtual void SetCameraOffset(float xValue)
    {
    }

    public virtual void FallowCameraX(float x)
    {
    }

    public virtual void EnterFrame(float v)
    {
    }
}
