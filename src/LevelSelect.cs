/*
 * Sets up a level button from the MainMenu inventory: it is open if that level's door is open or
 * debug OpenAllDoors is set. It swaps between the opened and closed sprites every frame and loads
 * the level by build index on click. With BossKey and KeyBlack children, it shows the colored key
 * when the stage's key part is owned, the black key when it is not, and neither while locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour {
    public int Level;
    public Sprite OpenedImg, ClosedImg;
    public bool Opened = true;
    GameObject BossKey, BlackKey;

    private Image _image;

    void Start() {
        _image = GetComponent<Image>();
        MainMenu mainMenu = GameObject.FindObjectOfType<MainMenu>();
        Inventory menuInventory = mainMenu.inventory;
        if (mainMenu.OpenAllDoors)
            Opened = true;
        else 
            Opened = menuInventory.IsDoorOpened(Level);

        GetComponent<Button>().onClick.AddListener(OnClick);

        Transform tempBossKey_ = transform.FindChild("BossKey");
        Transform blackBossKey = transform.FindChild("KeyBlack");

        if (tempBossKey_ != null && blackBossKey != null)
        {
            // Levels map to stages in blocks of five starting at level 2: levels 2 to 6 give stage
            // 1, and 7 to 11 give stage 2.
            int stage = ((Level - 2) / 5) + 1;
            BossKey = tempBossKey_.gameObject;
            BlackKey = blackBossKey.gameObject;

            if (!Opened)
            {
                BlackKey.SetActive(false);
                BossKey.SetActive(false);
            }
            else
            {
                if (menuInventory.IsHasBossKeyPart(stage, BossKey.GetComponent<MainMenuKeyPart>().Part))
                {
                    BossKey.SetActive(true);
                    BlackKey.SetActive(false);
                }
                else
                {
                    BlackKey.SetActive(true);
                    BossKey.SetActive(false);
                }
            }
        }
    }

    void Update() {
        if (Opened)
        {
            _image.sprite = OpenedImg;
        }
        else
        {
            _image.sprite = ClosedImg;
        }
    }

    void OnClick() {
        if (Opened)
        {
            Application.LoadLevel(Level);
        }
    }
}
