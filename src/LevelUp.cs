/*
 * Hides its own game object when the level-up animation reports its end.
 */
using UnityEngine;

public class LevelUp : MonoBehaviour {

	// анимация окончилась
	public void OnAnimationEnd () {
        gameObject.SetActive(false);
	}
}
