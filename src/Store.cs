/*
 * A shop opened with the use button. Each item handler fills in the description, price and owned
 * count. When the money covers the price, it enables Buy and records SelectedItem and
 * SelectedCost. OnBuyItem deducts SelectedCost, adds one of SelectedItem, refreshes the count and
 * disables Buy once the money no longer covers another purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class Store : Interactable {
	public Text Description;
	public Text Cost;
	public Text Count;

	private Button buyItemButton;
	private GameObject storeInterface;

	private Inventory inventory;

	private bool interfaceActive = false;
	private int SelectedCost;
	private Inventory.E_ITEM SelectedItem;

	protected override void OnAwake() {
		storeInterface = _canvas.transform.Find("StoreInterface").gameObject;
		buyItemButton = storeInterface.transform.Find("Buy").GetComponent<Button>();
		// Buy stays disabled until an affordable item is chosen, since SelectedItem and
		// SelectedCost start at their defaults.
		buyItemButton.interactable = false;
		inventory = FindObjectOfType<Inventory>();
	}

	protected override void OnExit(Collider2D actor) {
		if(interfaceActive)
			storeInterface.SetActive(false);
		// The base call hides the use button after the shop panel is hidden.
		base.OnExit(actor);
	}

	protected override void OnUseButton() {
		SoundManager.Instance.ShopOpen();

		UseButton.SetActive(false);
		storeInterface.SetActive(true);
		interfaceActive = true;

		// Each opening starts with no selection shown and Buy disabled.
		buyItemButton.interactable = false;
		Description.text = string.Empty;
		Count.text = string.Empty;
		Cost.text = string.Empty;
	}

	public void OnClose() {
		SoundManager.Instance.Button();

		interfaceActive = false;
		storeInterface.SetActive(false);
		UseButton.SetActive(true);
	}

	public void OnMPBottle() {
		SoundManager.Instance.Button();

		Description.text = "Mana potion, restores 100% of MP.";
		Cost.text = "Price: 2500$";
		// Padded to two digits, so 7 owned shows as Quantity: 07.
		Count.text = "Quantity: " + inventory.GetItemCount(Inventory.E_ITEM.MP_BOTTLE).ToString("00");

		// Choosing an item the player cannot afford disables Buy but keeps the earlier
		// SelectedItem and SelectedCost, which cannot be bought until Buy is enabled again.
		if(inventory.Money >= 2500) {
			buyItemButton.interactable = true;
			SelectedCost = 2500;
			SelectedItem = Inventory.E_ITEM.MP_BOTTLE;
		}
		else {
			buyItemButton.interactable = false;
		}
	}

	public void OnHPBottle() {
		SoundManager.Instance.Button();

		Description.text = "Healing potion, restores 100% of HP.";
		Cost.text = "Price: 2500$";
		Count.text = "Quantity: " + inventory.GetItemCount(Inventory.E_ITEM.HP_BOTTLE).ToString("00");

		if(inventory.Money >= 2500) {
			buyItemButton.interactable = true;
			SelectedCost = 2500;
			SelectedItem = Inventory.E_ITEM.HP_BOTTLE;
		}
		else {
			buyItemButton.interactable = false;
		}
	}

	public void OnPhoenix() {
		SoundManager.Instance.Button();

		Description.text = "Phoenix feather. Revives the character at the beginning of the level.";
		Cost.text = "Price: 10000$";
		Count.text = "Quantity: " + inventory.GetItemCount(Inventory.E_ITEM.PHOENIX).ToString("00");

		if(inventory.Money >= 10000) {
			buyItemButton.interactable = true;
			SelectedCost = 10000;
			SelectedItem = Inventory.E_ITEM.PHOENIX;
		}
		else {
			buyItemButton.interactable = false;
		}
	}
	
	public void OnTicket() {
		SoundManager.Instance.Button();

		Description.text = "A ticket for one game on the slot machine.";
		Cost.text = "Price: 500$";
		Count.text = "Quantity: " + inventory.GetItemCount(Inventory.E_ITEM.LOTTERY_TICKET).ToString("00");

		if(inventory.Money >= 500) {
			buyItemButton.interactable = true;
			SelectedCost = 500;
			SelectedItem = Inventory.E_ITEM.LOTTERY_TICKET;
		}
		else {
			buyItemButton.interactable = false;
		}
	}

	public void OnBuyItem() {
		SoundManager.Instance.ShopBuy();

		// Buy is interactable only after a selection the money covered. For example, 3000 money
		// minus a 2500 potion leaves 500, and Buy is then disabled.
		inventory.Money -= SelectedCost;
		inventory.AddItem(SelectedItem, 1);
		Count.text = "Quantity: " + inventory.GetItemCount(SelectedItem).ToString("00");

		if(inventory.Money < SelectedCost) {
			buyItemButton.interactable = false;
		}
	}
}
