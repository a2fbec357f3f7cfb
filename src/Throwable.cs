/*
 * Applies projectile hits by side. An enemy throw ignores enemies, damages any Character it
 * touches and can push it along its x direction; a player throw ignores the player and damages an
 * Enemy found on the struck collider's parent. It returns false only for the same-side tag.
 */
using UnityEngine;

public class Throwable : BaseProjectile2D
{
    protected override bool OnHit(Collider2D other)
    {
        if (isEnemy)
        {
            if (other.tag == "Enemy") return false;

            Character character = other.GetComponent<Character>();
            if (character != null)
            {
                character.TakeDamage(damage);
                if (AddImpulse)
                {
                    character.AddImpulse(direction.x, ImpulseForce);
                }
            }
        }
        else
        {
            if (other.tag == "Player") return false;
			
			if (other.transform.parent == null)
				return true;

            Enemy enemy = other.transform.parent.gameObject.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.TakeDamage(damage);
            }
        }
        return true;
    }
}
