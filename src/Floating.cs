/*
 * Bobs the object up and down around its starting height: y = start y + sin(speed * elapsed time)
 * * amplitude. With the defaults it swings by ±0.05 with a period of about 3.14 s, while x and z
 * follow any other movement.
 */
using UnityEngine;

public class Floating : MonoBehaviour {
    private Vector3 startPos;
    private Vector3 targetPos;
    private float time = 0f;
    public float amplitude = 0.05f;
    public float speed = 2f;
    
    void Start () {
        startPos = transform.position;
    }
	
    private void Update () {
        time += Time.deltaTime;
        targetPos = transform.position;
        targetPos.y = startPos.y + Mathf.Sin(speed * time) * amplitude;
        transform.position = targetPos;
    }
}
