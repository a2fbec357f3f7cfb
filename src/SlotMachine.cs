/*
 * A slot machine opened with the use button. OnStart spends one lottery ticket and starts the
 * three reels half a second apart. OnUpdate waits until all reels have stopped, then pays out:
 * three matching frames give ten of the prize, two give one, and the matching reels blink. phase
 * runs from Idle to StartSpin to Spining and back to Idle. OnClose stops the reels and resumes the
 * looping ambient sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SlotMachine : Interactable {
	public AudioClip AmbientSound, RollBarabanSound, WinSound;
	public GameObject AttackEffectPrefab;
	public GameObject DefenceEffectPrefab;

	private GameObject _interface;
	private Text ticketsCount;

	private Inventory inventory;

	private Animator handAnimation;
	private AudioSource audioSource;

	private bool interfaceActive = false;

	protected override void OnAwake() {
		_interface = _canvas.transform.Find("Interface").gameObject;

		Transform baraban = _interface.transform.FindChild("Baraban");
		ticketsCount = baraban.FindChild("Tickets").FindChild("TicketsCount").GetComponent<Text>();
		
		this.baraban[0] = baraban.FindChild("Baraban_1").GetComponent<SlotMachine_Baraban>();
		this.baraban[1] = baraban.FindChild("Baraban_2").GetComponent<SlotMachine_Baraban>();
		this.baraban[2] = baraban.FindChild("Baraban_3").GetComponent<SlotMachine_Baraban>();
		this.handAnimation = baraban.FindChild("Hand").GetComponent<Animator>();

		audioSource = GetComponent<AudioSource>();

		inventory = FindObjectOfType<Inventory>();
		phase = Phase.Idle;
	}

	protected override void OnExit(Collider2D actor) {
		// Leaving while the interface is open closes it, which also stops the reels.
		if(interfaceActive)
			OnClose();
		base.OnExit(actor);
	}

	protected override void OnUseButton() {
		UseButton.SetActive(false);

		// The count is padded to two digits, so 3 tickets reads Tickets: 03.
		ticketsCount.text = "Tickets: " + inventory.GetItemCount(Inventory.E_ITEM.LOTTERY_TICKET).ToString("00");
		_interface.SetActive(true);
		interfaceActive = true;
		audioSource.Stop();
	}

	public void OnClose() {
		SoundManager.Instance.Button();
		UseButton.SetActive(true);
		_interface.SetActive(false);
		interfaceActive = false;
		phase = Phase.Idle;

		baraban[0].ForceStop();
		baraban[1].ForceStop();
		baraban[2].ForceStop();

		audioSource.clip = AmbientSound;
		audioSource.loop = true;
		audioSource.Play();
	}

	public IEnumerator OnStartProc() {
		baraban[0].StopBlink();
		baraban[1].StopBlink();
		baraban[2].StopBlink();

		audioSource.loop = true;
		audioSource.Play();
		
		baraban[0].Spin();
		yield return new WaitForSeconds(0.5f);
		baraban[1].Spin();
		yield return new WaitForSeconds(0.5f);
		baraban[2].Spin();
		// Set only after the last reel has started, so OnUpdate cannot pay out while reels are
		// still being launched.
		phase = Phase.Spining;
	}

	private enum Phase { Idle, StartSpin, Spining };
	private Phase phase;

	public void OnStart() {
		// Ignored during a spin, so repeated presses cannot spend extra tickets.
		if(phase != Phase.Idle) return;

		audioSource.Stop();
		audioSource.clip = RollBarabanSound;
		phase = Phase.StartSpin;

		// With no tickets, phase stays StartSpin, so later presses are ignored until OnClose
		// resets it to Idle.
		if(inventory.GetItemCount(Inventory.E_ITEM.LOTTERY_TICKET) <= 0)
			return;

		// The value RemoveItem returns is displayed as the new ticket count.
		ticketsCount.text = "Tickets: " + inventory.RemoveItem(Inventory.E_ITEM.LOTTERY_TICKET, 1).ToString("00");
		
		SoundManager.Instance.SMHand();
		StartCoroutine(OnStartProc());
		handAnimation.enabled = true;
	}

	SlotMachine_Baraban[] baraban = new SlotMachine_Baraban[3];

	/// <summary>
	/// prise is a reel frame index. Stopped reels rest on frames 1, 4, 7, 10, 13 and 16 through
	/// GetFullFrame, which match these cases, and count multiplies the reward. For example, frame 4
	/// with count 10 gives ten times the attack effect's base duration.
	/// </summary>
	private void GiveAPrise(int prise, int count) {
		audioSource.clip = WinSound;
		audioSource.loop = false;
		audioSource.Play();

		switch(prise) {
			case 1: { //MP 100%
				inventory.AddItem(Inventory.E_ITEM.MP_BOTTLE, count);
				break;
			}
			case 4: { //Attack
				fk.AddEffect(AttackEffectPrefab, AttackEffectPrefab.GetComponent<BaseEffect>().BaseDuration * count);
				break;
			}
			case 7: { //Phoenix
				inventory.AddItem(Inventory.E_ITEM.PHOENIX, count);
				break;
			}
			case 10: { //HP 100%
				inventory.AddItem(Inventory.E_ITEM.HP_BOTTLE, count);
				break;
			}
			case 13: { //Defence
				fk.AddEffect(DefenceEffectPrefab, DefenceEffectPrefab.GetComponent<BaseEffect>().BaseDuration * count);
				break;
			}
			case 16: { //EXP
				fk.AddExpPercent(5 * count);
				break;
			}
		}
	}

	protected override void OnUpdate() {
		if(!interfaceActive || phase != Phase.Spining)
			return;

		// Runs once per spin: phase returns to Idle before the payout, so later frames return
		// early.
		if(!baraban[0].IsSpinning() && !baraban[1].IsSpinning() && !baraban[2].IsSpinning()) {
			if(audioSource.isPlaying)
				audioSource.Stop();
			phase = Phase.Idle;

			int g1 = baraban[0].GetCurrentFrame();
			int g2 = baraban[1].GetCurrentFrame();
			int g3 = baraban[2].GetCurrentFrame();

			// The checks run in order, so three different frames pay nothing.
			if(g1 == g2 && g1 == g3) {
				GiveAPrise(g1, 10);
				baraban[0].Blink();
				baraban[1].Blink();
				baraban[2].Blink();
			}
			else if(g1 == g2) {
				GiveAPrise(g1, 1);
				baraban[0].Blink();
				baraban[1].Blink();
			}
			else if(g1 == g3) {
				GiveAPrise(g1, 1);
				baraban[0].Blink();
				baraban[2].Blink();
			}
			else if(g2 == g3) {
				GiveAPrise(g2, 1);
				baraban[1].Blink();
				baraban[2].Blink();
			}
		}
	}
}
