/*
 * Flickers a sprite by easing its alpha toward random targets between minIntensity and
 * maxIntensity. It picks a new target once the alpha is within 0.01 of the current one and skips
 * all work while the renderer is off screen.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class FlameLight : MonoBehaviour {
    SpriteRenderer _renderer;
    float targetIntensity;
    Color color;
    /// <summary>
    /// Starts true, so flickering waits until the renderer is first reported visible.
    /// </summary>
    bool bInvisible = true;

    [Range(0f, 1f)]
    public float minIntensity = 0.2625f;
    [Range(0f, 1f)]
    public float maxIntensity = 0.4625f;
    public bool UnscaletTime = true;
    public float smooth = 6.0f;

    // Use this for initialization
    void Start() {
        _renderer = this.GetComponent<SpriteRenderer>();
        if ( _renderer == null ) {
            this.enabled = false;
        }

        color = _renderer.color;
        targetIntensity = _renderer.color.a;
    }

    void OnBecameVisible() {
        bInvisible = false;
    }

    void OnBecameInvisible() {
        bInvisible = true;
    }

    // Update is called once per frame
    void Update() {
        if ( bInvisible ) {
            return;
        }

        if ( Mathf.Abs(targetIntensity - color.a) < (0.01f) ) {
            targetIntensity = Random.Range(minIntensity, maxIntensity);
        }

        if ( UnscaletTime ) {
            // Each frame closes a fixed fraction of the gap: at 60 FPS with smooth 6, about 10
            // percent.
            color.a = Mathf.Lerp(color.a, targetIntensity, Time.unscaledDeltaTime * smooth);
        } else {
            color.a = Mathf.Lerp(color.a, targetIntensity, Time.deltaTime * smooth);
        }

        _renderer.color = color;
    }
}
