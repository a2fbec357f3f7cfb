/*
 * Holds the UI Image used as the item's icon.
 */
using UnityEngine;

public class Item : MonoBehaviour {
    public UnityEngine.UI.Image icon;
}
