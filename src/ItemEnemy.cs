/*
 * Drives one enemy duelist: it builds the character, wand and spell from prefabs, slides along its
 * stand, animates its shooting arm and dies when hit. Activate must load the character before the
 * wand, which is parented under the character's hand, and before the spell, which receives the
 * charID. AimAt rotates the arm, then Shoot fires the spell's bullets and ArmBack lowers the arm
 * afterwards. EnterFrame, called with a per-frame x offset, moves the enemy and animates the arm
 * according to handState. Hit and Kill move charState from IDLE to DEAD and report the death to
 * SceneGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemEnemy : Character{

	/// <summary>
	/// Degrees per second for raising the arm; lowering runs at twice this rate.
	/// </summary>
	public float armSpeed;
	public float armAngleMin;
	public float armAngleMax;
	public float armAngle;

	public HandState handState;

	private Transform Point_Center;

	private Transform _trArm;

	private Transform _trWandPlace;
	private float _timeValue = 0;

	private GameObject _goHead;
	private GameObject _goBody;

	private int _soundIDShoot;

	public ItemChestToTake rewardChest;

	void Awake(){
		charState = CharState.NONE;
	}

	public override void Activate(Vector3 position, Chars charID, Wands wandID, Spells spellID, ItemStand itemStand){
		charState = CharState.IDLE;
		// Set to 1 because LoadChar flips once, which leaves the direction at -1 with the model
		// mirrored.
		_charDirection = 1;
        _timeValue = 0;

		transform.position = position;

		_xValue = position.x;

		this.LoadChar(charID);
		this.LoadWand(wandID);
		this.LoadSpell(spellID);
		Debug.Log("itemStand = " + itemStand);
		SetStand(itemStand);
		_itemStand.Activate(position);
	}

	public void LoadChar(Chars charID){

		if(_goChar){
			Destroy(_goChar);
			_goChar = null;
			_trArm = null;
			_trWandPlace = null;
		}

		this.charID = charID;
		GameObject goPrefab = (GameObject) Resources.Load("Chars/Prefabs/ItemChar_" + charID);
		_goChar = Instantiate(goPrefab, this.transform);
		float scale = _goChar.transform.localScale.x;
		Transform trPointBottom = _goChar.transform.Find("Point_Bottom");
		Point_Center = _goChar.transform.Find("Point_Center");
		Debug.Log("trPointBottom.localPosition.y = " + trPointBottom.localPosition.y);
		// Offsets the model so its Point_Bottom marker lands on this object's origin; a bottom at
		// (0.5, -1) with scale 2 gives a local position of (-1, 2).
		_goChar.transform.localPosition = new Vector3(trPointBottom.localPosition.x * -1f * scale, trPointBottom.localPosition.y * -1f * scale, 0f);

		// Two prefab layouts are handled: one with the shoulder directly under the root and one
		// with it under Body.
		if(_goChar.transform.Find("shoulder_left") != null){
			_trArm = _goChar.transform.Find("shoulder_left").Find("rotate_hand_to_shoot");
			_trWandPlace = _goChar.transform.Find("shoulder_left").Find("rotate_hand_to_shoot").Find("hand_left").Find("PointWand");
		}else{
			_trArm = _goChar.transform.Find("Body").Find("shoulder_left").Find("rotate_hand_to_shoot");
			_trWandPlace = _goChar.transform.Find("Body").Find("shoulder_left").Find("rotate_hand_to_shoot").Find("hand_left").Find("PointWand");
		}
		this.Flip();

		_goHead = _goChar.transform.Find("Collider_head").gameObject;
		_goBody = _goChar.transform.Find("Collider_body").gameObject;
		
		_animator = _goChar.GetComponent<Animator>();
		_animator.enabled = true;
		this.SetCharacterState(CharAnimationState.Idle);
	}
	
	public void LoadWand(Wands wandID){
		if(_itemWand){
			Destroy(_itemWand.gameObject);
			_itemWand = null;
		}

		GameObject goPrefab = (GameObject) Resources.Load("Wands/Game/Prefabs/Wand_" + wandID);
		// Parenting the wand to the hand makes it turn with the arm.
		GameObject go = Instantiate(goPrefab, _trWandPlace.parent);
		_itemWand = go.GetComponent<ItemWand>();
		_itemWand.SetToPosition(_trWandPlace.position);
		_itemWand.SetState(_wandState);
	}

	public void LoadSpell(Spells spellID){
		if(_itemSpell){
			// Unsubscribing first keeps the destroyed spell's finish events from reaching this
			// enemy.
			_itemSpell.CallBackFinish -= CallBackFinishSpell;
			Destroy(_itemSpell.gameObject);
			_itemSpell = null;
		}

		GameObject goPrefab = (GameObject) Resources.Load("Spells/Prefabs/ItemSpell_" + spellID);
		GameObject go = Instantiate(goPrefab);
		_itemSpell = go.GetComponent<ItemSpell>();
		_itemSpell.isEnemy = true;
		_itemSpell.CallBackFinish += CallBackFinishSpell;
		_itemSpell.spellID = spellID;
		_itemSpell.SetCharID(charID);
	}

	private void CallBackFinishSpell(BulletCallBack outcome, ItemBullet itemBullet){
		// On a head hit the shoot sound is stopped with its remaining time: a 2.0 s clip at 0.5 s
		// of playback passes 1.5.
		if(outcome == BulletCallBack.Head){

            ItemAudioSource iaSource = ManagerSounds.GetItemAudioSource(_soundIDShoot);
            if (iaSource != null)
            {
                if (iaSource.state != ItemAudioState.NONE)
                {
                    float timeSoundIn = iaSource.dataSound.sound.length - iaSource.source.time;
                    iaSource.StopSound(timeSoundIn);
                    _soundIDShoot = -1;
                }
            }
        }
	}

	public void UnloadAll(){
		charState = CharState.NONE;
		if(_goChar){
			Destroy(_goChar);
			_goChar = null;
			_trArm = null;
			_trWandPlace = null;
		}
		
		if(_itemWand){
			Destroy(_itemWand.gameObject);
			_itemWand = null;
		}
		
		if(_itemSpell){
			_itemSpell.CallBackFinish -= CallBackFinishSpell;
			Destroy(_itemSpell.gameObject);
			_itemSpell = null;
		}
	}

	public void TouchDown(){
		
	}

	public void Shoot(){
		// WAIT freezes movement and arm animation in EnterFrame until ArmBack switches to DOWN 1.3
		// s later.
		handState = HandState.WAIT;
        _soundIDShoot = ManagerSounds.PlayEffect("spell_" + _itemSpell.spellID + "_shoot");
        StartCoroutine(AutoShoot());
		StartCoroutine(ArmBack(1.3f));
	}

	private IEnumerator AutoShoot(){
		for(int i = 0; i < _itemSpell.countBullets; i++){
			float angleWand = _itemWand.transform.eulerAngles.z;
			// When the direction is -1, the wand angle is turned 180 degrees so it points the
			// other way.
			if(_charDirection == -1){
				angleWand += 180;
			}
			
			ManagerMessage.TimeStamp_ShootEnemy();
			Debug.Log("enemy shoot");
			_itemSpell.Shoot(angleWand, _itemWand.PointTarget.position);
			// With a zero interval, every bullet is fired in the same frame.
			if(0 < _itemSpell.bulletInterval){
				yield return new WaitForSeconds(_itemSpell.bulletInterval);
			}
		}
	}

	public void AimAt(Vector3 targetPosition){
		SetCharacterState(CharAnimationState.Shoot);
		
		handState = HandState.WAIT;

		// The direction runs from the target to the arm: an arm at (0,0) and a target at (-3,-4)
		// give (0.6, 0.8) and an angle of about -53 degrees.
		Vector2 direction = (Vector2)(_trArm.position - targetPosition).normalized;
		float angle = Mathf.Atan2(-direction.y, direction.x);
		angle *= 180 / Mathf.PI;

		armAngle = angle;

		// The arm turns from 0 to armAngle over 0.05 s, then Shoot follows after a further 0.05 s
		// delay.
		iTween.ValueTo(gameObject,
		               iTween.Hash(
		               	"from", 0f,
		               	"to", 1f,
		               	"time", 0.05f,
		               	"easetype", iTween.EaseType.linear,
						"onupdate", (Action<float>)((newValue) => {
			_trArm.localEulerAngles = new Vector3(0, 0, armAngle * newValue);
		}),
						"onComplete", (Action)(()=>{
			ManagerTime.Instance.Delay(0.05f,()=>{
				Shoot();
			});
		})));
	}

	private IEnumerator ArmBack(float delay){
		yield return new WaitForSeconds(delay);
		handState = HandState.DOWN;
	}

	public void Flip(){
		_charDirection *= -1;
		_goChar.transform.localScale = new Vector3(_goChar.transform.localScale.x * -1f, _goChar.transform.localScale.y, _goChar.transform.localScale.z);
	}

	public override void Hit(BulletCallBack hitPlace, Spells spellID){
		// Only an IDLE enemy reacts, so hits during death are ignored; the state leaves IDLE here,
		// so a second hit before the delayed kill is ignored too.
		if(this.charState != CharState.IDLE){
			return;
		}
		this.charState = CharState.DEAD;
		Debug.Log("spellID = " + spellID);
		// Spell s16 shows a lightning strike first and delays the kill by 0.35 s.
		if(spellID == Spells.s16){
			ItemLightning.ActivateStatic(this.transform.position);
			StartCoroutine(DelayKill(0.35f, hitPlace));
		}else{
			StartCoroutine(DelayKill(0f, hitPlace));
		}
	}

	private IEnumerator DelayKill(float time, BulletCallBack hitPlace){
		yield return new WaitForSeconds(time);
		// Only Head and Body hits kill; any other hit place does nothing.
		if(hitPlace == BulletCallBack.Head){
			Kill(hitPlace);
		}else if(hitPlace == BulletCallBack.Body){
			Kill(hitPlace);
		}
	}

	public void Kill(BulletCallBack hitPlace){
		this.charState = CharState.DEAD;
		_itemWand.FadeOut();
		_itemStand.Hit();
		if(hitPlace == BulletCallBack.Head){
			this.SetCharacterState(CharAnimationState.DeadHead);
		}else if(hitPlace == BulletCallBack.Body){
			this.SetCharacterState(CharAnimationState.Dead);
		}
		SceneGame.Instance.CallBackEnemy("Hit", this);
	}

	public override void EnterFrame(float v = 0f){
		if(this.charState != CharState.IDLE){
			return;
		}
		if(handState == HandState.WAIT){
			return;
		}
		_xValue = _xValue + v;
		_itemStand.SetXValue(_xValue);
		Vector3 vec3 = new Vector3(_xValue, _itemStand.TargetPoint.y, _itemStand.TargetPoint.z);
		this.transform.position = vec3;
		if(handState == HandState.UP){
			armAngle += Time.deltaTime * armSpeed;
			if(armAngleMax <= armAngle){
				armAngle = armAngleMax;
			}
			_trArm.localEulerAngles = new Vector3(0, 0, armAngle);
		}else if(handState == HandState.DOWN){
			// Lowering runs at twice armSpeed and stops at armAngleMin, where the arm returns to
			// its idle sway and the idle animation.
			armAngle -= Time.deltaTime * armSpeed * 2f;
			if(armAngle <= armAngleMin){
				armAngle = armAngleMin;
				handState = HandState.IDLE;
				SetCharacterState(CharAnimationState.Idle);
			}
			_trArm.localEulerAngles = new Vector3(0, 0, armAngle);
		}else if(handState == HandState.IDLE){
			// The idle sway is the sine of a timer that advances 10 per second, so the arm swings
			// ±1 degree with a period of about 0.63 s.
			armAngle = Mathf.Sin(_timeValue);
			_trArm.localEulerAngles = new Vector3(0, 0, armAngle);
			_timeValue += Time.deltaTime * 10;
		}
	}
}
