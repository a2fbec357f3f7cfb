/*
 * Abstract base for level doors that drive the shared use button. Entering the trigger picks the
 * button icon from the open and key state. Pressing use on a locked door with a key records the
 * unlock in the Inventory, swaps to the opened sprite and spends the key. Once the door is open,
 * pressing use loads TargetLevel. Subclasses define what counts as a key through CheckKey and
 * RemoveKey.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class Door : Interactable
{
	public AudioClip unlockSound;
	public AudioClip lockedSound;
	public Sprite OpenedDoor;
	public Sprite ClosedDoor;
	public bool IsOpened;

	public Sprite UseIcon;
	public Sprite NeedKeyIcon;
	public Sprite OpenDoorIcon;

	/// <summary>
	/// -1 means the next scene in build order, resolved in OnAwake.
	/// </summary>
	public int TargetLevel = -1;

	protected Inventory characterInventory;
	protected Image _useButtonIcon;

	protected override void OnAwake()
	{
		characterInventory = FindObjectOfType<Inventory>();
		_useButtonIcon = UseButton.GetComponent<Image>();
		if (IsOpened)
		{
			GetComponent<SpriteRenderer>().sprite = OpenedDoor;
		}
		else
		{
			GetComponent<SpriteRenderer>().sprite = ClosedDoor;
		}
		if (TargetLevel == -1)
		{
			TargetLevel = Application.loadedLevel + 1;
		}
	}

	protected override void OnEnter(Collider2D actor)
	{
		if (IsOpened)
		{
			_useButtonIcon.sprite = UseIcon;
		}
		else if (CheckKey())
		{
			_useButtonIcon.sprite = OpenDoorIcon;
		}
		else
		{
			_useButtonIcon.sprite = NeedKeyIcon;
		}
		UseButton.SetActive(true);
	}

	protected override void OnExit(Collider2D actor)
	{
		UseButton.SetActive(false);
	}

	protected override void OnUseButton()
	{
		if (!IsOpened)
		{
			if (CheckKey())
			{
				FindObjectOfType<Inventory>().UnlockDoor(TargetLevel);
				SoundManager.Instance.Play(unlockSound);
				_useButtonIcon.sprite = UseIcon;
				GetComponent<SpriteRenderer>().sprite = OpenedDoor;
				IsOpened = true;
				// The key is spent only after CheckKey passed and the door state was updated.
				RemoveKey();
			}
			else
			{
				SoundManager.Instance.Play(lockedSound);
			}
		}
		else
		{
			GameMaster.Instance.LoadLevel(TargetLevel, false);
		}
	}

	protected abstract bool CheckKey();

	protected abstract void RemoveKey();
}
