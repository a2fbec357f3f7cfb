/*
 * Passes DamageAmount to the player's TakeDamagePercent on entering the trigger, and again on
 * every physics step it stays inside. The thorns sound plays only on entry, and only when the
 * character is not invulnerable.
 */
using UnityEngine;

public class DamageZone : MonoBehaviour
{
	public float DamageAmount = 20.0f;

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.tag == "Player")
		{
			Character c = collider.GetComponent<Character>();
			if (!c.IsInvul())
			{
				SoundManager.Instance.ThornsDamage();
			}
			c.TakeDamagePercent(DamageAmount, false);
		}
	}
	void OnTriggerStay2D(Collider2D collider)
	{
		if (collider.tag == "Player")
		{
			Character c = collider.GetComponent<Character>();
			c.TakeDamagePercent(DamageAmount, false);
		}
	}
}
