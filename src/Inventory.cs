/*
 * Keeps the player's inventory in PlayerPrefs: money, capped item counts per E_ITEM, twelve
 * boss-key flags and a door-unlock bitmask. The key flags form four stages of three parts, and the
 * public methods take 1-based stage and part numbers. Save packs one bit per key; Load unpacks
 * them and also resets the ScoreCounter. IsHasBossKeyPart and IsDoorOpened run Load themselves on
 * first use. The door for a level is bit Level-2, and Load always sets bit 0.
 */
using UnityEngine;
using System;

public class Inventory : MonoBehaviour {
	public enum E_ITEM
	{
		MP_BOTTLE,
		HP_BOTTLE,
		LOTTERY_TICKET,
		PHOENIX,

		/// <summary>
		/// E_ITEM_END is a count, not an item, and sizes the two count arrays.
		/// </summary>
		E_ITEM_END
	}
	
	private bool isLoaded;
	public int Money;
	public bool[] BossKeys = new bool[12];
	public bool HasLevelKey;

	private int[] ItemCount = new int[(int)E_ITEM.E_ITEM_END];
	/// <summary>
	/// Caps are zero until Start fills them, so AddItem called before Start caps every count at 0.
	/// </summary>
	private int[] MaxItemCount = new int[(int)E_ITEM.E_ITEM_END];
    private ScoreCounter _scoreCounter;

    public int DoorFlags { get; private set; }

	// Use this for initialization
	void Start () {
		MaxItemCount[(int)E_ITEM.MP_BOTTLE] = 99;
		MaxItemCount[(int)E_ITEM.HP_BOTTLE] = 99;
		MaxItemCount[(int)E_ITEM.PHOENIX] = 99;
		MaxItemCount[(int)E_ITEM.LOTTERY_TICKET] = 99;

        _scoreCounter = FindObjectOfType<ScoreCounter>();
	}

	/// <param name="item">Type of item</param>
	public int GetItemCount (E_ITEM item)
	{
		if (item < 0 || item > E_ITEM.E_ITEM_END) {
			return 0;		
		}
		
		return ItemCount [(int)item];
	}

	public void AddItem (E_ITEM item, int count)
	{
		if (item < 0 || item > E_ITEM.E_ITEM_END || count < 0) {
			return;		
		}

		// 95 held plus 10 added exceeds 99, so the count is set to 99.
		if (ItemCount [(int)item] + count > MaxItemCount [(int)item]) {
			ItemCount [(int)item] = MaxItemCount [(int)item];		
		} else {
			ItemCount [(int)item] += count;		
		}
	}

	public int RemoveItem (E_ITEM item, int count)
	{
		// Removal stops at zero and returns the new count: 2 held minus 5 gives 0.
		if (ItemCount [(int)item] - count < 0) {
			return ItemCount [(int)item] = 0;		
		}
		
		return ItemCount [(int)item] -= count;
	}

	public bool IsHasBossKey (int stage)
	{
		// Stages 1–4 map to 0–3, and each stage owns three consecutive slots, so stage 2 checks
		// slots 3, 4 and 5.
		stage--;
		if (stage < 0 || stage > 3) {
			return false;		
		}

		return BossKeys [stage*3] && BossKeys [stage*3 + 1] && BossKeys [stage*3 + 2];
	}

	public bool IsHasBossKeyPart (int stage, int part)
	{	
		if (!isLoaded) {
			Load ();		
		}

		stage--;
		part--;
		if (stage < 0 || stage > 3 || part < 0 || part > 2) {
			return false;		
		}
		
		return BossKeys [stage * 3 + part];
	}

	public void RemoveBossKeys (int stage)
	{
		stage--;
		if (stage < 0 || stage > 3) {
			return;		
		}

		// The chained assignment clears all three parts of the stage.
		BossKeys[stage*3] = BossKeys[stage*3+1] = BossKeys[stage*3+2] = false;
	}

	public void AddBossKey (int stage, int part)
	{
		stage--;
		part--;
		if (stage < 0 || stage > 3 || part < 0 || part > 2) {
			return;		
		}
		
		BossKeys [stage * 3 + part] = true;
	}

	public void Save () 
	{
		PlayerPrefs.SetInt("Money", Money);
		
		int keys = 0;
		for (int i = 0; i < 12; i++) 
		{
			if (BossKeys [i]) 
			{
				// Key i sets bit i. With keys 0 and 4 held, the stored value is 17. The 0x1F mask
				// has no effect for i below 12.
				keys |= 1 << (i & 0x1F);
			}
		}
		PlayerPrefs.SetInt("Keys", keys);
		
		PlayerPrefs.SetInt ("HPBottles", ItemCount [(int)E_ITEM.HP_BOTTLE]);
		PlayerPrefs.SetInt ("MPBottles", ItemCount [(int)E_ITEM.MP_BOTTLE]);
		PlayerPrefs.SetInt ("Tickets", ItemCount [(int)E_ITEM.LOTTERY_TICKET]);
		PlayerPrefs.SetInt ("Phoenix", ItemCount [(int)E_ITEM.PHOENIX]);
		PlayerPrefs.SetInt ("doors", DoorFlags);
		
		PlayerPrefs.Save ();
	}

	public void Load () 
	{
		// Each read falls back to its default when nothing was saved yet.
		Money = PlayerPrefs.GetInt("Money", 0);
        if(!_scoreCounter)
            _scoreCounter = FindObjectOfType<ScoreCounter>();
        // The score counter is reset on every Load, including the lazy loads.
        if (_scoreCounter)
            _scoreCounter.Reset();

		int keys = PlayerPrefs.GetInt("Keys", 0);
		for (int i = 0; i < 12; i++) 
		{
			if ((keys >> i & 1) == 1) 
			{
				BossKeys[i] = true;
			} 
			else 
			{
				BossKeys[i] = false;
			}
		}		
		
		ItemCount [(int)E_ITEM.HP_BOTTLE] = PlayerPrefs.GetInt ("HPBottles", 0);
		ItemCount [(int)E_ITEM.MP_BOTTLE] = PlayerPrefs.GetInt ("MPBottles", 0);
		ItemCount [(int)E_ITEM.LOTTERY_TICKET] = PlayerPrefs.GetInt ("Tickets", 0);
		// With no save, the player starts with 3 Phoenix items and 0 of the others.
		ItemCount [(int)E_ITEM.PHOENIX] = PlayerPrefs.GetInt ("Phoenix", 3);
		DoorFlags = PlayerPrefs.GetInt("doors");

		// Bit 0 is forced on, so the level 2 door always reads as open after a load.
		DoorFlags |= 1;
		
		isLoaded = true;
	}

	public bool IsDoorOpened (int Level) 
	{
		if (!isLoaded) 
		{
			Load();
		}
		
		// Level 4 reads bit 2.
		return (DoorFlags >> (Level - 2) & 1) == 1;
	}

	public void UnlockDoor (int Level)
	{
		// Masking keeps the shift within 0–31.
		DoorFlags |= 1 << ((Level - 2) & 0x1F);
	}

	public void LockDoor (int Level)
	{
		DoorFlags &= ~(1 << ((Level - 2) & 0x1F));
	}
}
