using UnityEngine;

/// <summary>
/// A named flag, found by GameObject.Find(name); switches write it and traps read it.
/// </summary>
public class BoolParam : MonoBehaviour
{
    public bool Value;
}
