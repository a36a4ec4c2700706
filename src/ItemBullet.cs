/*
 * Moves one spell projectile from launch until it hits something or leaves the screen, then
 * reports the result once through callBackBullet. Activate resets position, velocity and tag and
 * starts the shoot and trail effects. Update advances the flight each frame while the state is
 * ACTIVE. A qualifying trigger overlap or the off-screen check sets the state to PASSIVE, stops
 * the trail and hides the bullet, so later frames and overlaps are ignored.
 */
using System;
using UnityEngine;

public class ItemBullet : MonoBehaviour{

	/// <summary>
	/// Downward acceleration in world units per second squared, applied only to player bullets;
	/// because it is static, changing it affects every bullet.
	/// </summary>
	public static float GRAVITY = 3.5f;

	/// <summary>
	/// Must be assigned before Activate, since every path that ends a flight invokes it directly.
	/// </summary>
	public System.Action<BulletCallBack, ItemBullet> callBackBullet;

	private BulletState _state = BulletState.PASSIVE;
	/// <summary>
	/// Set through SetCharID. A Body or Head overlap with a character on the shooter's side
	/// (CanHit, by the bullet's tag) is ignored, so a bullet passes through its own shooter.
	/// </summary>
	private Chars _charID;
	private Spells _spellID;

	public ItemParticle reffParticleShoot;
	public ItemParticle reffParticleTrail;
	public ItemParticle reffParticleHitWall;
	public ItemParticle reffParticleHitChar;
	public ItemParticle reffParticleHitBonus;
	private float angle;
	private float _xValue;
	private float _yValue;
	private float _velocityX;
	private float _velocityY;

	private float _prevXValue;
	private float _prevYValue;

	private float _angleBullet;

	private bool _enemyBullet;
	private Vector3 _vec3;
	private BulletCallBack _hitObject;

	private void Awake(){
		gameObject.SetActive(false);
	}

	public void Activate(float angle, float power, Vector3 vec3, Spells spellID, bool enemyBullet = false){
		gameObject.SetActive(true);
		EnableVisual(true);

		reffParticleTrail.TriggerAction();
		gameObject.GetComponent<CircleCollider2D>().enabled = true;

		_spellID = spellID;
		_enemyBullet = enemyBullet;
		if(_enemyBullet){
			gameObject.tag = "bullet_enemy";
		}
		else{
			gameObject.tag = "bullet_player";
		}
		// Converts degrees to radians with 3.14 as the factor; angle 90 and power 2 give a
		// velocity of about (0.0016, 2), nearly straight up.
		_velocityX = Mathf.Cos(angle * 3.14f/180f) * power;
		_velocityY = Mathf.Sin(angle * 3.14f/180f) * power;
		_vec3 = vec3;
		_xValue = _vec3.x;
		_yValue = _vec3.y;
		_prevXValue = _xValue;
		_prevYValue = _yValue;
		transform.position = _vec3;
		Debug.Log("angle = " + angle);
		transform.eulerAngles=new Vector3(0, 0, angle);
		_state = BulletState.ACTIVE;
		_hitObject = BulletCallBack.NONE;

		reffParticleShoot.transform.position = vec3;
		reffParticleShoot.TriggerAction(angle);
	}

	public BulletState State{
		get{
			return _state;
		}
	}

	public BulletCallBack HitObject{
		get{
			return _hitObject;
		}
	}

	public void SetCharID(Chars charID){
		_charID = charID;
	}

	private bool CanHit(GameObject collisionItem){
		if(gameObject.tag == "bullet_enemy"){
			GameObject go = collisionItem.transform.parent.parent.gameObject;
			Character chr = go.GetComponent<Character>();
			if(chr == null || chr is ItemEnemy){
				return false;
			}
		}else if(gameObject.tag == "bullet_player"){
			GameObject go = collisionItem.transform.parent.parent.gameObject;
			Character chr = go.GetComponent<Character>();
			if(chr == null || chr is ItemPlayer){
				return false;
			}
		}
		return true;
	}

