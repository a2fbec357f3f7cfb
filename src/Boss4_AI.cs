/*
 * Runs a boss that cycles between a visible phase and a hidden phase covered by mirror turrets.
 * While visible, one timer raises a shield that blocks all damage and stays up until the next
 * unhide; a second timer starts SummonMirrors, which fades the boss out, disables its hitbox and
 * spawns one mirror per spawn point. Each mirror reports its death through OnKillMirror, and the
 * last one starts Unhide, which fades the boss back in, drops the shield and restarts both timers.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Boss4_AI : Enemy
{
    [Header("Boss 4 Settings")]
    public Vector3[] MirrorSpawnPoints;
    public GameObject MirrorPrefab;
    public float TimeBeforeSpawnMirrors = 15.0f;
    public float TimeBeforShieldRestores = 12.0f;
    public int Mirrors2Spawn = 5;
    /// <summary>
    /// These field values, not the inspector timings, govern the first cycle; Unhide loads the
    /// inspector values for later cycles.
    /// </summary>
    private float spawnMirrorsTimer = 16.0f;
    private float shieldRestoreTimer = 12.0f;
    private int mirrorsLeft;
    private bool shieldIsOn = false;
    /// <summary>
    /// Set from the first step of SummonMirrors until the end of Unhide; Update does nothing
    /// meanwhile, which also stops a second summon from starting.
    /// </summary>
    private bool inHide = false;

    private GameObject _hitBox;
    private GameObject _halo;
    private SmoothedProgressBar _healthBar;
    private AudioSource _audioSource;
    private Earthquake _earthquake;

    private void Start()
    {
        base.OnAwake();
        _earthquake = FindObjectOfType<Earthquake>();
        _hitBox = _transform.FindChild("HitBox").gameObject;
        _halo = _transform.parent.FindChild("Halo").gameObject;
        _audioSource = GetComponent<AudioSource>();

        UI ui = FindObjectOfType<UI>();
        ui.BossHP.SetActive(true);
        _healthBar = ui.BossHPBar;
        _healthBar.SetMaxValue(health, health, true);
    }

    private IEnumerator SummonMirrors()
    {
        inHide = true;
        _hitBox.SetActive(false);
        while (_renderer.color.a > 0) {
            yield return new WaitForEndOfFrame();
            Color c = _renderer.color;
            // Fades at one alpha unit per second, about a second from fully opaque; the hum volume
            // follows the alpha read at the start of each step.
            _renderer.color = new Color(c.r, c.g, c.b, c.a - (1.0f * Time.deltaTime));
            _audioSource.volume = c.a;
        }
        if (_audioSource.isPlaying)
            _audioSource.Stop();
        _halo.SetActive(false);

        // One mirror per spawn point; with an empty array no mirror ever calls OnKillMirror, so
        // Unhide is not reached.
        mirrorsLeft = MirrorSpawnPoints.Length;
        for (int i = 0; i < mirrorsLeft; i++) {
            GameObject mirrorObject = Instantiate(MirrorPrefab) as GameObject;
            mirrorObject.transform.position = new Vector3(MirrorSpawnPoints[i].x, MirrorSpawnPoints[i].y, 0);
            Boss4Mirror_AI mirror = mirrorObject.transform.FindChild("Sprite").GetComponent<Boss4Mirror_AI>();
            mirror.SetCallback(this);
        }
    }

    private IEnumerator Unhide()
    {
        _halo.SetActive(true);
        while (_renderer.color.a < 1) {
            yield return new WaitForEndOfFrame();
            Color c = _renderer.color;
            _renderer.color = new Color(c.r, c.g, c.b, c.a + (1.0f * Time.deltaTime));
        }
        _audioSource.volume = 1;
        shieldIsOn = false;
        shieldRestoreTimer = TimeBeforShieldRestores;
        // Timers are reset before inHide is cleared, so Update does not summon again at once.
        spawnMirrorsTimer = TimeBeforeSpawnMirrors;
        
        _animator.SetInteger("State", 0);
        _hitBox.SetActive(true);
        inHide = false;
    }

    private void Update()
    {
        if (inHide || state == State.Death)
            return;

        if (!shieldIsOn) {
            shieldRestoreTimer -= Time.deltaTime;
            if (shieldRestoreTimer <= 0) {
                if (!_audioSource.isPlaying)
                    _audioSource.Play();

                _animator.SetInteger("State", 1);
                shieldIsOn = true;
            }
        }

        if (spawnMirrorsTimer <= 0)
            StartCoroutine(SummonMirrors());
        else
            spawnMirrorsTimer -= Time.deltaTime;
    }

    public override void TakeDamage(float amount)
    {
        // With the shield up the hit is dropped entirely and the health bar is not refreshed.
        if (shieldIsOn)
            return;

        base.TakeDamage(amount);
        _healthBar.SetValue(health);
    }

    private IEnumerator Death()
    {
        float alpha = _renderer.color.a;
        while (alpha > 0) {
            yield return new WaitForEndOfFrame();
            // Fades at 0.4 per second, so a fully opaque sprite disappears in 2.5 seconds; the
            // clamp keeps alpha from going negative.
            alpha -= 0.4f * Time.deltaTime;
            if (alpha < 0)
                alpha = 0;
            _renderer.color = new Color(_renderer.color.r, _renderer.color.g, _renderer.color.b, alpha);
        }
    }

    protected override void OnDie()
    {
        StartCoroutine(LoadNextLevel());
        Inventory inventory = FindObjectOfType<Inventory>();
        inventory.RemoveBossKeys(GameMaster.Instance.Stage);
        inventory.LockDoor(Application.loadedLevel);

        _earthquake.Shake(0.4f, false);
        _animator.speed = 0;

        _transform.parent.FindChild("Explosion").gameObject.SetActive(true);
        StartCoroutine(Death());
    }

    private IEnumerator LoadNextLevel()
    {
        yield return new WaitForSeconds(7.0f);
        GameMaster.Instance.LoadLevel(Application.loadedLevel + 1, true);
    }

    public void OnKillMirror()
    {
        mirrorsLeft--;
        if (mirrorsLeft <= 0)
            StartCoroutine(Unhide());
    }
}
