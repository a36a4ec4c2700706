/*
 * Base for fighters: holds the character's id, state, wand, spell, stand and facing, and turns
 * animation-state changes into Animator triggers. Subclasses fill in Activate, Hit and EnterFrame
 * and may override each behaviour.
 */
using UnityEngine;

public class Character : MonoBehaviour 
{
	public Chars charID;
	public CharState charState;

	protected WandState _wandState;

	protected float _charDirection;
	protected GameObject _goChar;
	protected Animator _animator;

	public CharAnimationState currentState;

	protected ItemStand _itemStand;
	public ItemWand _itemWand;
	public ItemSpell _itemSpell;

	protected float _xValue;

	public virtual void Activate(Vector3 position, Chars charID, Wands wandID, Spells spellID, ItemStand itemStand){}

	public void SetWandState(WandState wandState)
	{
		_wandState = wandState;
		// The wand is optional; the state is stored either way.
		if(_itemWand)
		{
			_itemWand.SetState(_wandState);
		}
	}

	public virtual void Hit(BulletCallBack hitPlace, Spells spellID){}

	public virtual void SetCharacterState(CharAnimationState newState)
	{
		// Repeating the current state returns early, so a trigger is not fired again for a state
		// already set.
		if(currentState == newState) return;
		currentState = newState;

		switch (currentState)
		{
		case CharAnimationState.Idle:
			IdleBehaviour();
			break;
		case CharAnimationState.Walk:
			WalkBehaviour();
			break;
		case CharAnimationState.Shoot:
			ShootBehaviour();
			break;
		case CharAnimationState.Dead:
			DeadBehaviour();
			break;
		case CharAnimationState.DeadHead:
			DeadHeadBehaviour();
			break;
		default:
			break;
		}
	}

	public virtual void SetStand(ItemStand itemStand)
	{
		_itemStand = itemStand;
		// Only upgrade stands are scaled by the facing: direction -1 mirrors it, and each call
		// multiplies the scale again.
		if(_itemStand.standType == StandType.ITEM_UPGRADE)
		{
			_itemStand.transform.localScale = _itemStand.transform.localScale * CharDirection;
		}
	}

	public virtual void RemoveStand()
	{
		// Destroys the stand object and clears the reference, so calling again does nothing.
		if(_itemStand != null)
		{
			Destroy(_itemStand.gameObject);
			_itemStand = null;
		}
	}

	public virtual void EnterFrame(float v = 0f){}

	public float CharDirection
	{
		get
		{
			return _charDirection;
		}
	}

	public float XValue
	{
		get
		{
			return _xValue;
		}
	}
	
	protected virtual void IdleBehaviour()
	{
		// Every behaviour checks for an Animator first, so a character without one only changes
		// currentState.
		if(_animator != null)
		{
			_animator.SetTrigger("Idle");
		}
	}
	
	protected virtual void WalkBehaviour()
	{
		if(_animator != null)
		{
			_animator.SetTrigger("Walk");
		}
	}
	
	protected virtual void ShootBehaviour()
	{
		if(_animator != null)
		{
			_animator.SetTrigger("Shoot");
		}
	}
	
	protected virtual void DeadBehaviour()
	{
		if(_animator != null)
		{
			_animator.SetTrigger("Die");
		}
	}

	protected virtual void DeadHeadBehaviour()
	{
		if(_animator != null)
		{
			_animator.SetTrigger("Die_Head");
		}
	}
}
