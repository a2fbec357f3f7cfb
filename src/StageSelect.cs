/*
 * Sets up a stage button: it is open in debug mode or when the door of the stage's first level is
 * open. It shows the opened or closed sprite every frame and on click opens the matching
 * level-select panel. StageCompletionReward 0 hides the cup, and 1 to 3 choose bronze, silver or
 * gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelect : MonoBehaviour {
    public int Stage;
    public Sprite OpenedImg, ClosedImg;

    public bool Opened = true;

    public Sprite BronzeCup;
    public Sprite SilverCup;
    public Sprite GoldCup;
    public int StageCompletionReward;
    GameObject stage_cup;

    private Image _image;
    MainMenu _mainmenu;

    void Awake() {
        _image = GetComponent<Image>();
        _mainmenu = GameObject.FindObjectOfType<MainMenu>();
        GetComponent<Button>().onClick.AddListener(OnClick);
        // The first level of stage N is (N − 1) * 5 + 2, so stage 1 checks level 2 and stage 3
        // checks level 12, matching LevelSelect's mapping.
        Opened = _mainmenu.OpenAllDoors || _mainmenu.inventory.IsDoorOpened((Stage - 1) * 5 + 2);

        stage_cup = transform.FindChild("Cup").gameObject;
        switch ( StageCompletionReward ) {
        case 0: {
                stage_cup.SetActive(false);
            } break;

        case 1: {
                stage_cup.GetComponent<Image>().sprite = BronzeCup;
            }   break;
            
        case 2: {
                stage_cup.GetComponent<Image>().sprite = SilverCup;
            } break;
        case 3: {
                stage_cup.GetComponent<Image>().sprite = GoldCup;
            } break;

        }
    }

    void Update() {
        if (Opened) {
            _image.sprite = OpenedImg;
        }
        else {
            _image.sprite = ClosedImg;
        }
    }

    void OnClick() {
		if (Opened) {
            SoundManager.Instance.Button();
			_mainmenu.SetSubmenu (Stage, MainMenu.Submenu.LevelSelect);
        }
    }
}
