/*
 * Tower shots return false for Enemy-tagged colliders, and otherwise damage any Character they hit
 * and return true.
 */
using UnityEngine;

public class TowerProjectile : BaseProjectile2D
{
	protected override bool OnHit(Collider2D other)
	{
		if (other.tag == "Enemy")
		{
			return false;
		}
		else
		{
			Character c = other.GetComponent<Character>();
			if (c != null)
			{
				c.TakeDamage(damage, true, true, false);
			}
		}
		return true;
	}
}
