/*
 * Each time the object is enabled, sets the Animator's State to 1 if its LevelSelect level's door
 * is open in the inventory, and to 0 otherwise.
 */
using UnityEngine;

public class MainMenuBossDoor : MonoBehaviour {
    public int Stage;
    Animator animator;
    LevelSelect levelSelect;
    Inventory inventory;
	void Awake () {
        inventory = GameObject.FindObjectOfType<MainMenu>().inventory;
        animator = GetComponent<Animator>();
        levelSelect = GetComponent<LevelSelect>();
    }

    private void OnEnable()
    {
        if (inventory.IsDoorOpened(levelSelect.Level))
            animator.SetInteger("State", 1);
        else
            animator.SetInteger("State", 0);
    }
}
