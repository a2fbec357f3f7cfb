/*
 * Instantiates target unless an object named SubLevelParams(Clone) already exists in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParamBlock44 : MonoBehaviour {
	public GameObject target;

	void Start () {
		var prevSub = GameObject.Find ("SubLevelParams(Clone)");

		if ( prevSub == null ) {
			Instantiate (target);	
		}
	}
}
