/*
 * Keeps one ManagerPopUps alive as a singleton holding the OK popup prefab; any later copy
 * destroys its own GameObject in Awake.
 */
#pragma warning disable 168
#pragma warning disable 219
#pragma warning disable 414

using UnityEngine;

public class ManagerPopUps : MonoBehaviour 
{
	
	#region  GameObject
	
	public GameObject prefabPopUpOk;

	#endregion
	
	#region base functions
	
	private static ManagerPopUps instance = null;
	
	public static ManagerPopUps Instance 
	{
		get{ return instance; }
	}

	private void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy (this.gameObject);
			return;
		}
		
		instance = this;
	}

	#endregion

}
