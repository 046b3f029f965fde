using System.Collections;
using Ez.Pooly;
using TMPro;
using UnityEngine;

/// <summary>
/// A pooled floating number ("TextDamage"): shows a hit or a heal in its own colour and goes back
/// to the pool after lifeTime.
/// </summary>
public class DamageTextManager : MonoBehaviour
{
    public TextMeshPro damageText;
    public Color normalColor = Color.white;
    public Color criticalColor = Color.yellow;
    public Color healingColor = Color.green;
    public float lifeTime = 1f;

    void OnEnable()
    {
        StartCoroutine(DespawnRoutine());
    }

    public void SetText(int value, DamageTextType type)
    {
        switch (type)
        {
            case DamageTextType.CRITICAL:
                damageText.text = value + "!";
                damageText.color = criticalColor;
                break;
            case DamageTextType.HEALING:
                damageText.text = "+" + value;
                damageText.color = healingColor;
                break;
            default:
                damageText.text = value.ToString();
                damageText.color = normalColor;
                break;
        }
    }

    IEnumerator DespawnRoutine()
    {
        yield return new WaitForSeconds(lifeTime);
        Pooly.Despawn(transform);
    }
}
