/*
 * Keeps a single lightning effect: the first ActivateStatic instantiates it, later calls move and
 * reactivate it, and Trigger_Animation_Finish hides it.
 */
using UnityEngine;

public class ItemLightning : MonoBehaviour{

	private static ItemLightning _instance = null;
	private Vector3 _position;

	public static ItemLightning Instance{
		get{
			return _instance;
		}
	}

	public static void ActivateStatic(Vector3 position){
		if(_instance == null){
			GameObject goPrefab = (GameObject) Resources.Load ("Spells/Prefabs/Item_Lightning");
			GameObject goThis = Instantiate(goPrefab);
			_instance = goThis.GetComponent<ItemLightning>();
			_instance._position = position;
		}else{
			_instance._position = position;
			_instance.ActivateStart();
		}
	}

	void Awake(){
	}

	void Start(){
		// Positioning waits for Start because Awake runs inside Instantiate, before ActivateStatic
		// has stored _position.
		ActivateStart();
	}

	public void ActivateStart(){
		gameObject.SetActive(true);
		transform.position = _position;
	}

	public void Trigger_Animation_Finish(){
		gameObject.SetActive(false);
	}
}
