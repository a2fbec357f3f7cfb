/*
 * Removes the rock through its parent's PooledObject when OnAnimationDone is called, using the
 * reference cached in Start.
 */
using UnityEngine;

public class RockImpactDestroy : UnityEngine.MonoBehaviour
{
    private PooledObject po;

    private void Start()
    {
        po = transform.parent.GetComponent<PooledObject>();
    }

    private void OnAnimationDone()
    {
        po.Destroy();
    }
}
