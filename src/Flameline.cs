/*
 * Rising hazard that, while isEnabled, moves up at MoveSpeed, drags the camera's lower bound up
 * with it and kills the player on both trigger enter and stay.
 */
using UnityEngine;

public class Flameline : MonoBehaviour {

////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public float MoveSpeed = 1;
	public bool isEnabled;

	private CameraFollow _cameraFollow;
	private Transform _transform;

	private Character _character;

////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	void Start() {
		_cameraFollow = FindObjectOfType<CameraFollow>();
		_character = FindObjectOfType<Character>();
		_transform = transform;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag("Player") && isEnabled) {
			_character.Kill(true);
		}
	}
	
	void OnTriggerStay2D(Collider2D other) {
		if(other.CompareTag("Player") && isEnabled) {
			_character.Kill(true);
		}
	}
	
	void Update() {
		if(!isEnabled)
			return;

		_transform.Translate(0, MoveSpeed * Time.deltaTime, 0);
		// The camera's minimum Y trails the line at a fixed offset, so the view cannot scroll
		// below it.
		_cameraFollow.minY = _transform.position.y + 4.514129f;
	}
}
