/*
 * A door variant that shows its state through an Animator rather than sprite swaps. Its lock state
 * comes from the Inventory record for its target level, and its key is the current stage's boss
 * key.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossDoor : Door
{
	private Animator _animator;

	protected override void OnAwake()
	{
		_animator = GetComponent<Animator>();
		characterInventory = FindObjectOfType<Inventory>();
		_useButtonIcon = UseButton.GetComponent<Image>();
		if (TargetLevel == -1)
		{
			TargetLevel = Application.loadedLevel + 1;
		}
		// The Inventory record decides the initial state, so a door unlocked earlier loads already
		// open.
		IsOpened = characterInventory.IsDoorOpened(TargetLevel);
		if (IsOpened)
		{
			_animator.SetInteger("State", 1);
		}
		else
		{
			_animator.SetInteger("State", 0);
		}
	}

	protected override void OnUseButton()
	{
		if (!IsOpened)
		{
			if (CheckKey())
			{
				// Unlike the base Door, this path plays no sound and does not call RemoveKey.
				FindObjectOfType<Inventory>().UnlockDoor(TargetLevel);
				_useButtonIcon.sprite = UseIcon;
				_animator.SetInteger("State", 1);
				IsOpened = true;
			}
		}
		else
		{
			GameMaster.Instance.LoadLevel(TargetLevel, false);
		}
	}

	protected override bool CheckKey()
	{
		return (characterInventory.IsHasBossKey(GameMaster.Instance.Stage));
	}

	protected override void RemoveKey()
	{
		characterInventory.RemoveBossKeys(GameMaster.Instance.Stage);
	}
}
