/*
 * Runs a whale through a loop of waiting a random delay, swimming right at a fixed speed, then
 * respawning left of the view; the owner calls Activate once and EnterFrame every frame.
 */
using UnityEngine;

public class ItemWhale : MonoBehaviour 
{
	public Transform Point_Start;
	public Transform Point_End;

	public float minDelay;
	public float maxDelay;
	public float valueDelay;

	public float speed;

	public Vector3 position;

	public int state;/*0: IDLE; 1:WAITING; 2:DIVING*/

	Vector3 _defaultPosition;

	void Awake()
	{
		_defaultPosition = transform.position;
	}

	public void Activate()
	{
		// orthographicSize times the aspect ratio is the half view width, so the whale starts 10
		// units past the left edge; size 5 at 1920x1080 gives 8.89, so camera x 0 puts it at
		// -18.89.
		transform.position = new Vector3(Camera.main.transform.position.x - Camera.main.orthographicSize * Screen.width / Screen.height - 10f, _defaultPosition.y, _defaultPosition.z);
		valueDelay = Random.Range(minDelay, maxDelay);
		state = 1;
	}

	public void EnterFrame()
	{
		if(state == 1)//WAITING
		{
			valueDelay -= Time.deltaTime;
			if(valueDelay <= 0f)//END WAITING
			{
				state = 2;
			}
		}
		else if(state == 2)
		{
			transform.position = new Vector3(transform.position.x + speed * Time.deltaTime, _defaultPosition.y, _defaultPosition.z);
			if(CameraRightX < Point_End.position.x)
			{
				state = 0;
				Activate();
			}
		}
	}

	public float CameraRightX
	{
		get
		{
			return Camera.main.transform.position.x + Camera.main.orthographicSize * Screen.width / Screen.height;
		}
	}
}
