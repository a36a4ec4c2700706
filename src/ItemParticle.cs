/*
 * Groups the ParticleSystems on an object and its direct children and runs them as one effect
 * through the PASSIVE, ACTIVE and REMOVING states. TriggerAction plays them all. StartRemove stops
 * emission and lets live particles finish. Update deactivates the object once removeTime has run
 * out.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemParticle : MonoBehaviour{
	
	[SerializeField]
	private float _timeValue;
	public float removeTime;
	public ParticleState bulletState = ParticleState.PASSIVE;
	/// <summary>
	/// A value of zero or below means no automatic removal; a positive value triggers StartRemove
	/// after that many seconds.
	/// </summary>
	public float lifeTime = -1;

	private List<ParticleSystem> _arrayParticleSystems;

	void Awake(){
		Init();
	}

	public void Init(){
		_arrayParticleSystems = new List<ParticleSystem>();
		if(gameObject.GetComponent<ParticleSystem>() != null){
			_arrayParticleSystems.Add(gameObject.GetComponent<ParticleSystem>());
		}
		// Only direct children are scanned, so particle systems nested deeper are not collected.
		foreach (Transform trChild in gameObject.transform) {
			if(trChild.GetComponent<ParticleSystem>() != null){
				_arrayParticleSystems.Add(trChild.GetComponent<ParticleSystem>());
			}
		}
	}

	public void DisablePS(){
		bulletState = ParticleState.PASSIVE;
		if(gameObject.GetComponent<ParticleSystem>() != null){
			// The object itself is deactivated only when it has its own ParticleSystem; its
			// children are always deactivated.
			gameObject.SetActive(false);
		}
		foreach (Transform trChild in gameObject.transform) {
			trChild.gameObject.SetActive(false);
		}
	}

	public void TriggerAction(float angle = 0){
		gameObject.SetActive(true);
		bulletState = ParticleState.ACTIVE;
		if(gameObject.GetComponent<ParticleSystem>() != null){
			gameObject.GetComponent<ParticleSystem>().Play();
		}
		foreach (Transform trChild in gameObject.transform) {
			trChild.gameObject.SetActive(true);
			if(trChild.gameObject.GetComponent<ParticleSystem>() != null){
				trChild.gameObject.GetComponent<ParticleSystem>().Play();
			}
		}
		_timeValue = lifeTime;
	}
	
	public void StartRemove(){
		bulletState = ParticleState.REMOVING;
		if(gameObject.GetComponent<ParticleSystem>() != null){
			gameObject.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
		}
		foreach (Transform trChild in gameObject.transform) {
			if(trChild.GetComponent<ParticleSystem>() != null){
				trChild.GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
			}
		}
		_timeValue = removeTime;
	}

	void Update(){
		if(bulletState == ParticleState.REMOVING){
			_timeValue -= Time.deltaTime;
			if(_timeValue <= 0){
				bulletState = ParticleState.PASSIVE;
				gameObject.SetActive(false);
			}
		}else if(bulletState == ParticleState.ACTIVE){
			// With lifeTime 2, the effect emits for 2 s, then StartRemove resets the timer to
			// removeTime before the object hides.
			if(0f < _timeValue){
				_timeValue -= Time.deltaTime;
				if(_timeValue <= 0){
					StartRemove();
				}
			}
		}
	}
}
