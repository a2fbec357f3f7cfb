/*
 * Decides a fireball hit by owner. Enemy fireballs return false for Enemy-tagged colliders, and
 * damage and push any Character they hit. Player fireballs return false for the Player, and damage
 * an Enemy found on the hit collider's parent.
 */
using UnityEngine;

public class Fireball_2 : BaseProjectile2D
{
	protected override bool OnHit(Collider2D other)
	{
		if (isEnemy)
		{
			if (other.tag == "Enemy")
			{
				return false;
			}
			else
			{
				Character character = other.GetComponent<Character>();
				if (character != null)
				{
					character.TakeDamage(damage, true, true, false);
					character.AddImpulse(direction.x, ImpulseForce);
				}
			}
		}
		else
		{
			if (other.tag == "Player")
			{
				return false;
			}
			else
			{
				if (other.transform.parent == null)
				{
					return true;
				}
				Enemy enemy = other.transform.parent.gameObject.GetComponent<Enemy>();
				if (enemy != null)
				{
					enemy.TakeDamage(damage);
				}
			}
		}
		return true;
	}
}
