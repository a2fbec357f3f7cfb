/*
 * Draws a text label above a target sprite with immediate-mode GUI, drifting upward and fading out
 * until it is handed back through its PooledObject. Init sets the text and colour and picks a
 * random sideways offset. Update fades the alpha, moves the label and scales the font to the
 * screen height. OnGUI places the label at the top of the sprite's bounds each frame.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    public Camera _camera;              // Reference to a camera                           
    public SpriteRenderer target;        // Target object for displaying text in world space
    public GUIStyle Style;              // Text style
    public float Speed = 12;            // Speed of moving text
    public float xRange = 10;
    public float fontHeight = 14;
    public float refScreenHeight = 480;

    float position;
    float xOffset;
    PooledObject _polledObject;
    string text = string.Empty;

    Color color;
    Vector2 size;
    float halfWidth;

    void Awake()
    {
        if (_camera == null)
        {
            _camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            if (_camera == null)
            {
                Debug.LogError("Camera is not assigned.");
                enabled = false;
            }
        }
        _polledObject = GetComponent<PooledObject>();
    }

    // Update the object's position 
    void Update()
    {
        // Font size follows screen height: fontHeight 14 on a 960-pixel-high screen with
        // refScreenHeight 480 gives 28.
        Style.fontSize = (int)(fontHeight * (Screen.height / refScreenHeight));
        // Alpha falls by 0.3 per unscaled second from 1, so the label lasts about 3.3 seconds even
        // while game time is scaled.
        color.a -= 0.3f * Time.unscaledDeltaTime;
        if (color.a <= 0 || target == null)
        {
            _polledObject.Destroy();
        }
        position -= Speed * Time.unscaledDeltaTime;
    }
    
    public void Init(SpriteRenderer target, string text, Color color)
    {
        this.text = text;
        this.target = target;
        this.color = color;
        this.color.a = 1f;
        position = 0;
        Style.alignment = TextAnchor.UpperCenter;
        // The box size is measured once here with the style's current font size, so later font
        // changes in Update don't resize it.
        size = Style.CalcSize(new GUIContent(text));
        halfWidth = size.x / 2;
        xOffset = Random.Range(-xRange, xRange);
    }

    void OnGUI()
    {
        if (target == null)
        {
            return;
        }

        // Convert world space position of camera to screen point
        Vector3 point = _camera.WorldToScreenPoint(new Vector3(target.transform.position.x, target.bounds.max.y, target.transform.position.z));

        // Set up the style
        Style.normal.textColor = color;

        // Drawing 
        GUI.Label(
            new Rect(point.x - halfWidth + xOffset, Screen.height - point.y + position - 14.0f, size.x, size.y),
            text,
            Style);
    }
}
