/*
 * Base for scroll cards. It deactivates each card while it lies outside a band around the scene
 * width and reactivates it when it comes back; ScrollItems calls CheckEnable on every scroll.
 */
using UnityEngine;

public class ScrollItem : MonoBehaviour
{
	protected bool				_active;

	void Awake()
	{
		_active = true;
		gameObject.SetActive(true);

		CheckEnable();
	}

	public void CheckEnable()
	{
		var minX = -ManagerParams.SceneWidth * 1.5f;
		var maxX = ManagerParams.SceneWidth * 1.2f;

		//Попадает ли item в пределы видимости
        if (transform.position.x < minX || transform.position.x > maxX)
		{
			if (_active)
			{
				_active = false;
				gameObject.SetActive(false);
			}
		}
		else
		{
			if (!_active)
			{
				_active = true;
				gameObject.SetActive(true);
			}
		}
	}
}
