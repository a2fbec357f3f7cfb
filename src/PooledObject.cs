/*
 * Tracks whether its object is out of the pool. Spawn marks it out and, with AutoDestroy set,
 * schedules Destroy after AutoDestroyTime seconds. Destroy hands the object back to Pool. The
 * inPool flag turns a repeated Spawn or Destroy into a no-op.
 */
using UnityEngine;
using System.Collections;

public class PooledObject : MonoBehaviour {
    public bool AutoDestroy = true;
    public float AutoDestroyTime = 5f;

    private GameObject _gameObject;
    public GameObjectsPool Pool;
    bool inPool = true;

    void Start() {
        _gameObject = this.gameObject;
    }

    IEnumerator AutoDestroyProc() {
        yield return new WaitForSeconds(AutoDestroyTime);
        Destroy();
    }

    public void Spawn() {
        if ( !inPool ) {
            return;
        }
        inPool = false;

        if ( AutoDestroy ) {
            StartCoroutine(AutoDestroyProc());
        }
    }

    public void Destroy() {
        if ( inPool ) {
            return;
        }

        inPool = true;
        Pool.DestroyPulledObject(_gameObject);
    }
}