	private void OnTriggerEnter2D(Collider2D collision){
		if(_state != BulletState.ACTIVE){
			return;
		}

		// A shield stops only enemy bullets and a wall stops only player bullets; in the other
		// pairings the bullet keeps flying.
		if(collision.tag == "Shield"){
			if(this._enemyBullet){
				EnableVisual(false);
				_state = BulletState.PASSIVE;
				reffParticleTrail.StartRemove();
				gameObject.GetComponent<CircleCollider2D>().enabled = false;
				_hitObject = BulletCallBack.Shield;
				reffParticleHitWall.TriggerAction();
				ManagerSounds.PlayEffect("fx_shielddefended");
				callBackBullet(BulletCallBack.Shield, this);
			}
		}else if(collision.tag == "Wall"){
			if(!this._enemyBullet){
				EnableVisual(false);
				_state = BulletState.PASSIVE;
				reffParticleTrail.StartRemove();
				gameObject.GetComponent<CircleCollider2D>().enabled = false;
				_hitObject = BulletCallBack.Wall;
				reffParticleHitWall.TriggerAction();
				callBackBullet(BulletCallBack.Wall, this);
			}
		}

		if(collision.tag == "Body"){
			GameObject go = collision.gameObject.transform.parent.parent.gameObject;
			Character chr = go.GetComponent<Character>();
			// Overlap with the shooter's own body is skipped and the bullet stays active.
			if(!CanHit(collision.gameObject)){
				return;
			}
			EnableVisual(false);
			_state = BulletState.PASSIVE;
			reffParticleTrail.StartRemove();
			// The flight ends either way, but only an IDLE target is hit; a target in any other
			// state produces a NONE report.
			if(chr.charState == CharState.IDLE){
				gameObject.GetComponent<CircleCollider2D>().enabled = false;
				_hitObject = BulletCallBack.Body;
				chr.Hit(_hitObject, _spellID);
				Hit();
				callBackBullet(_hitObject, this);
			}
			else{
				callBackBullet(BulletCallBack.NONE, this);
			}
		}

		if(collision.tag == "Head"){
			GameObject go = collision.gameObject.transform.parent.parent.gameObject;
			Character chr = go.GetComponent<Character>();
			if(!CanHit(collision.gameObject)){
				return;
			}

			EnableVisual(false);
			_state = BulletState.PASSIVE;
			reffParticleTrail.StartRemove();
			if(chr.charState == CharState.IDLE){
				gameObject.GetComponent<CircleCollider2D>().enabled = false;
				_hitObject = BulletCallBack.Head;

				chr.Hit(_hitObject, _spellID);

				// Only enemy bullets play reffParticleHitChar on a head shot; for player bullets
				// Hit is not called here.
				if(this._enemyBullet){
					Hit();
					callBackBullet(_hitObject, this);
				}else{
					callBackBullet(_hitObject, this);
				}
			}else{
				callBackBullet(BulletCallBack.NONE, this);
			}
		}
	}

	public void Hit(){
		reffParticleHitChar.TriggerAction();
	}

	public void HitBonus(){
		reffParticleHitBonus.TriggerAction();
	}

	public void EnableVisual(bool visible){
		if(this.GetComponent<SpriteRenderer>() != null){
			this.GetComponent<SpriteRenderer>().enabled = visible;
		}

		if(this.GetComponent<Collider2D>() != null){
			this.GetComponent<Collider2D>().enabled = visible;
		}
	}

	private void Update(){
		if(_state != BulletState.ACTIVE){
			return;
		}

		if(_enemyBullet == false){
			_velocityY -= GRAVITY * Time.deltaTime;
		}

		// Each frame moves the bullet by velocity times 1.9 times deltaTime, so velocityX 2 at
		// deltaTime 0.02 moves it 0.076 in x.
		float speedK = 1.9f;
		float stepTime = Time.deltaTime * speedK;

		_xValue += (_velocityX * stepTime);
		_yValue += (_velocityY * stepTime);

		float deltaX = _xValue - _prevXValue;
		float deltaY = _yValue - _prevYValue;
		// The heading comes from this frame's displacement, so the sprite turns to follow the arc
		// as gravity bends it.
		_angleBullet = Mathf.Atan2(deltaY, deltaX) * 180 / Mathf.PI;

		_prevXValue = _xValue;
		_prevYValue = _yValue;

		transform.position = new Vector3(_xValue, _yValue, _vec3.z);
		transform.eulerAngles = new Vector3(0, 0, _angleBullet);

		Vector3 vec3ViewPort = Camera.main.WorldToViewportPoint(transform.position);
		// The flight ends once the bullet is more than 10% of the view past any edge, for example
		// at viewport x below -0.1 or above 1.1.
		float ignoreValue = 0.1f;
		if(vec3ViewPort.x < -ignoreValue || vec3ViewPort.y < -ignoreValue 
			|| vec3ViewPort.x > (1f + ignoreValue) || vec3ViewPort.y > (1f + ignoreValue)){
			EnableVisual(false);
			_state = BulletState.PASSIVE;
			reffParticleTrail.StartRemove();
			reffParticleHitChar.TriggerAction(_angleBullet);
			callBackBullet(BulletCallBack.Out, this);
		}
	}
}
