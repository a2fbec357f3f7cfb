/*
 * A door that loads TargetLevel through GameMaster, where -1 means the scene after the current
 * one. Before the load, it can mark a named object to survive it.
 */
using UnityEngine;

public class SubLevelDoor : Interactable {
	public int TargetLevel = -1;
	public string savedObject;

	protected override void OnAwake() {
		if(TargetLevel == -1)
			TargetLevel = Application.loadedLevel + 1;
	}

	protected override void OnUseButton() {
		if(savedObject != string.Empty) {
			GameObject g = GameObject.Find(savedObject);
			DontDestroyOnLoad(g);
		}

		GameMaster.Instance.LoadLevel(TargetLevel, false);
	}
}
