/*
 * Fills an Image towards a target value through a FloatLerp, showing value / maxValue as
 * fillAmount. It can also blink between its own colour and BlinkColor while the value is at or
 * below OnLessThan percent of the maximum. SetValue and SetMaxValue change the target and the
 * range, and Reset snaps the lerp to the shown value.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SmoothedProgressBar : MonoBehaviour {
  public float Smooth = 1.0f;

  [Header("Blink")]
  //blink image (when the value is less than 20)
  public bool Blink = false;
  public float OnLessThan = 20.0f;
  public Color BlinkColor;
  public float BlinkTime = 0.25f;

  private float value = 100.0f;
  private float maxValue = 100.0f;

  private FloatLerp lerpValue = new FloatLerp();

  private Image image;
  //old color, used for blink image
  Color oldColor;
  float blinkTimer = 0;
  bool phase = false;

  void Awake()
  {
    lerpValue = new FloatLerp(maxValue * Smooth, maxValue);
  }

  //SET SPRITE TO FILECAM. slider.type = FILECAM
  void Start()
  {
    image = GetComponent<Image>();
    if (image == null)
    {
      enabled = false;
    }

    // Lerp speed grows with maxValue and Smooth; a maximum of 200 with Smooth 0.5 gives 100.
    lerpValue.speed = maxValue * Smooth;

    // set default color
    oldColor = image.color;
  }

  void Update()
  {
    lerpValue.Update();

    value = lerpValue.value;
    image.fillAmount = value / maxValue;

    // OnLessThan is a percentage: with maxValue 250 and OnLessThan 20, blinking starts at 50 or
    // below.
    if (Blink && value <= ((maxValue / 100) * OnLessThan))
    {
      if (blinkTimer <= 0)
      {
        // Colours swap every BlinkTime unscaled seconds; oldColor is re-read just before
        // BlinkColor goes on, so colour changes made elsewhere between blinks are kept.
        blinkTimer = BlinkTime;
        // change color
        if (phase)
        {
          oldColor = image.color;
          image.color = BlinkColor;
        }
        else
        {
          image.color = oldColor;
        }
        phase = !phase;
      }
      else
      {
        blinkTimer -= Time.unscaledDeltaTime;
      }
    }
    else if (!phase)
    {
      // Leaving the blink while the blink colour shows puts the old colour back.
      image.color = oldColor;
      phase = true;
    }
  }

  public void SetMaxValue(float maxValue, float value = 0, bool setCurrent = false)
  {
    if (maxValue < 0.0f)
    {
      maxValue = 0.0f;
    }

    this.maxValue = maxValue;
    lerpValue.speed = maxValue * Smooth;

    if (setCurrent)
    {
      this.value = value;
      lerpValue.Set(value);
    }
  }

  public void SetValue(float value)
  {
    // Targets are clamped to 0..maxValue: 150 with a maximum of 100 becomes 100, and -5 becomes 0.
    if (value > maxValue)
    {
      lerpValue.value = maxValue;
    }
    else if (value < 0)
    {
      lerpValue.value = 0;
    }
    else
    {
      lerpValue.value = value;
    }
  }

  public void Reset()
  {
    lerpValue.Set(value);
  }
}
