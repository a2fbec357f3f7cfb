/*
 * Averages the per-frame rate over each updateInterval of real time and draws the result as a GUI
 * label sized to the screen. The label is red below 10 FPS, yellow below 30 and green otherwise.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {
    public float updateInterval = 0.5f;

    public TextAnchor Alignment;

    Rect Position; 

    float accum = 0;   
    int frames = 0;
    float timeLeft;    
    float fps;         

    private GUIStyle Style = new GUIStyle();

    void Awake() {
        Position.x = 0;
        Position.y = 0;
        // The label rect is taken from the screen size once, at Awake.
        Position.width = Screen.width;
        Position.height = Screen.height;

        timeLeft = updateInterval;
        Style.name = "FPSCounterStyle";
        Style.fontStyle = FontStyle.Bold;
        Style.padding.left = 5;
        Style.padding.right = 5;
        Style.padding.top = 3;
        Style.padding.bottom = 3;
        // Alignment is read only here, so changes after Awake do not move the label.
        Style.alignment = Alignment;
    }

    void Update() {

        timeLeft -= Time.unscaledDeltaTime;
        // 1 / unscaledDeltaTime gives real frames per second even in slow motion or paused.
        accum += 1 / Time.unscaledDeltaTime;
        ++frames;
   
        // Example: with updateInterval 0.5 and 16 ms frames, about 32 samples of roughly 62.5
        // accumulate before the average is published and the counters reset.
        if( timeLeft <= 0.0 ) {
            fps = accum / frames;
            timeLeft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }

    void OnGUI() {
        if (fps < 10)
            Style.normal.textColor = Color.red;
        else
        if (fps < 30)
            Style.normal.textColor = Color.yellow;
        else
            Style.normal.textColor = Color.green;
       
        GUI.Label (Position, string.Format ("{0:F2} FPS", fps), Style);
	}
}
