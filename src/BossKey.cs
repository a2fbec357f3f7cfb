/*
 * A boss-key part for the current stage. It hides itself on load if the inventory already holds
 * that part, and records the part on pickup.
 */
using UnityEngine;

public class BossKey : PickableItem
{
	public int Part;

	protected override void OnAwake()
	{
		if (Part != 0)
		{
			GetComponent<Animator>().SetInteger("Part", Part);
		}
		if (FindObjectOfType<Inventory>().IsHasBossKeyPart(GameMaster.Instance.Stage, Part))
		{
			gameObject.SetActive(false);
		}
	}

	protected override bool OnPickup()
	{
		SoundManager.Instance.PickupBossKey();
		characterInventory.AddBossKey(GameMaster.Instance.Stage, Part);
		return true;
	}
}
