using UnityEngine;

/// <summary>
/// Keeps the camera centred on the target (the object tagged "Player" when none is set), never
/// lower than minY, in its parent's space: the shake of the "Earthquake" parent adds on.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public float minY = float.MinValue;

    private Transform _transform;

    void Start()
    {
        _transform = transform;

        if (target == null)
        {
            target = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    void Update()
    {
        if (target == null)
        {
            return;
        }

        // The camera keeps its own z; only x and y follow the target.
        Vector3 position = _transform.localPosition;
        position.x = target.position.x;
        position.y = Mathf.Max(target.position.y, minY);
        _transform.localPosition = position;
    }
}
