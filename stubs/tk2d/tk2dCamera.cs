// Stand-in for a 2D toolkit's camera (outside code): tk2dCamera, written from its caller in src/
// (Switch's cut scene). Only the member it uses.
using UnityEngine;

/// <summary>
/// Holds the camera's zoom factor (1 = no zoom).
/// </summary>
public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor = 1f;
}
