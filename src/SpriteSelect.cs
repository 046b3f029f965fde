/*
 * Each time this object is enabled, it waits briefly and then follows the enemy that the
 * HudManager's character model is targeting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteSelect : MonoBehaviour
{

    public Transform _followPoint;
    [HideInInspector]
    public HudManager hudManager;
    [HideInInspector]
    public StateControlEnemy controlEnemy;
    IEnumerator Call()
    {
        // OnEnable runs before Start, so this delay lets Start assign hudManager first.
        yield return new WaitForSeconds(0.05f);
        _followPoint = hudManager.charModel.targetedEnemy;
    }
    void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
        if (GetComponent<StateControlEnemy>() != null)
        {
            controlEnemy = GetComponent<StateControlEnemy>();
        }
    }
    private void OnEnable()
    {
        StartCoroutine(Call());
    }
}
