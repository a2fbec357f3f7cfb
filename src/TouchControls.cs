using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen buttons, on the HUD canvas. A finger pressed or lifted on Backward, Forward, Jump or
/// Fire (under "Touch Controlls", which the pause menu hides) raises the matching Down/Up event; a
/// finger lifted from PauseButton (beside them, so it stays on screen while paused) raises
/// OnPauseClicked unless the pause is blocked. The buttons carry no handler of their own, so their
/// pointer events reach this component on the canvas.
/// </summary>
public class TouchControls : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void VoidEventType();

    public static TouchControls Instance { get; private set; }

    public event VoidEventType OnBackwardDown = delegate {};
    public event VoidEventType OnBackwardUp = delegate {};
    public event VoidEventType OnForwardDown = delegate {};
    public event VoidEventType OnForwardUp = delegate {};
    public event VoidEventType OnJumpDown = delegate {};
    public event VoidEventType OnJumpUp = delegate {};
    public event VoidEventType OnFireDown = delegate {};
    public event VoidEventType OnFireUp = delegate {};
    public event VoidEventType OnPauseClicked = delegate {};

    /// <summary>
    /// Set by UI.BlockPauseMenu while a level loads; the Pause button is then ignored.
    /// </summary>
    public bool PauseBlocked { get; set; }

    void Awake()
    {
        // Set in Awake, so the character and the pause menu find it when they subscribe in OnEnable.
        Instance = this;
    }

    /// <summary>
    /// The name of the button under the finger: the object directly under this canvas or under its
    /// "Touch Controlls" that holds the object the press hit (the hit may be an image or text inside
    /// the button).
    /// </summary>
    private string ButtonName(PointerEventData data)
    {
        GameObject hit = data.pointerPressRaycast.gameObject;
        if (hit == null)
        {
            return string.Empty;
        }

        Transform button = hit.transform;
        while (button.parent != null && button.parent != transform && button.parent.name != "Touch Controlls")
        {
            button = button.parent;
        }

        return button.parent != null ? button.name : string.Empty;
    }

    public void OnPointerDown(PointerEventData data)
    {
        switch (ButtonName(data))
        {
            case "Backward":
                OnBackwardDown();
                break;
            case "Forward":
                OnForwardDown();
                break;
            case "Jump":
                OnJumpDown();
                break;
            case "Fire":
                OnFireDown();
                break;
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        // The release goes to the button that was pressed, even if the finger slid off it.
        switch (ButtonName(data))
        {
            case "Backward":
                OnBackwardUp();
                break;
            case "Forward":
                OnForwardUp();
                break;
            case "Jump":
                OnJumpUp();
                break;
            case "Fire":
                OnFireUp();
                break;
            case "PauseButton":
                if (!PauseBlocked)
                {
                    OnPauseClicked();
                }
                break;
        }
    }
}
