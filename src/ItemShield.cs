/*
 * Shows and runs the one-time shield around the player. Enable fades or snaps it in and then
 * pulses it, Disable fades it out, and Deffend spends it when an enemy bullet touches its collider
 * or when Kill calls UseShield. shieldState and _shieldUsed together gate every entry, and Init
 * must run at the start of each duel to allow another use. All fades are iTween value tweens on
 * this object, so each entry stops the running tween before starting its own.
 */
using UnityEngine;

public class ItemShield : MonoBehaviour {

    public Transform Text_Block;

    public ShieldState shieldState;
    public SpriteRenderer sprite;
    public Rigidbody2D rigidBody;
    public Collider2D collider2DShield;
    public float opacity;
    public float opacityMax;
    public float timeForEnable;
    public float timeForDisable;
    public float timeForDeffend;

    /// <summary>
    /// Set by a defence and cleared only by Init. While it is true, Enable does nothing.
    /// </summary>
    bool _shieldUsed;

    public void Init() {
        _shieldUsed = false;
        Text_Block.localScale = new Vector3(0, 0, 1);
    }

    public bool ShieldUsed {
        get {
            return _shieldUsed;
        }
    }

    public void UseShield() {
        Deffend();
    }

    /// <summary>
    /// Works only while ACTIVE and unspent. INACTION during the flash makes ShieldOn false. The
    /// flash ramps opacity to full over timeForDeffend, then Disable fades the shield out.
    /// </summary>
    public void Deffend() {
        if (shieldState != ShieldState.ACTIVE || _shieldUsed) {
            return;
        }
        _shieldUsed = true;
        SceneGame.Instance.CallBackPlayer("BulletsFinished", "Shield");

        iTween.Stop(gameObject);

        PopText();

        shieldState = ShieldState.INACTION;
        iTween.ValueTo(gameObject, iTween.Hash("from", opacity, "to", 1f, "time", timeForDeffend, "easetype", iTween.EaseType.easeInBounce,
            "onupdate", (System.Action<float>)((float newValue) => {
                opacity = newValue;
                sprite.color = new Color(1, 1, 1, opacity);
            }),
            "onComplete", (System.Action)(() => {
                Disable();
            })
        ));
    }

    /// <summary>
    /// Pops the text to full size in 0.08 s, then after 0.35 s fades its alpha out over 0.1 s. The
    /// scale stays at 1 until Enable, Init or Hide resets it.
    /// </summary>
    void PopText() {
        SpriteRenderer sr = Text_Block.GetComponent<SpriteRenderer>();
        iTween.Stop(Text_Block.gameObject);
        Text_Block.localScale = new Vector3(0, 0, 1);
        sr.color = new Color(1, 1, 1, 1);

        iTween.ValueTo(Text_Block.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.08f, "easetype", iTween.EaseType.easeInBounce,
            "onupdate", (System.Action<float>)((float newValue) => {
                Text_Block.localScale = new Vector3(newValue, newValue, 1);
            }),
            "onComplete", (System.Action)(() => {
                iTween.ValueTo(Text_Block.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.1f, "delay", 0.35f, "easetype", iTween.EaseType.linear,
                    "onupdate", (System.Action<float>)((float newValue) => {
                        sr.color = new Color(1, 1, 1, newValue);
                    }),
                    "onComplete", (System.Action)(() => {
                    })
                    
                ));
            })
        ));
    }

    /// <summary>
    /// Ignored when the shield is already active or spent. With anim and opacity below opacityMax,
    /// it fades up over 0.2 s before pulsing. Otherwise it snaps straight to opacityMax.
    /// </summary>
    public void Enable(bool anim = true) {
        if (shieldState == ShieldState.ACTIVE || _shieldUsed) {
            return;
        }

        Text_Block.localScale = new Vector3(0, 0, 1);

        shieldState = ShieldState.ACTIVE;

        collider2DShield.enabled = true;
        sprite.enabled = true;
        iTween.Stop(gameObject);

        if (opacity != opacityMax && anim) {
            float needTime = timeForEnable * Mathf.Abs(opacityMax - opacity) / opacityMax;
        } else {
            opacity = opacityMax;
            sprite.color = new Color(1, 1, 1, opacity);
            MakeIdle();
            return;
        }

        iTween.ValueTo(gameObject, iTween.Hash("from", opacity, "to", opacityMax, "time", 0.2f, "easetype", iTween.EaseType.easeInBounce,
            "onupdate", (System.Action<float>)((float newValue) => {
                opacity = newValue;
                sprite.color = new Color(1, 1, 1, opacity);
            }),
            "onComplete", (System.Action)(() => {
                opacity = opacityMax;
                MakeIdle();
            })
        ));
    }

    /// <summary>
    /// Zeroes only the sprite alpha and the text scale. shieldState and the collider are left as
    /// they are.
    /// </summary>
    public void Hide() {
        iTween.Stop(Text_Block.gameObject);
        Text_Block.localScale = new Vector3(0, 0, 1);
        sprite.color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// Loops opacity between opacityMax - 0.3 and opacityMax every 0.7 s. For example, opacityMax
    /// 0.8 pulses between 0.5 and 0.8.
    /// </summary>
    public void MakeIdle() {
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", opacityMax - 0.3f, "to", opacityMax, "time", 0.7f, "loopType", "pingPong", "easetype", iTween.EaseType.linear,
            "onupdate", (System.Action<float>)((float newValue) => {
                opacity = newValue;
                sprite.color = new Color(1, 1, 1, opacity);
            }),
            "onComplete", (System.Action)(() => {
            })
        ));
    }

    /// <summary>
    /// The collider goes off at once. Fade time scales with the remaining opacity: timeForDisable
    /// 0.4 at opacity 0.4 of max 0.8 gives 0.2 s. Without anim, or at zero opacity, the sprite is
    /// hidden immediately.
    /// </summary>
    public void Disable(bool anim = true)
    {
        if (shieldState == ShieldState.PASSIVE) {
            return;
        }
        collider2DShield.enabled = false;
        shieldState = ShieldState.PASSIVE;
        iTween.Stop(gameObject);

        float needTime;
        if (opacity != 0 && anim) {
            needTime = timeForDisable * opacity / opacityMax;
        } else {
            opacity = 0;
            sprite.color = new Color(1, 1, 1, opacity);
            sprite.enabled = false;
            return;
        }
    
        iTween.ValueTo(gameObject, iTween.Hash("from", opacity, "to", 0f, "time", needTime, "easetype", iTween.EaseType.easeInBounce,
            "onupdate", (System.Action<float>)((float newValue) => {
                opacity = newValue;
                sprite.color = new Color(1, 1, 1, opacity);
            }),
            "onComplete", (System.Action)(() => {
                opacity = 0;
                sprite.enabled = false;
            })
        ));
    }

    void OnTriggerEnter2D(Collider2D collision) {
        // Only colliders tagged bullet_enemy trigger a defence.
        if (collision.tag == "bullet_enemy") {
            Deffend();
        }
    }

    /// <summary>
    /// True only while ACTIVE and unspent. Kill checks this before letting the player die.
    /// </summary>
    public bool ShieldOn {
        get {
            if (!_shieldUsed && shieldState == ShieldState.ACTIVE) {
                return true;
            }
            return false;
        }
    }
}
