/*
 * Flickers a glow sprite's alpha between min and max, both given on a 0 to 255 scale. Using the
 * absolute sine, min 100 and max 200 give 150, an alpha of about 0.59, when the sine is 0.5.
 */
using UnityEngine;

public class ItemTorch : MonoBehaviour
{
    public bool isOn;
    public float speed;
    public float min;
    public float max;

    public SpriteRenderer spriteGlow;
    private float _diff;
    private float _value;
    private float _timeValue;

    void Start()
    {
        _diff = max - min;
        spriteGlow.color = new Color(1f, 1f, 1f, max / 255f);
        _timeValue = 0;
    }

    void Update()
    {
        if (isOn)
        {
            _timeValue += Time.deltaTime * speed;
            float swingValue = Mathf.Abs(Mathf.Sin(_timeValue));
            _value = min + _diff * swingValue;
            spriteGlow.color = new Color(1f, 1f, 1f, _value / 255f);
        }
    }

}
