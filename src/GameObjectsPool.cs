/*
 * Keeps a list of inactive prefab instances, made in Start and parented to the pool, and hands
 * them out reactivated after calling their PooledObject Spawn. Returned objects are deactivated
 * and appended, so the front, longest-waiting object is reused first. With the list empty, a new
 * instance is made if CanGrow is set; otherwise null is returned.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameObjectsPool : MonoBehaviour {
    public GameObject GameObjectPrefab;
    public int InitialSize = 20;
    public bool CanGrow = true;

    List<GameObject> gameObjects;

    private void Start() {
        gameObjects = new List<GameObject>();

        for ( uint i = 0 ; i < InitialSize ; i++ ) {
            GameObject obj = (GameObject)Instantiate(GameObjectPrefab);
            // The prefab must carry a PooledObject; its Pool link is how the instance finds its
            // way back here.
            obj.GetComponent<PooledObject>().Pool = this;
            obj.SetActive(false);
            obj.transform.parent = transform;
            gameObjects.Add(obj);
        }
    }

    public GameObject GetObject(float x, float y) {
        if ( gameObjects.Count > 0 ) {
            GameObject obj = gameObjects[0];
            gameObjects.RemoveAt(0);
            obj.SetActive(true);
            obj.GetComponent<PooledObject>().Spawn();
            // Only x and y come from the caller; z is kept from the instance.
            obj.transform.position = new Vector3(x, y, obj.transform.position.z);
            return obj;
        } else {
            if ( CanGrow ) {
                // Grown instances are not added to the list now; they join it only when returned,
                // so the pool grows by one for each overflow.
                GameObject obj = (GameObject)Instantiate(GameObjectPrefab);
                obj.GetComponent<PooledObject>().Pool = this;
                obj.GetComponent<PooledObject>().Spawn();
                obj.transform.parent = transform;
                obj.transform.position = new Vector3(x, y, obj.transform.position.z);
                return obj;
            }
        }

        return null;
    }
    public GameObject GetObject() {
        if ( gameObjects.Count > 0 ) {
            GameObject obj = gameObjects[0];
            gameObjects.RemoveAt(0);
            obj.SetActive(true);
            obj.GetComponent<PooledObject>().Spawn();
            return obj;
        } else {
            if ( CanGrow ) {
                GameObject obj = (GameObject)Instantiate(GameObjectPrefab);
                obj.GetComponent<PooledObject>().Pool = this;
                obj.GetComponent<PooledObject>().Spawn();
                obj.transform.parent = transform;
                return obj;
            }
        }

        return null;
    }

    public GameObject GetObject(Vector2 position) {
        return GetObject(position.x, position.y);
    }

    public void DestroyPulledObject(GameObject obj) {
        // Before Start has built the list, a returned object is left as it is.
        if ( gameObjects == null ) {
            return;
        }

        obj.SetActive(false);
        gameObjects.Add(obj);
    }
}
