/*
 * Drives a world-space health bar for one character. Setup binds the bar to the CharModel and the
 * main camera, and subscribes to damage, heal and respawn events. Each of those events starts a
 * coroutine that, after 0.1 s, sets the fill to hp/maxHP and raises danger at one tenth of maxHP
 * or below. Each frame, Update turns the bar toward the camera's PointView and, while danger is
 * set, blinks between two colours.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CharacterHealthBar : MonoBehaviour
{
    CharModel charModel;
    CharControler charControler;
    Camera my_camera;
    Canvas canvas;

    public float timeShowHPBar;

    private float _liveBarSize;

    public Transform pointView;
    public Image _liveBar;

    [HideInInspector] public int hpBar10;
    [HideInInspector] public bool danger;
    [HideInInspector] public bool damage;
    private float timeColor;
    public float timeChangeColor;

    public Color32 color1;
    public Color32 color2;

    IEnumerator ShowHPBAR(int HP, bool isCritical)
    {
        yield return new WaitForSeconds(0.1f);

        // Cast to float before dividing, so hp 250 with maxHP 1000 gives a fill of 0.25.
        _liveBarSize = (float) charModel.health.hp / charModel.health.maxHP;
        _liveBar.fillAmount = _liveBarSize;

        // With maxHP 1000, danger starts at hp 100 or less. Above that, the colour is reset to
        // color1.
        if (charModel.health.hp <= charModel.health.maxHP / 10)
        {
            danger = true;
        }
        else
        {
            danger = false;
            _liveBar.color = color1;
        }

        // At zero, this overrides the danger branch: the bar is empty, shows color1 and has its
        // blink timer reset.
        if (charModel.health.hp <= 0)
        {
            _liveBar.color = color1;
            danger = false;
            timeColor = 0f;
            _liveBar.fillAmount = 0f;
        }

        yield return new WaitForSeconds(timeShowHPBar);
    }

    IEnumerator OnDamage()
    {
        damage = true;
        yield return new WaitForSeconds(0.2f);
        damage = false;
    }

    public void Setup(CharModel _charModel)
    {
        charModel = _charModel;
        charControler = _charModel.CharControler;
        my_camera = Camera.main;
        canvas = GetComponent<Canvas>();
        // The main camera must have a child named "PointView"; Transform.Find returns null
        // otherwise, and this line then throws.
        pointView = my_camera.transform.Find("PointView").GetComponent<Transform>();
        canvas.worldCamera = my_camera;

        charModel.health.onDamageTaken += UpdateHealthBar;
        charModel.health.onHeal += UpdateHealthBar;
        charModel.onRespawn += RespawnObject;
    }

    private void OnDestroy()
    {
        // Unsubscribes only if Setup ran; otherwise charModel is null and nothing was subscribed.
        if (charModel != null)
        {
            charModel.health.onDamageTaken -= UpdateHealthBar;
            charModel.health.onHeal -= UpdateHealthBar;
            charModel.onRespawn -= RespawnObject;
        }
    }

    private void Update()
    {
        if (pointView != null)
        {
            transform.LookAt(pointView);
        }

        if (danger)
        {
            ChangeColorHealthBar();
        }
    }

    public void UpdateHealthBar(int HP, bool isCritical)
    {
        StartCoroutine(ShowHPBAR(HP, isCritical));
    }

    private void RespawnObject(CharModel respawnedModel)
    {
        StartCoroutine(ShowHPBAR(respawnedModel.health.hp, false));
    }

    private void ChangeColorHealthBar()
    {
        // With timeChangeColor 0.5, the bar shows color2 for the first 0.5 s and color1 for the
        // next 0.5 s, and the timer restarts after 1 s.
        timeColor += Time.deltaTime;
        if (timeColor > timeChangeColor)
        {
            _liveBar.color = color1;
        }
        else
        {
            _liveBar.color = color2;
        }

        if (timeColor > (timeChangeColor * 2))
        {
            timeColor = 0f;
        }
    }
}
