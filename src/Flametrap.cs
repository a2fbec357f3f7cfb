/*
 * Flame trap whose burning phase comes from one of four sources chosen in ControlledBy: a
 * repeating timer, a Switch event, a TriggerZone's activate/deactivate events, or a BoolParam read
 * every frame. Each source sets isFlamePhase and the target alpha. Update applies that alpha to
 * the Flame child sprite, and OnTriggerStay2D hurts the player only during the flame phase.
 */
using UnityEngine;

public class Flametrap : MonoBehaviour {

	public enum EControl {
		TIMER,
		SWITCH,
		TRIGGER,
		VARIABLE
	}
	public EControl ControlledBy = EControl.TIMER;

	[HeaderAttribute("Switch Control")]
	public Switch Switch;
	
	[HeaderAttribute("Trigger Control")]
	public TriggerZone Trigger;
	public bool InverseTrigger;
	public bool StartOn = true;
	public bool InstantKill;

	[HeaderAttribute("Variable name")]
	public string VariableName;
	private BoolParam variable;
	
	[HeaderAttribute("Time Control")]
	public float StartDelay = 1f;
	public float FlamePhaseDuration = 3f;
	public float NoFlamePhaseDuration = 5f;
	public float DamageAmount = 25f;

	private bool isFlamePhase;
	private float timer;
	private FloatLerp alpha;

	private SpriteRenderer _flameSprite;
	private AudioSource _audioSource;

	void Start() {
		_audioSource = GetComponent<AudioSource>();
		_flameSprite = transform.FindChild("Flame").gameObject.GetComponent<SpriteRenderer>();
		
		// For TIMER the trap starts unlit, so the first flame comes after StartDelay; e.g.
		// StartDelay 1, FlamePhaseDuration 3, NoFlamePhaseDuration 5 gives off 0–1 s, on 1–4 s,
		// off 4–9 s, then repeats.
		timer = StartDelay;
		if((ControlledBy == EControl.SWITCH || ControlledBy == EControl.TRIGGER) && StartOn) {	
			alpha = new FloatLerp(2f, 1f);
			isFlamePhase = true;
		} else {
			alpha = new FloatLerp(2f, 0f);
		}

		// The BoolParam is looked up by GameObject name once, at Start.
		if(VariableName != string.Empty && ControlledBy == EControl.VARIABLE) {
			variable = GameObject.Find(VariableName).GetComponent<BoolParam>();
		}
	}

	/// <summary>
	/// Subscriptions use the same conditions as OnDisable, so handlers are added and removed in
	/// pairs.
	/// </summary>
	void OnEnable() {
		if(Switch != null && ControlledBy == EControl.SWITCH) {
			Switch.OnSwitch += OnSwitch;
		}

		if(Trigger != null && ControlledBy == EControl.TRIGGER) {
			Trigger.OnActivate += OnTriggerActivate;
			Trigger.OnDeactivate += OnTriggerDeactivate;
		}
	}
	
	void OnDisable() {
		if(Switch != null && ControlledBy == EControl.SWITCH) {
			Switch.OnSwitch -= OnSwitch;
		}

		if(Trigger != null && ControlledBy == EControl.TRIGGER) {
			Trigger.OnActivate -= OnTriggerActivate;
			Trigger.OnDeactivate -= OnTriggerDeactivate;
		}
	}

	void OnSwitch(bool isOn) {
		isFlamePhase = isOn;
		if(isFlamePhase) { 
			alpha.value = 1f; 
		} else { 
			alpha.value = 0f; 
		}
	}

	/// <summary>
	/// With InverseTrigger set, entering the zone turns the flames off and leaving turns them on.
	/// </summary>
	void OnTriggerActivate () { OnSwitch(!InverseTrigger); }
	void OnTriggerDeactivate () { OnSwitch(InverseTrigger); }
	
	void Update() {
		alpha.Update();
		_flameSprite.color = new Color(1f, 1f, 1f, alpha.value);
	
		// Если управление методом TIMER
		// то производит автоматический переход из фазы огонь/не огонь
		if(ControlledBy == EControl.TIMER) {
			if(isFlamePhase) {
				if(timer <= 0f) {
					timer = NoFlamePhaseDuration;
					isFlamePhase = false;
					alpha.value = 0f;
				} else timer -= Time.deltaTime;
			} else {
				if(timer <= 0f) {
					timer = FlamePhaseDuration;
					isFlamePhase = true;
					alpha.value = 1f;
				} else timer -= Time.deltaTime;
			}
		}

		// Если управление - переменной
		// инверсия вывоит эфект OnSwitch
		if(variable != null && ControlledBy == EControl.VARIABLE) {
			// Flames burn while the variable is false.
			OnSwitch(!variable.Value);
		}
	}
	
	/// <summary>
	/// Runs every physics step the player stays inside, so damage repeats for as long as contact
	/// lasts; InstantKill asks for 100 percent.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		if(isFlamePhase) {
			if(other.CompareTag("Player")) {
				if(InstantKill) {
					other.GetComponent<Character>().TakeDamagePercent(100f, true);
				} else {
					other.GetComponent<Character>().TakeDamagePercent(DamageAmount, true);
				}
			}
		}
	}
}
