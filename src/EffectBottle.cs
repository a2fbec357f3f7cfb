/*
 * A pickup that applies EffectPrefab to the character when collected.
 */
using UnityEngine;

public class EffectBottle : PickableItem
{
	public GameObject EffectPrefab;

	protected override bool OnPickup()
	{
		character.AddEffect(EffectPrefab, 0f);
		return true;
	}
}
