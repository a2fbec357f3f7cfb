/*
 * Kills any Character that enters its trigger, after playing the thorns damage sound.
 */
using UnityEngine;

public class Thorns : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D collider) {
        Character character = collider.GetComponent<Character>();
        if (character != null)
        {
            SoundManager.Instance.ThornsDamage();
            character.Kill(false);
        }
	}
}
