/*
 * Turns off the player character's invulnerability when this object starts.
 */
using UnityEngine;

public class DisableInvul : MonoBehaviour
{
    private void Start()
    {
        FindObjectOfType<Character>().DisableInvul(true);
    }
}
