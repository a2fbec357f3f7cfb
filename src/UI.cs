using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD canvas: holds the bars, texts and messages the other scripts show and hide.
/// </summary>
public class UI : MonoBehaviour
{
    public SmoothedProgressBar HP;
    public SmoothedProgressBar MP;
    public SmoothedProgressBar EXP;
    public Text Level;

    public GameObject LevelUpMsg;
    public GameObject LvlUpBtn;
    public GameObject GameOverText;

    public GameObject BossHP;
    public SmoothedProgressBar BossHPBar;

    public GameObject LevelNameMsg;
    public Text LevelNameText;

    /// <summary>
    /// True keeps the on-screen pause button from opening the pause menu (while a level loads),
    /// false lets it again.
    /// </summary>
    public void BlockPauseMenu(bool block)
    {
        TouchControls.Instance.PauseBlocked = block;
    }
}
