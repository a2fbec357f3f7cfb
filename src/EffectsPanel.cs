/*
 * Lays out effects in a row under this panel: each new one takes the next slot of Width plus 4
 * units, duplicates are ignored, and removal slides later effects left by one slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectsPanel : MonoBehaviour {
	private List<BaseEffect> effects;

    void Awake()
    {
        effects = new List<BaseEffect>();
    }

	public void AddEffect(BaseEffect effect) {
		if (effects.Contains(effect))
			return;

		effect.transform.SetParent(transform);
        // Example: with two effects already listed and Width 20, the new one sits at x = 2 * 24 =
        // 48.
        effect.transform.localPosition = Vector3.right * effects.Count * (effect.Width + 4);
        effect.transform.localScale = Vector3.one;

        effects.Add(effect);

    }

	public void RemoveEffect(BaseEffect effect) {
        int index = effects.IndexOf(effect);
        if (index != (effects.Count - 1))
        {
            for (int i = index + 1; i < effects.Count; i++)
            {
                effects[i].transform.localPosition = new Vector3(effects[i].transform.localPosition.x - (effect.Width + 4), 0, 0);
            }
        }
        effects.Remove(effect);
    }

}
