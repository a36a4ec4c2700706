/*
 * Runs the player's character through one duel. Activate places it on a stand, loads the
 * character, wand and spell, and applies the bought boosts; later boost changes arrive through
 * CallBackBoosts. EnterFrame is called each frame while the character is idle: it moves the
 * character with its stand and animates the arm, and a raised arm that reaches armAngleMax fires
 * Shoot. Shoot spreads the volley over time in AutoShoot, and each finished bullet comes back
 * through CallBackFinishSpell, which reports Next or GameOver. Incoming hits pass through Hit,
 * DelayKill and Kill, where an unspent shield absorbs the first lethal one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ItemPlayer : Character
{
    public bool IsPausable;

    public WandTarget Wand_Target;
    public ItemShield Item_Shield;

    /// <summary>
    /// Arm rotation in degrees about z. EnterFrame raises it at armSpeed per second up to
    /// armAngleMax and lowers it three times as fast down to armAngleMin.
    /// </summary>
    public float armSpeed;
    public float armAngleMin;
    public float armAngleMax;
    public float armAngle;
    /// <summary>
    /// UP while aiming, WAIT after a release until ArmBack runs, DOWN while the arm is lowering,
    /// and IDLE for the sine sway.
    /// </summary>
    public HandState handState;
    public Vector3 diff3;

    Transform _trArm;
    Transform _trWandPlace;

    /// <summary>
    /// Phase of the idle arm sway. Activate and TouchDown reset it so the sway restarts from zero.
    /// </summary>
    float _timeValue;

    public Transform Point_Center;

    /// <summary>
    /// _bulletCount counts the bullets of the current volley that have not finished yet. _enemyHits
    /// counts body and head hits in that volley and decides between Next and GameOver.
    /// </summary>
    int _bulletCount;
    int _enemyHits;
    int _headShots;

    /// <summary>
    /// 1 while the power-shot boost is active, otherwise 0. It is added to the spell's bullet
    /// count.
    /// </summary>
    int _additionalBullet;

    /// <summary>
    /// Sound handles from ManagerSounds. _soundIDShoot is set to -1 once the shot sound has been
    /// cut short.
    /// </summary>
    int _soundIDTargeting;
    int _soundIDShoot;

    // Use this for initialization
    void Start () {
        
    }
    
    /// <summary>
    /// Subscribes while enabled and unsubscribes in OnDisable, so a disabled player gets no boost
    /// changes. Both handlers read ManagerGame.Instance, so it must exist at those moments.
    /// </summary>
    void OnEnable() {
        ManagerGame.Instance.Player.callBackBoosts += CallBackBoosts;
    }

    void OnDisable() {
        ManagerGame.Instance.Player.callBackBoosts -= CallBackBoosts;
    }

    public override void Activate(Vector3 position, Chars charID, Wands wandID, Spells spellID, ItemStand itemStand) {
        // Resets state so a reused player starts idle, facing direction 1, with the sway at phase
        // zero.
        charState = CharState.IDLE;
        _charDirection = 1;
        _timeValue = 0;

        transform.position = position;
        _xValue = position.x;
 
        // The order matters. LoadChar finds the wand slot that LoadWand parents into, and
        // LoadSpell reads the charID that LoadChar sets.
        LoadChar(charID);
        LoadWand(wandID);
        LoadSpell(spellID);
        SetStand(itemStand);
        _itemStand.Activate(position);

        // Boost states are read once here. Init clears the used flag so each duel can spend the
        // shield once, and Enable(false) or Disable(false) skip the fade.
        bool boostState = ManagerGame.Instance.Player.dataBoostShield.State == BoostState.ACTIVE;
        Item_Shield.Init();
        if (boostState == true) {
            Item_Shield.Enable(false);
        } else {
            Item_Shield.Disable(false);
        }

        boostState = ManagerGame.Instance.Player.dataBoostBigWand.State == BoostState.ACTIVE;
        if (boostState == true) {
            // With the big-wand boost the marker is size 3 instead of 1.
            Wand_Target.SetSize(3);
        } else {
            Wand_Target.SetSize(1);
        }

        boostState = ManagerGame.Instance.Player.dataBoostPowerShot.State == BoostState.ACTIVE;
        if (boostState == true) {
            _additionalBullet = 1;
        } else {
            _additionalBullet = 0;
        }
    }

    /// <summary>
    /// Moves only the character, not the stand. EnterFrame continues from this x.
    /// </summary>
    public void SetXValue(Vector3 position) {
        transform.position = position;
        _xValue = position.x;
    }

    /// <summary>
    /// Starts aiming. From now on EnterFrame raises the arm, and the targeting sound plays until
    /// Shoot stops it.
    /// </summary>
    public void TouchDown()
    {
        ManagerMessage.TimeStamp_Touch();

        _timeValue = 0;
        SetCharacterState(CharAnimationState.Shoot);
        handState = HandState.UP;
        _soundIDTargeting = ManagerSounds.PlayEffect("spell_" + _itemSpell.spellID + "_targeting");
    }

    /// <summary>
    /// Fires only from a raised arm. WAIT blocks a second release until ArmBack starts lowering the
    /// arm. EnterFrame also calls this when the arm reaches its limit.
    /// </summary>
    public void Shoot()
    {
        if (handState != HandState.UP) {
            return;
        }
        ManagerMessage.TimeStamp_Release();

        // The targeting sound stops over 0.02 s as the shoot sound starts.
        ManagerSounds.StopSound(_soundIDTargeting, 0.02f);
        _soundIDShoot = ManagerSounds.PlayEffect("spell_" + _itemSpell.spellID + "_shoot", 0, 0.02f);

        handState = HandState.WAIT;
        // The expected count is set before AutoShoot begins. For example, a 3-bullet spell with
        // power shot waits for 4 finishes.
        _bulletCount = _itemSpell.countBullets + _additionalBullet;
        _enemyHits = 0;

        StartCoroutine(AutoShoot());
        // The arm starts down after 0.3 s, however long the volley lasts.
        StartCoroutine(ArmBack(0.3f));
    }

    /// <summary>
    /// Applies boost changes mid-duel. A shield already spent this duel is not enabled again, but
    /// it can still be disabled.
    /// </summary>
    public void CallBackBoosts(Boosts boostID, BoostState state) {
        if (state == BoostState.ACTIVE) {
            if (boostID == Boosts.SHIELD) {
                if (!Item_Shield.ShieldUsed) {
                    Item_Shield.Enable();
                }
            } else if (boostID == Boosts.BIGWAND) {
                Wand_Target.SetSize(3);
            } else if (boostID == Boosts.POWERSHOT) {
                _additionalBullet = 1;
            }
        } else if (state == BoostState.PASSIVE) {
            if (boostID == Boosts.SHIELD) {
                Item_Shield.Disable();
            } else if (boostID == Boosts.BIGWAND) {
                Wand_Target.SetSize(1);
            } else if (boostID == Boosts.POWERSHOT) {
                _additionalBullet = 0;
            }
        }
    }


    IEnumerator AutoShoot()
    {
        // With power shot on a spell that fires all bullets at once (interval 0), the bullets are
        // spaced 0.34 s apart. A non-zero interval is kept as it is.
        float bulletInterval = _itemSpell.bulletInterval;
        
        if (_additionalBullet == 1) {
            if (_itemSpell.bulletInterval == 0) {
                bulletInterval += 0.34f;
            }
        }

        // The bullet count is fixed here, as Shoot fixed the expected count, so a power-shot change
        // mid-volley does not change it.
        int countBullets = _itemSpell.countBullets + _additionalBullet;
        for (int i = 0; i < countBullets; i++) {
            // Aim comes from the wand's world z rotation. When _charDirection is -1, 180 degrees
            // are added so the bullets fly the other way.
            float angleWand = _itemWand.transform.eulerAngles.z;

            if (_charDirection == -1) {
                angleWand += 180; 
            }

            // This wand and spell pair hides the wand while firing. ArmBack shows the dobby wand
            // again.
            if (_itemWand.wandID == Wands.dobby && _itemSpell.spellID == Spells.s07) {
                _itemWand.Hide();
            }

            ManagerMessage.TimeStamp_Shoot();
            _itemSpell.Shoot(angleWand, _itemWand.PointTarget.position);

            // With an interval of 0, every bullet fires in the same frame.
            if (0 < bulletInterval) {
                yield return new WaitForSeconds(bulletInterval);
            }
        }
    }

    /// <summary>
    /// Sets DOWN after the delay. EnterFrame then lowers the arm and returns the hand to IDLE.
    /// </summary>
    IEnumerator ArmBack(float delay)
    {
        yield return new WaitForSeconds(delay);

        handState = HandState.DOWN;

        if (_itemWand.wandID == Wands.dobby) {
            _itemWand.Show();
        }
    }

    /// <summary>
    /// Ignored unless the character is IDLE, so a dead or unloaded character takes no further hits.
    /// </summary>
    public override void Hit(BulletCallBack hitPlace, Spells spellID) {
        if (charState != CharState.IDLE) {
            return;
        }

        ManagerSounds.PlayEffect("spell_" + spellID + "_hitchar");
        ManagerSounds.PlayEffect("char_death_" + Random.Range(1, 3));

        // Spell s16 shows lightning and delays the kill by 0.35 s. Any other spell goes through a
        // zero delay.
        if (spellID == Spells.s16) {
            ManagerMessage.TimeStamp_HitChar();
            ItemLightning.ActivateStatic(transform.position);
            StartCoroutine(DelayKill(0.35f, hitPlace));
        } else {
            ManagerMessage.TimeStamp_HitChar();
            StartCoroutine(DelayKill(0f, hitPlace));
        }
    }


    /// <summary>
    /// Only Head and Body lead to Kill. Any other hit place ends here without effect.
    /// </summary>
    IEnumerator DelayKill(float time, BulletCallBack hitPlace) {
        yield return new WaitForSeconds(time);

        if (hitPlace == BulletCallBack.Head) {
            Kill();
        } else if (hitPlace == BulletCallBack.Body) {
            Kill();
        }
    }

    /// <summary>
    /// Replaces the character model. The old model is unhooked from its collider trigger and
    /// destroyed before the prefab for charID is loaded from Resources.
    /// </summary>
    public void LoadChar(Chars charID)
    {
        this.charID = charID;

        if (_goChar) {
            _goChar.transform.Find("Collider").gameObject.GetComponent<TriggerProvider>().onTriggerEnter -= OnPlayerTriggerEnter;
            Destroy(_goChar);
            _goChar = null;
            _trArm = null;
            _trWandPlace = null;
        }

        var prefab = Resources.Load<GameObject>("Chars/Prefabs/ItemChar_" + charID);
        _goChar = Instantiate(prefab, transform);

        Transform trCharBottom = _goChar.transform.Find("Point_Bottom");

        Point_Center = _goChar.transform.Find("Point_Center");

        float scale = _goChar.transform.localScale.y;
        // Offsets the model so its Point_Bottom lands on this transform's origin, scaled by the
        // model's y scale. For example, a bottom at (0.2, -1.5) with scale 2 gives a local
        // position of (-0.4, 3).
        _goChar.transform.localPosition = new Vector3(trCharBottom.localPosition.x * -1 * scale, trCharBottom.localPosition.y * -1 * scale, 0);

        // The shield is kept on the same offset as the model.
        Item_Shield.transform.localPosition = _goChar.transform.localPosition;

        // The arm chain sits either directly under the model or under a body child. Both layouts
        // are handled.
        if (_goChar.transform.Find("shoulder_left") != null) {
            _trArm = _goChar.transform.Find("shoulder_left").Find("rotate_hand_to_shoot");
            _trWandPlace = _goChar.transform.Find("shoulder_left").Find("rotate_hand_to_shoot").Find("hand_left").Find("PointWand");
        } else {
            _trArm = _goChar.transform.Find("body").Find("shoulder_left").Find("rotate_hand_to_shoot");
            _trWandPlace = _goChar.transform.Find("body").Find("shoulder_left").Find("rotate_hand_to_shoot").Find("hand_left").Find("PointWand");
        }

        _goChar.transform.Find("Collider").gameObject.GetComponent<TriggerProvider>().onTriggerEnter += OnPlayerTriggerEnter;

        // SetCharacterState skips the call if the state was already Idle.
        _animator = _goChar.GetComponent<Animator>();
        SetCharacterState(CharAnimationState.Idle);
    }

    /// <summary>
    /// Tears down everything Activate loaded, unhooking events before destroying. State NONE makes
    /// Hit and EnterFrame ignore the player.
    /// </summary>
    public void UnloadAll()
    {
        charState = CharState.NONE;

        if (_goChar) {
            _goChar.transform.Find("Collider").gameObject.GetComponent<TriggerProvider>().onTriggerEnter -= OnPlayerTriggerEnter;
            Destroy(_goChar);
            _goChar = null;
            _trArm = null;
            _trWandPlace = null;
        }

        if (_itemStand != null) {
            Destroy(_itemStand.gameObject);
            _itemStand = null;
        }

        if (_itemWand) {
            // Wand_Target is reparented back to this object before the wand is destroyed, so the
            // marker is not destroyed along with it.
            Wand_Target.transform.parent = transform;
            Destroy(_itemWand.gameObject);
            _itemWand = null;
        }

        if (_itemSpell) {
            _itemSpell.CallBackFinish -= CallBackFinishSpell;
            Destroy(_itemSpell.gameObject);
            _itemSpell = null;
        }

        Item_Shield.Hide();
        Wand_Target.Hide();
    }

    /// <summary>
    /// _charDirection alternates between 1 and -1. AutoShoot adds 180 degrees to the aim while it
    /// is -1.
    /// </summary>
    public void Flip()
    {
        _charDirection *= -1;
        _goChar.transform.localScale = new Vector3(_goChar.transform.localScale.x * -1f, _goChar.transform.localScale.y, _goChar.transform.localScale.z);
    }

    /// <summary>
    /// Needs LoadChar first. The wand is parented to the joint above PointWand and placed at
    /// PointWand.
    /// </summary>
    public void LoadWand(Wands wandID)
    {
        if (_itemWand) {
            Wand_Target.transform.parent = transform;
            Destroy(_itemWand.gameObject);
            _itemWand = null;
        }

        var prefab = Resources.Load<GameObject>("Wands/Game/Prefabs/Wand_" + wandID);
        var go = Instantiate(prefab, _trWandPlace.parent);
        _itemWand = go.GetComponent<ItemWand>();
        _itemWand.SetToPosition(_trWandPlace.position);

        _itemWand.SetState(_wandState);

        // The scale is the inverse of the model's x scale. A model at 2 gives the wand 0.5, which
        // cancels the enlargement.
        float scale = 1f / _goChar.transform.localScale.x;
        _itemWand.transform.localScale = new Vector3(scale, scale, 1);

        // The marker rides with the wand, distanceFromTop further along local x than the wand's
        // target point, with its world rotation cleared.
        Wand_Target.transform.parent = go.transform;
        Vector3 vec = _itemWand.PointTarget.localPosition;
        Wand_Target.transform.localPosition = new Vector3(vec.x + Wand_Target.distanceFromTop, vec.y, vec.z);
        Wand_Target.transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// The old spell is unhooked first so its bullets no longer report. The new spell is created at
    /// the scene root, not under the player.
    /// </summary>
    public void LoadSpell(Spells spellID)
    {
        if (_itemSpell) {
            _itemSpell.CallBackFinish -= CallBackFinishSpell;
            Destroy(_itemSpell.gameObject);
            _itemSpell = null;
        }

        var prefab = Resources.Load<GameObject>("Spells/Prefabs/ItemSpell_" + spellID);
        var go = Instantiate(prefab);
        _itemSpell = go.GetComponent<ItemSpell>();
        _itemSpell.CallBackFinish += CallBackFinishSpell;
        _itemSpell.SetCharID(charID);
        _itemSpell.spellID = spellID;
    }

    /// <summary>
    /// Runs once per finished bullet, and every outcome counts down _bulletCount. Wall, Body and
    /// Head pass the shot clip's remaining time (length minus play position) to StopSound; for
    /// example, a 1.2 s clip at 0.5 s passes 0.7. Only Body and Head count as hits and are reported
    /// to SceneGame.
    /// </summary>
    void CallBackFinishSpell(BulletCallBack outcome, ItemBullet itemBullet)
    {
        _bulletCount--;
        Debug.Log("BulletCallBack = " + outcome);

        if ( outcome == BulletCallBack.Wall) {
            ItemAudioSource sourceAudio = ManagerSounds.GetItemAudioSource(_soundIDShoot);
            if (sourceAudio != null) {
                if (sourceAudio.state != ItemAudioState.NONE) {
                    float remainingTime = sourceAudio.dataSound.sound.length - sourceAudio.source.time;
                    sourceAudio.StopSound(remainingTime);
                    _soundIDShoot = -1;
                }
            }
            ManagerMessage.TimeStamp_HitWall();
        } else if (outcome == BulletCallBack.Body) {
            _enemyHits++;
            ItemAudioSource sourceAudio = ManagerSounds.GetItemAudioSource(_soundIDShoot);
            if (sourceAudio != null) {
                if (sourceAudio.state != ItemAudioState.NONE) {
                    float remainingTime = sourceAudio.dataSound.sound.length - sourceAudio.source.time;
                    sourceAudio.StopSound(remainingTime);
                    _soundIDShoot = -1;
                }
            }
            ManagerMessage.TimeStamp_Hit();
            ManagerSounds.PlayEffect("enemy_death_" + Random.Range(1, 3));
            SceneGame.Instance.CallBackPlayer("BulletHit", "Body", itemBullet);
        } else if (outcome == BulletCallBack.Head) {
            _enemyHits++;
            ItemAudioSource sourceAudio = ManagerSounds.GetItemAudioSource(_soundIDShoot);
            if (sourceAudio != null) {
                if (sourceAudio.state != ItemAudioState.NONE) {
                    float remainingTime = sourceAudio.dataSound.sound.length - sourceAudio.source.time;
                    sourceAudio.StopSound(remainingTime);
                    _soundIDShoot = -1;
                }
            }
            ManagerMessage.TimeStamp_Hit();
            ManagerSounds.PlayEffect("enemy_death_" + Random.Range(1, 3));
            SceneGame.Instance.CallBackPlayer("BulletHit", "Head", itemBullet);
        } else if (outcome == BulletCallBack.Out) {
            ManagerMessage.TimeStamp_Miss();
        }

        // After the last finish, any hit means Next and none means GameOver. For example, 3
        // bullets with one body hit report Next on the third finish.
        if (_bulletCount <= 0) {
            SceneGame.Instance.CallBackPlayer("BulletsFinished", 0 < _enemyHits? "Next": "GameOver");
        }
    }

    void OnPlayerTriggerEnter(Collider2D collider)
    {
    }

    public void Kill()
    {
        // An unspent active shield absorbs the kill instead of death.
        if (Item_Shield.ShieldOn) {
            Item_Shield.UseShield();
            SceneGame.Instance.CallBackPlayer("BulletsFinished", "Shield");
            return;
        }
        // DEAD makes Hit and EnterFrame return early.
        charState = CharState.DEAD;

        _itemWand.FadeOut();
        _itemStand.Hit();
        SetCharacterState(CharAnimationState.Dead);

        SceneGame.Instance.CallBackPlayer("GameOver", string.Empty);
    }


    public override void SetStand(ItemStand itemStand)
    {
        _itemStand = itemStand; 
    }

    public override void SetCharacterState(CharAnimationState newState)
    {
        // Requests for the state already current are ignored. Walk only runs its behaviour on a
        // static stand.
        if (currentState == newState) {
            return;
        }
        currentState = newState;

        switch (currentState) {
            case CharAnimationState.Idle:
                IdleBehaviour();
                break;

            case CharAnimationState.Walk:
                if (_itemStand.isStatic) {
                    WalkBehaviour();
                }
                break;

            case CharAnimationState.Shoot:
                ShootBehaviour();
                break;

            case CharAnimationState.Dead:
                DeadBehaviour();
                break;

            default:
                break;
        }
    }

    public override void EnterFrame(float v = 0f) {
        if (charState != CharState.IDLE) {
            return;
        }

        // The stand moves first, so the character takes its y and z from the stand's TargetPoint,
        // whether the broom is swaying or the top is fixed.
        _xValue += v;
        _itemStand.SetXValue(_xValue);

        Vector3 position = new Vector3(_xValue, _itemStand.TargetPoint.y, _itemStand.TargetPoint.z);
        transform.position = position;
        
        // Rising arm: armSpeed 90 at 60 fps adds 1.5 degrees a frame. Reaching armAngleMax clamps
        // the angle and fires.
        if (handState == HandState.UP) {
            armAngle += Time.deltaTime * armSpeed;
            if (armAngleMax <= armAngle) {
                armAngle = armAngleMax;
                _trArm.localEulerAngles = new Vector3(0, 0, armAngle);
                Shoot();
            } else {
                _trArm.localEulerAngles = new Vector3(0, 0, armAngle);
            }
        } else if (handState == HandState.DOWN) {
            // The arm lowers at three times armSpeed. At armAngleMin the hand goes IDLE and the
            // idle animation resumes.
            armAngle -= Time.deltaTime * armSpeed * 3;
            if (armAngle <= armAngleMin) {
                armAngle = armAngleMin;
                handState= HandState.IDLE;
                SetCharacterState(CharAnimationState.Idle);
            }
            _trArm.localEulerAngles = new Vector3(0, 0, armAngle);
        } else if (handState== HandState.IDLE) {
            // The angle is the sine of the phase, so the arm swings between -1 and 1 degrees, with
            // the phase advancing 5 per second.
            armAngle = Mathf.Sin(_timeValue);
            _trArm.localEulerAngles = new Vector3(0, 0, armAngle);
            _timeValue += Time.deltaTime * 5;
        }
    }
}
