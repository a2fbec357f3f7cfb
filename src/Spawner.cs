using UnityEngine;

public class Spawner : MonoBehaviour {
	[System.Serializable]
	public class SpawnObject {
		public GameObject Prefab; // префаб обекта
		public float VerticalOffset; // смещение для префаба по оси Y
		public bool Enabled; // объект разрешен для спавна
		public bool Spawned; // уже заспавлен
	}
	// объекты для спавна
	public SpawnObject[] Objects;

	void Start () {
		// найти все маркеры спавна объектов
		GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("SpawnPoint");

		// спавн объектов
		Inventory inv = FindObjectOfType<Inventory>();
		// Marks slots 1 to 3 as spawned when the matching boss key part is already held, so those
		// slots must hold the key parts.
		int stage = PlayerPrefs.GetInt("Keys", 0);
		// если полный ключ уже был поднят
		for (int i = 1; i <= 3; i++) {
			if (inv.IsHasBossKeyPart(GameMaster.Instance.Stage, i)) {
				Objects[i].Spawned = true;
			}
		}

		for (int i = 0; i < spawnPoints.Length; i++) {
			// случайный объект
			int prevIndex = Random.Range(0, Objects.Length);
			int index = prevIndex;
			while (true) {
				// если объект не был заспавлен
				// и объект не выключен в настройках
				if (!Objects[index].Spawned && Objects[index].Enabled) {
					GameObject obj = Instantiate(Objects[index].Prefab) as GameObject;
					// найти в нем объект визуализации
					Transform visual = obj.transform.FindChild("Visual");
					if (visual == null) {
						visual = obj.transform;
					}
					// Only the visual child is moved when there is one, so the root prefab stays
					// at its spawn origin.
					visual.position = new Vector3(spawnPoints[i].transform.position.x, spawnPoints[i].transform.position.y + Objects[index].VerticalOffset, spawnPoints[i].transform.position.z);
					Objects[index].Spawned = true;
					break;
				}
				// Steps round the array from the random start; after a full lap with nothing
				// available the spawn point stays empty.
				index++;
				if (index == Objects.Length)
					index = 0;
				if (index == prevIndex)
					break;
			}
			// уничтожить маркер спавна
			DestroyObject(spawnPoints[i]);
		}

		// уничтожить спавнер
		DestroyObject(gameObject);
	}
}
