using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteTiling : MonoBehaviour {

	//A dummy object for the sprite we're hiding
	GameObject dummyObj;

	void Awake() {
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		// Size of one tile in the object's unscaled units: world bounds divided by local scale,
		// e.g. bounds 3 by 6 at scale 1 by 2 give 3 by 3.
		Vector2 scale = new Vector2(
			spriteRenderer.bounds.size.x / transform.localScale.x,
			spriteRenderer.bounds.size.y / transform.localScale.y);

		dummyObj = new GameObject();
		SpriteRenderer dummyRenderer = dummyObj.AddComponent<SpriteRenderer>();
		dummyObj.transform.position = transform.position;
		dummyRenderer.sprite = spriteRenderer.sprite; // place the sprite there

		//если есть аниматор, поместить туда же
		Animator anim = GetComponent<Animator>();
		if (anim!=null) {
			Animator dummyAnim = dummyObj.AddComponent<Animator>();
			dummyAnim.runtimeAnimatorController = anim.runtimeAnimatorController;
		}

		//tiling sprite
		GameObject obj;
		// Starts at 1 because the dummy itself is the first tile; a sprite 4 tiles tall after
		// rounding makes 3 copies below it.
		for (int i = 1, sprCount = (int)Mathf.Round(spriteRenderer.bounds.size.y / scale.y); i < sprCount; i++) {
			obj = Instantiate(dummyObj) as GameObject;
			obj.transform.position = transform.position - new Vector3(0, scale.y, 0) * i;
			obj.transform.parent = transform;
		}

		// The dummy is parented only after the loop, so the copies are not cloned with it as a
		// child.
		dummyObj.transform.parent = transform;
		// The original renderer is hidden; the dummy and its copies now draw the sprite.
		spriteRenderer.enabled = false;
	}

}
