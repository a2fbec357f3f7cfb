/*
 * One slot machine reel, drawn as a UI Image that cycles through Frames. Spin picks a random run
 * time and sets a target speed, and the speed eases toward the target each frame. Once the run
 * time ends, the target drops to zero and the reel settles on a frame of the form 3k+1. Blink
 * alternates a white and yellow tint every 0.2 seconds for 2.5 seconds. All timing uses unscaled
 * time, so Time.timeScale has no effect on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotMachine_Baraban : MonoBehaviour {
	public Sprite[] Frames;
	public float maxSpeed = 15f;
	public float MinSpinTime = 6f;
	public float MaxSpinTime = 9f;
	
	private Image image;
	private float currentSpeed, targetSpeed;
	
	private int currentFrame;
	private float frameTime;

	private float timeToStop;

	private float timeToBlinkStop;
	private float timeToBlinkPhaseChange;
	private bool blinkPhase = false;

	private void Awake() {
		image = GetComponent<Image>();
		
		currentFrame = GetFullFrame(Random.Range(0, Frames.Length));
		if(image != null) {
			image.sprite = Frames[currentFrame];
		}
	}

	private int GetFullFrame(int frame) {
		// Takes the middle frame of the group of three containing frame. For example, 5 gives 3 +
		// 1 = 4, and 2 gives 0 + 1 = 1.
		int t = frame / 3;
		int t2 = t * 3;
		return t2 + 1;
	}

	private void Update() {
		if(timeToBlinkStop > 0) {
			timeToBlinkStop -= Time.unscaledDeltaTime;
			timeToBlinkPhaseChange -= Time.unscaledDeltaTime;
			if(timeToBlinkPhaseChange <= 0) {
				if(blinkPhase) {
					blinkPhase = false;
					image.color = new Color32(255, 255, 255, 255);
				}
				else {
					blinkPhase = true;
					image.color = new Color32(255, 255, 0, 255);
				}
				timeToBlinkPhaseChange = .2f;
			}
		}
		else if(blinkPhase) {
			blinkPhase = false;
			timeToBlinkPhaseChange = 0;
			image.color = new Color32(255, 255, 255, 255);
		}

		if(currentSpeed == targetSpeed && currentSpeed == 0)
			return;

		if(timeToStop <= 0) targetSpeed = 0;
		else timeToStop -= Time.unscaledDeltaTime;

		if(Mathf.Abs(currentSpeed - targetSpeed) > 0.1f) {
			// Lerp by deltaTime eases the speed toward the target; once within 0.1 it snaps, so
			// the two can become exactly equal.
			currentSpeed = Mathf.Lerp(currentSpeed, targetSpeed, Time.unscaledDeltaTime);
		}
		else {
			currentSpeed = targetSpeed;
		}

		// A stopping reel below speed 2 settles at once on the middle of its current group of
		// three.
		if(targetSpeed == 0 && currentSpeed < 2) {
			currentFrame = GetFullFrame(currentFrame);
			image.sprite = Frames[currentFrame];
			currentSpeed = 0;
		}
		else {
			// Advances one frame every 1/currentSpeed seconds, for example 15 frames per second at
			// maxSpeed 15.
			if(frameTime >= 1 / currentSpeed) {
				frameTime = 0;
				currentFrame++;
				if(currentFrame >= Frames.Length)
					currentFrame = 0;
				image.sprite = Frames[currentFrame];
			}
		}
		frameTime += Time.unscaledDeltaTime;
	}

	public bool IsSpinning() {
		return currentSpeed > 0;
	}

	public int GetCurrentFrame() {
		return this.currentFrame;
	}

	public void Blink() {
		timeToBlinkStop = 2.5f;
		blinkPhase = false;
		timeToBlinkPhaseChange = 0;
	}

	public void StopBlink() {
		timeToBlinkStop = 0;
		blinkPhase = false;
		image.color = new Color32(255, 255, 255, 255);
	}

	public void Spin() {
		timeToStop = Random.Range(MinSpinTime, MaxSpinTime);
		this.targetSpeed = maxSpeed;
	}

	public void ForceStop() {
		timeToStop = 0;
		this.targetSpeed = 0;
		this.currentSpeed = 0;
		this.currentFrame = GetFullFrame(currentFrame);
		image.sprite = Frames[currentFrame];
		StopBlink();
	}
}
