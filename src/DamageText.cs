/*
 * Shows floating numbers over this object. While enabled, it listens to the serialized Health's
 * damage and heal events and spawns a pooled TextDamage object for each one. It then offsets the
 * object and tells its DamageTextManager which style to use.
 */
using Ez.Pooly;
using UnityEngine;

public class DamageText : MonoBehaviour
{
    [SerializeField]
    private Health health;
    private Vector3 textPosition;
    private float randomPositionX;

    private void OnEnable()
    {
        // With no Health assigned, nothing is subscribed and no text appears.
        if(health!=null)
        {
            health.onDamageTaken += SpawnText;
            health.onHeal += SpawnHealingText;
        }
    }

    private void OnDisable()
    {
        if (health != null)
        {
            health.onDamageTaken -= SpawnText;
            health.onHeal -= SpawnHealingText;
        }
    }

    private void SpawnText(int damage,bool isCritical)
    {
        // The int overload of Random.Range excludes its maximum, so the offset is -1 or 0, and it
        // is applied to both x and z.
        randomPositionX = Random.Range(-1,1);
        textPosition = new Vector3(transform.position.x + randomPositionX, transform.position.y, transform.position.z + randomPositionX);
        Transform prefab = Pooly.Spawn("TextDamage", transform.position, Quaternion.identity);
        // The text spawns at the object's position and is then moved to the offset position.
        prefab.position = textPosition;

        if (isCritical)
        {
            prefab.gameObject.GetComponent<DamageTextManager>().SetText(damage,DamageTextType.CRITICAL);
        }
        else
        {
            prefab.gameObject.GetComponent<DamageTextManager>().SetText(damage,DamageTextType.NORMAL);
        }
    }

    private void SpawnHealingText(int value, bool isCritical)
    {
        randomPositionX = Random.Range(-1, 1);
        textPosition = new Vector3(transform.position.x + randomPositionX, transform.position.y, transform.position.z + randomPositionX);
        Transform prefab = Pooly.Spawn("TextDamage", transform.position, Quaternion.identity);
        prefab.position = textPosition;
        // Healing always uses the HEALING style; isCritical is ignored here.
        prefab.gameObject.GetComponent<DamageTextManager>().SetText(value, DamageTextType.HEALING);        
    }
}
