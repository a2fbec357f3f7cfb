// Stand-in for a raycast platformer-controller kit (outside code): the input component the
// controller reads, written from its callers in src/ (CharacterMobileInput derives from it and fills
// these fields each frame). Only the fields src/ uses.
using UnityEngine;

/// <summary>
/// What the character is asked to do this frame. The RaycastCharacterController2D on the same object
/// reads it: x is the sideways move (1 runs, 0.5 walks, negative to the left), jumpButtonDown a new
/// jump press, dropFromPlatform a request to fall through the Platform2D it stands on. y,
/// jumpButtonHeld and swimButtonDown are kept for completeness; the stand-in controller has no
/// ladders, variable jump height or water.
/// </summary>
public class RaycastCharacterInput : MonoBehaviour
{
    public float x;
    public float y;
    public bool jumpButtonHeld;
    public bool jumpButtonDown;
    public bool dropFromPlatform;
    public bool swimButtonDown;
}
