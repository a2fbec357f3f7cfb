/*
 * A lever that flips IsOn on each use, swaps its sprite, optionally writes the state to a named
 * BoolParam and raises OnSwitch. With ShowCutScene the event is delayed: the screen fades to
 * black, then the camera jumps to TargetPosition, optionally zoomed, with the UI and follow script
 * off. It fades in, fires OnSwitch, holds two seconds, then fades again to restore everything. A
 * lever that cannot be turned off loses its use button after one use.
 */
using System.Collections;
using UnityEngine;

public class Switch : Interactable {
    public delegate void VoidEventTypeWBool(bool isOn);
    /// <summary>
    /// The empty delegate means OnSwitch can be raised with no subscribers and no null check.
    /// </summary>
    public event VoidEventTypeWBool OnSwitch = delegate { };

    public bool IsOn { get; protected set; }
    public bool SetVariable;

    public bool CanBeOff;
	public bool StartState;

	[Header("[ Sprites ]")]
	public Sprite OnImage;
	public Sprite OffImage;

	[Header("[ Cut scene ]")]
	public bool ShowCutScene;
	public Vector3 TargetPosition;
	public float ZoomFactor;
	float old_zoomFactor;
	
	[Header("[ Variable ]")]
	public string ParamName;
	BoolParam Variable;
    Vector3 oldCameraPosition;

	SpriteRenderer _renderer;
	CameraFollow _followScript;
	ScreenFadeInOut _screenFader;
	GameObject _ui;

	void Start() {
		_renderer = GetComponent<SpriteRenderer>();
		_ui = FindObjectOfType<UI>().gameObject;
		_followScript = _camera.GetComponent<CameraFollow>();
		_screenFader = FindObjectOfType<ScreenFadeInOut>();
		// When SetVariable is set, ParamName must name a scene object that carries a BoolParam.
		if ( SetVariable && ParamName != string.Empty ) {
            Variable = GameObject.Find(ParamName).GetComponent<BoolParam>();
		}
        
		IsOn = StartState;

        // A stored value overrides StartState; if a one-way lever was already flipped, its use
        // button is removed so it cannot be used twice.
        if (Variable != null)
        {
            IsOn = Variable.Value;
            if (IsOn != StartState && !CanBeOff)
            {
                UseButton.SetActive(false);
                UseButton = null;
            }
        }

		if ( IsOn ) {
			_renderer.sprite = OnImage;
		} else {
			_renderer.sprite = OffImage;
		}
    }

	protected override void OnUseButton() {
		IsOn = !IsOn;
        SoundManager.Instance.Switch();

		if ( SetVariable && Variable ) {
			Variable.Value = IsOn;
		}

		if ( IsOn ) {
			_renderer.sprite = OnImage;
		} else {
			_renderer.sprite = OffImage;
		}

		if (ShowCutScene) {
			StartCoroutine( CutScene() );
		} else {
			OnSwitch(IsOn);
		}

		if ( CanBeOff == false ) {
			UseButton.SetActive(false);
			UseButton = null;
		}
	}

	IEnumerator CutScene() {
		// The fader is sped up to 0.8 seconds for the cut scene, and its own duration is restored
		// only after the last fade completes.
		float oldFadeDuration = _screenFader.FadeDuration;

		_screenFader.FadeDuration = 0.8f;
		_screenFader.EndScene();

		while ( _screenFader.IsFadeInProcess() ) {
			yield return new WaitForEndOfFrame();
		}

		_followScript.enabled = false;
		_ui.SetActive(false);
        oldCameraPosition = _camera.transform.position;
        // A ZoomFactor of 0 leaves the camera zoom untouched both here and on restore.
        if (ZoomFactor != 0) {
            old_zoomFactor = _camera.GetComponent<tk2dCamera>().ZoomFactor;
            _camera.GetComponent<tk2dCamera>().ZoomFactor = ZoomFactor;
        }
		_camera.transform.position = TargetPosition;
		_screenFader.StartScene();

		while ( _screenFader.IsFadeInProcess() ) {
			yield return new WaitForEndOfFrame();
		}

		OnSwitch(IsOn);

		// Scaled time: the two-second hold lasts longer under slow motion.
		yield return new WaitForSeconds(2f);

		_screenFader.EndScene();

		while ( _screenFader.IsFadeInProcess() ) {
			yield return new WaitForEndOfFrame();
		}

        if (ZoomFactor != 0) {
            _camera.GetComponent<tk2dCamera>().ZoomFactor = old_zoomFactor;
        }
        _camera.transform.position = oldCameraPosition;
		_followScript.enabled = true;
		_ui.SetActive(true);

		_screenFader.StartScene();

		while ( _screenFader.IsFadeInProcess() ) {
			yield return new WaitForEndOfFrame();
		}

		_screenFader.FadeDuration = oldFadeDuration;
	}
}
