/*
 * Holds the key part number that LevelSelect checks against the inventory.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuKeyPart : MonoBehaviour {
    public int Part;
}
