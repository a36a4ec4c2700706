/*
 * Displays a reward chest and flies it to a counter. Each award animation enlarges the chest on
 * the way to a centre point, then shrinks it onto positionTo. It then refreshes the chest count,
 * destroys the object and invokes the stored finish callback. HasChest turns false as soon as an
 * animation starts.
 */
using System;
using UnityEngine;

public class ItemChestToTake : MonoBehaviour{
	 
	public DataTower dataTower;

	public SpriteRenderer spriteRenderer;

	private float _xValue;
	private bool _hasChest;

	private Action<ItemChestToTake> _callBackFinish;

	/// <summary>
	/// Because this is an iterator, its body runs only when the returned enumerator is stepped, for
	/// example by StartCoroutine; calling the method alone stores nothing.
	/// </summary>
	public System.Collections.IEnumerator SetCallback(Action<ItemChestToTake> callBackFinish){
		_callBackFinish = callBackFinish;
		yield return null;
	}

	public void RemoveCallBack(){
		_callBackFinish = null;
	}

	public void SetChest(DataTower dataTower, float xValue){
		this.dataTower = dataTower;
		spriteRenderer.sprite = ManagerResources.GetSpriteByName("Chests/Images", "chest_" + ManagerGame.Instance.ChestIDToIndex(this.dataTower.ChestID));
		_xValue = xValue;
		// This overload places the chest in world coordinates at the shared ManagerParams.YValue
		// height.
		transform.position = new Vector3(_xValue, ManagerParams.YValue, 0f);
	    _hasChest = true;
	}

	public void SetChest(Chests chestID, Vector3 positionFrom){
		spriteRenderer.sprite = ManagerResources.GetSpriteByName("Chests/Images", "chest_" + ManagerGame.Instance.ChestIDToIndex(chestID));
		// The sprite sits 0.6 below the object's pivot, and the start position is local to the
		// parent.
		spriteRenderer.transform.localPosition = new Vector3(0f, -0.6f, 0f);
		transform.localPosition = positionFrom;
		_hasChest = true;
	}

	public void AnimateAwardTask(Vector3 positionTo){
		_hasChest = false;
		// Stopping running tweens first keeps an earlier scale or move from competing with the new
		// one.
		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(2f, 2f, 1f), "time", 0.35, "easetype", iTween.EaseType.linear));
		// The first leg goes to the parent's local origin and the second to positionTo, both in
		// local space.
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", 0f,
			"y", 0f,
			"time", 0.6f,
			"islocal", true,
			"onComplete", (Action)(()=>{
				iTween.Stop(gameObject);
				iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 1f), "time", 0.6, "easetype", iTween.EaseType.linear));
				iTween.MoveTo(gameObject, iTween.Hash(
					"x", positionTo.x,
					"y", positionTo.y,
					"time", 0.6f,
					"islocal", true,
					"onComplete", (Action)(()=>{
						PanelChestsButton.Instance.UpdateChestCount();
						// The callback is copied before Clear nulls the field, so it can still be
						// invoked after the object has been passed to Destroy.
						Action<ItemChestToTake> callBackFinish = _callBackFinish;
						Clear();
						if(callBackFinish != null){
							callBackFinish(this);
						}
					})));
			})));
	}

	public void AnimateAward(Vector3 positionTo){
		_hasChest = false;
		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(2f, 2f, 1f), "time", 0.35, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", Camera.main.transform.position.x,
			"y", Camera.main.transform.position.y,
			"time", 0.6f,
			"onComplete", (Action)(()=>{
				iTween.Stop(gameObject);
				iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 1f), "time", 0.6, "easetype", iTween.EaseType.linear));
				iTween.MoveTo(gameObject, iTween.Hash(
					"x", positionTo.x,
					"y", positionTo.y,
					"time", 0.6f,
					"onComplete", (Action)(()=>{
						PanelChestsButton.Instance.UpdateChestCount();
						Action<ItemChestToTake> callBackFinish = _callBackFinish;
						Clear();
						if(callBackFinish != null){
							callBackFinish(this);
						}
				})));
		})));
	}
	public bool HasChest{
		get{
			return _hasChest;
		}
	}

	public void Clear(){
		_callBackFinish = null;
		dataTower = null;
		_hasChest = false;

		UnityEngine.Object.Destroy(gameObject);
	}
}
