/*
 * Rolls each entry of the normal or boss table in order and spawns only the first one that
 * succeeds. The item and a teleport animation with its sound appear at the given position, raised
 * by that entry's YOffset.
 */
using UnityEngine;

public class LootSystem : MonoBehaviour {
	[System.Serializable]
	public class Loot {
		public GameObject Item;
		public float Chance;
		public float YOffset;
	}

	public Loot[] LootTable;
	public Loot[] BossLootTable;

	GameObject _animation;
	TeleportAnim teleportAnim;
	AudioSource audioSource;

	void Start () {
		_animation = transform.FindChild("LootAnimation").gameObject;
		teleportAnim = _animation.GetComponent<TeleportAnim>();
		audioSource = _animation.GetComponent<AudioSource>();
	}
	
	public void DropLoot(Vector3 position, bool bossLoot = false) {
		Loot[] table = LootTable;

		if ( bossLoot ) {
			table = BossLootTable;
		}

		for (int i = 0 ; i < table.Length ; i++ ) {
			// With int arguments the roll is 0 to 99, so Chance acts as a percentage: 25 passes on
			// 25 of the 100 values.
			if ( Random.Range(0, 100) < table[i].Chance ) {
				_animation.transform.position = position;
				_animation.transform.Translate(0f, table[i].YOffset, 0f);
				teleportAnim.StartAnimation();
				audioSource.Play();
				GameObject item = (GameObject)Instantiate(table[i].Item);
				item.transform.position = position;
				item.transform.Translate(0f, table[i].YOffset, 0f);
				break;
			}
		}
	}
}
