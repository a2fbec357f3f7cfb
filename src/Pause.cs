/*
 * Runs the in-game pause menu: a pause click from TouchControls, or Escape while paused, toggles
 * between play and pause. Pausing hides the money, HP/MP/EXP and touch-control HUD objects, sets
 * PauseController.activatePause, and refreshes the item counts and key icons from the Inventory;
 * resuming reverses this. A talents panel can replace the menu, and while it is open the pause
 * button returns to the menu instead of resuming. Awake looks up every UI piece by child name, so
 * the hierarchy names must match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EleckTek;

[RequireComponent(typeof(PauseController))]
public class Pause : MonoBehaviour
{
    /// <summary>
    /// Full-colour and black-and-white sprites for the Phoenix and Ticket slots, shown when the
    /// player has at least one of that item or none.
    /// </summary>
    public Sprite Phoenix;
    public Sprite PhoenixBnW;
    public Sprite LotteryTicket;
    public Sprite LotteryTicketBnW;

    bool paused = false;
    PauseController _controller;
    CharacterMobileInput _mobileInput;
    //pause menu interface
    GameObject pauseMenuInterface;

    GameObject levelKeyIcon;
    GameObject bossKey1Icon;
    GameObject bossKey2Icon;
    GameObject bossKey3Icon;

    Text MPBottleCount;
    Text HPBottleCount;
    Text PhoenixCount;
    Text TicketCount;

    Inventory inventory;
    GameObject Talents;

    GameObject _HPMPEXP, _Money, _TouchControls;

    /// <summary>
    /// Set when the menu opens and cleared at the end of that frame by UnlockKey, so an Escape
    /// key-up in the same frame cannot close the menu it just opened.
    /// </summary>
    bool bLockBackKey = false;

    /// <summary>
    /// True while the talents panel replaces the pause menu; OnPause then acts as a back button.
    /// </summary>
    bool bInTalentsMenu = false;

    //подписка на событие кнопки паузы
    void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable keeps the handler from being attached
        // twice across enable and disable cycles.
        TouchControls.Instance.OnPauseClicked += OnPause;
    }

    void OnDisable() {
        TouchControls.Instance.OnPauseClicked -= OnPause;
    }

    void Awake()
    {
        _controller = GetComponent<PauseController>();
        _mobileInput = FindObjectOfType<CharacterMobileInput>();

        // Money, HPMPEXP and Touch Controlls are looked up as siblings of this object under the
        // same parent, by exact name.
        _Money = transform.parent.FindChild("Money").gameObject;
        _HPMPEXP = transform.parent.FindChild("HPMPEXP").gameObject;
        _TouchControls = transform.parent.FindChild("Touch Controlls").gameObject;
        Talents = transform.Find("SkillsMenu").gameObject;
        // find pause menu interface
        Transform panel = transform.Find("Interface");

        // if it not found
        if (panel == null)
        {
            // Without the interface, the component disables itself and stops here, leaving the
            // icon and count fields unassigned.
            Debug.LogError("PauseMenuInterface object not found !!!");
            enabled = false;
            return;
        }
        else
        {
            pauseMenuInterface = panel.gameObject;
        }
        levelKeyIcon = pauseMenuInterface.transform.FindChild("LevelKey").gameObject;
        bossKey1Icon = pauseMenuInterface.transform.FindChild("BossKey_1").gameObject;
        bossKey2Icon = pauseMenuInterface.transform.FindChild("BossKey_2").gameObject;
        bossKey3Icon = pauseMenuInterface.transform.FindChild("BossKey_3").gameObject;
        MPBottleCount = pauseMenuInterface.transform.FindChild("MPBottle").FindChild("Text").GetComponent<Text>();
        HPBottleCount = pauseMenuInterface.transform.FindChild("HPBottle").FindChild("Text").GetComponent<Text>();
        PhoenixCount = pauseMenuInterface.transform.FindChild("Phoenix").FindChild("Text").GetComponent<Text>();
        TicketCount = pauseMenuInterface.transform.FindChild("Ticket").FindChild("Text").GetComponent<Text>();
        
        inventory = GameObject.FindObjectOfType<Inventory>();
    }
    // возвращает ключ в рабочее состояние, через цикл
    IEnumerator UnlockKey() {
        // Waiting for the end of the frame lets this frame's Update run while the lock is still
        // set.
        yield return new WaitForEndOfFrame();
        bLockBackKey = false;
    }

    //events
    public void OnPause()
    {
        SoundManager.Instance.Button();
        // если была нажата кнопка паузы в меню таланов
        if (bInTalentsMenu) {
            OnTalentsBack();
            return;
        }
        
        if (!paused)
        {
            SoundManager.Instance.Pause();
            _mobileInput.Reset();

            bLockBackKey = true;
            paused = true;
            _controller.activatePause = true;
            pauseMenuInterface.SetActive(true);
            _Money.SetActive(false);
            _HPMPEXP.SetActive(false);
            _TouchControls.SetActive(false);
            // update count
            MPBottleCount.text = inventory.GetItemCount(Inventory.E_ITEM.MP_BOTTLE).ToString("00");
            // Counts use the 00 format, so 5 shows as 05 while 123 keeps all three digits; the MP
            // slot's Animator gets State 2 and the HP slot's State 1 when the player has any, and
            // 0 when empty.
            if (inventory.GetItemCount(Inventory.E_ITEM.MP_BOTTLE) > 0) {
                MPBottleCount.transform.parent.gameObject.GetComponent<Animator>().SetInteger("State",2);
            } else {
                MPBottleCount.transform.parent.gameObject.GetComponent<Animator>().SetInteger("State",0);
            }
            
            HPBottleCount.text = inventory.GetItemCount(Inventory.E_ITEM.HP_BOTTLE).ToString("00");
            if (inventory.GetItemCount(Inventory.E_ITEM.HP_BOTTLE) > 0)
            {
                HPBottleCount.transform.parent.gameObject.GetComponent<Animator>().SetInteger("State", 1);
            }
            else
            {
                HPBottleCount.transform.parent.gameObject.GetComponent<Animator>().SetInteger("State", 0);
            }
                PhoenixCount.text = inventory.GetItemCount(Inventory.E_ITEM.PHOENIX).ToString("00");
            if (inventory.GetItemCount(Inventory.E_ITEM.PHOENIX) > 0)
            {
                PhoenixCount.transform.parent.gameObject.GetComponent<Image>().sprite = Phoenix;
            }
            else
            {
                PhoenixCount.transform.parent.gameObject.GetComponent<Image>().sprite = PhoenixBnW;
            }
            TicketCount.text = inventory.GetItemCount(Inventory.E_ITEM.LOTTERY_TICKET).ToString("00");
            if (inventory.GetItemCount(Inventory.E_ITEM.LOTTERY_TICKET) > 0)
            {
                TicketCount.transform.parent.gameObject.GetComponent<Image>().sprite = LotteryTicket;
            }
            else
            {
                TicketCount.transform.parent.gameObject.GetComponent<Image>().sprite = LotteryTicketBnW;
            }
            levelKeyIcon.SetActive(inventory.HasLevelKey);
            // The boss key icons show which of the three parts for the current GameMaster stage
            // the inventory holds.
            bossKey1Icon.SetActive(inventory.IsHasBossKeyPart(GameMaster.Instance.Stage, 1));
            bossKey2Icon.SetActive(inventory.IsHasBossKeyPart(GameMaster.Instance.Stage, 2));
            bossKey3Icon.SetActive(inventory.IsHasBossKeyPart(GameMaster.Instance.Stage, 3));

            StartCoroutine(UnlockKey());

        }
        else
        {
            // Resuming leaves bLockBackKey and the talents flag alone; the talents panel is
            // already closed by then, because OnPause leaves through OnTalentsBack while it is
            // open.
            paused = false;
            _Money.SetActive(true);
            _HPMPEXP.SetActive(true);
            _TouchControls.SetActive(true);
            _controller.activatePause = false;
            pauseMenuInterface.SetActive(false);
        }
    }

    

    public void OnExit() {
        SoundManager.Instance.Button();
        // Loads the scene at build index 1.
        Application.LoadLevel(1);
    }
    

    public void OnTalents()
    {
        SoundManager.Instance.Button();
        pauseMenuInterface.SetActive(false);
        // Init runs before the panel is activated, so the panel is prepared before it first shows.
        Talents.GetComponent<SkillsMenu>().Init();
        bInTalentsMenu = true;
        Talents.SetActive(true);
    }

    // вызывается только из диалога
    public void OnPauseAndTalents()
    {
        // When the game is not paused yet, OnPause first pauses it the normal way, then the
        // talents panel replaces the menu straight away.
        OnPause();

        pauseMenuInterface.SetActive(false);
        Talents.GetComponent<SkillsMenu>().Init();
        bInTalentsMenu = true;
        Talents.SetActive(true);
    }
    public void OnTalentsBack() {
        SoundManager.Instance.Button();
        bInTalentsMenu = false;
        Talents.SetActive(false);
        // Shows the pause menu again and repeats the same count, animator and sprite refresh as
        // OnPause, so the slots reflect the inventory after the talents panel.
        pauseMenuInterface.SetActive(true);
        // update count
        MPBottleCount.text = inventory.GetItemCount(Inventory.E_ITEM.MP_BOTTLE).ToString("00");
        if (inventory.GetItemCount(Inventory.E_ITEM.MP_BOTTLE) > 0)
        {
            MPBottleCount.transform.parent.gameObject.GetComponent<Animator>().SetInteger("State", 2);
        }
        else
        {
            MPBottleCount.transform.parent.gameObject.GetComponent<Animator>().SetInteger("State", 0);
        }

        HPBottleCount.text = inventory.GetItemCount(Inventory.E_ITEM.HP_BOTTLE).ToString("00");
        if (inventory.GetItemCount(Inventory.E_ITEM.HP_BOTTLE) > 0)
        {
            HPBottleCount.transform.parent.gameObject.GetComponent<Animator>().SetInteger("State", 1);
        }
        else
        {
            HPBottleCount.transform.parent.gameObject.GetComponent<Animator>().SetInteger("State", 0);
        }
        PhoenixCount.text = inventory.GetItemCount(Inventory.E_ITEM.PHOENIX).ToString("00");
        if (inventory.GetItemCount(Inventory.E_ITEM.PHOENIX) > 0)
        {
            PhoenixCount.transform.parent.gameObject.GetComponent<Image>().sprite = Phoenix;
        }
        else
        {
            PhoenixCount.transform.parent.gameObject.GetComponent<Image>().sprite = PhoenixBnW;
        }
        TicketCount.text = inventory.GetItemCount(Inventory.E_ITEM.LOTTERY_TICKET).ToString("00");
        if (inventory.GetItemCount(Inventory.E_ITEM.LOTTERY_TICKET) > 0)
        {
            TicketCount.transform.parent.gameObject.GetComponent<Image>().sprite = LotteryTicket;
        }
        else
        {
            TicketCount.transform.parent.gameObject.GetComponent<Image>().sprite = LotteryTicketBnW;
        }
    }

    void Update() {

        // Escape is only checked while paused, so it can resume the game but never opens the pause
        // menu.
        if (!paused)
            return;

        if (!bLockBackKey)
        {
            // cancel pause
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnPause();
            }
        }
    }

}
