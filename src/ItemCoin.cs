/*
 * Moves a coin along a chain of waypoints. Activate copies the points and starts the first leg;
 * EnterFrame, called by the owner each frame, advances along the current leg; Next chains the legs
 * and hides the coin after the last one. The state field is 0 before use, 1 while moving and 2
 * once hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCoin : MonoBehaviour{

	public int state = 0;

	public Vector3 fromPoint;
	public Vector3 toPoint;
	public float speed;
	public float lineValue = 0f;

	public List<DataCoinMove> arrayPoints;
	public int index;
	public DataCoinMove currentDataCoinMove;
	
	public void Activate(Vector3 point, params DataCoinMove[] list){
		lineValue = 0f;
		state = 1;
		this.transform.position = point;

		arrayPoints = new List<DataCoinMove>();
		foreach (DataCoinMove move in list) {
			arrayPoints.Add(move);
		}
		index = 0;

		fromPoint = point;
		// Activate needs at least one point, because it reads the first entry.
		currentDataCoinMove = arrayPoints[index];
		toPoint = currentDataCoinMove.point;
		speed = currentDataCoinMove.speed;

		this.gameObject.SetActive(true);
	}

	public void Next(){
		index++;
		if(index < arrayPoints.Count){
			fromPoint = currentDataCoinMove.point;
			currentDataCoinMove = arrayPoints[index];
			toPoint = currentDataCoinMove.point;
			lineValue = 0f;
			speed = currentDataCoinMove.speed;
		}else{
			Hide();
		}
	}

	public void Hide(){
		state = 2;
		this.gameObject.SetActive(false);
	}

	public void EnterFrame(){
		if(state == 1){
			lineValue += speed * Time.deltaTime;
			// Speed drops by damp once per call, not per second: speed 2 at deltaTime 0.1 adds 0.2
			// of progress, then damp 0.1 leaves a speed of 1.9.
			speed -= currentDataCoinMove.damp;
			if(1f <= lineValue){
				lineValue = 1f;
			}
			this.transform.position = Vector3.Lerp(fromPoint, toPoint, lineValue);
			if(lineValue == 1f){
				Next();
			}
		}
	}
}
