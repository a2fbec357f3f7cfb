/*
 * Switches the menu between the main screen, stage select and one of four level-select panels by
 * toggling child objects. It records which one is showing so OnBack can undo one step. Start also
 * loads the Inventory that LevelSelect, StageSelect and MainMenuBossDoor read for door state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
	public enum Submenu {
		MainMenu = 0, StageSelect, LevelSelect
	}

	GameObject _mainMenu;
	GameObject _StageSelect;
	GameObject _GameName;
	GameObject _particleSystem;
	GameObject _staff;
	GameObject _wizardsHat;
	/// <summary>
	/// One panel per stage; SetSubmenu indexes them by stage number minus one.
	/// </summary>
	GameObject[] _LevelSelect = new GameObject[4];
	Submenu submenu;
	int LevelSelectIndex;

    public AudioSource music { get; private set; }

	[Header("Debug")]
	public bool OpenAllDoors;
    public Inventory inventory;

    void Start() {
		Transform Canvas = transform.FindChild("Canvas");
		_mainMenu = Canvas.FindChild("MainMenu").gameObject;
		_GameName = Canvas.FindChild("GameName").gameObject;
		_StageSelect = Canvas.FindChild("StageSelect").gameObject;
		_LevelSelect[ 0 ] = Canvas.FindChild("LevelSelect_1").gameObject;
		_LevelSelect[ 1 ] = Canvas.FindChild("LevelSelect_2").gameObject;
		_LevelSelect[ 2 ] = Canvas.FindChild("LevelSelect_3").gameObject;
		_LevelSelect[ 3 ] = Canvas.FindChild("LevelSelect_4").gameObject;
        music = GetComponent<AudioSource>();
		// These scene objects are found by name and hidden along with the main screen, so they
		// must exist when Start runs.
		_particleSystem = GameObject.Find("Particle System");
		_staff = GameObject.Find("Staff");
		_wizardsHat = GameObject.Find("WizardsHat");
        inventory = GetComponent<Inventory>();
        inventory.Load();
    }
    
	public void OnContinue() {
        SoundManager.Instance.Button();
		_StageSelect.SetActive(true);
		_mainMenu.SetActive(false);
		_GameName.SetActive(false);
		_particleSystem.SetActive(false);
		_staff.SetActive(false);
		_wizardsHat.SetActive(false);

		submenu = Submenu.StageSelect;
	}

	public void OnBack() {
        SoundManager.Instance.Button();
		// On the main screen, back does nothing; from a level panel it returns to stage select,
		// and from stage select it returns to the main screen.
		switch (submenu) {
		case Submenu.StageSelect:
			_StageSelect.SetActive(false);
			_mainMenu.SetActive(true);
			_GameName.SetActive(true);
			_particleSystem.SetActive(true);
			_staff.SetActive(true);
			_wizardsHat.SetActive(true);

			submenu = Submenu.MainMenu;
			break;

		case Submenu.LevelSelect:
			_StageSelect.SetActive(true);
			_LevelSelect [LevelSelectIndex].SetActive (false);

			submenu = Submenu.StageSelect;
			break;
		}
	}

	public void OnExit() {
        SoundManager.Instance.Button();
		Application.Quit();
	}

	public void SetSubmenu(int index, Submenu submenu) {
		this.submenu = submenu;
		// Stage numbers start at 1, so stage 1 opens _LevelSelect[0]; index must be 1 to 4.
		LevelSelectIndex = index - 1;
		_LevelSelect[ LevelSelectIndex ].SetActive (true);
		_StageSelect.SetActive(false);
	}
}
