/*
 * Raises OnActivate when a Player-tagged 2D collider enters this trigger and OnDeactivate when it
 * leaves, each switchable by its flag.
 */
using UnityEngine;

public class TriggerZone : MonoBehaviour {

    // event
    public delegate void VoidEventType();
    /// <summary>
    /// The empty default delegates let the events be raised with no subscribers.
    /// </summary>
    public event VoidEventType OnActivate = delegate { };
    public event VoidEventType OnDeactivate = delegate { };

    public bool SendActivateEvent = true;
    public bool SendDeactivateEvent = true;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (SendActivateEvent && other.CompareTag("Player"))
            OnActivate();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (SendDeactivateEvent && other.CompareTag("Player"))
            OnDeactivate();
    }

}
