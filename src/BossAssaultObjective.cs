/*
 * Empty component with no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BossAssaultObjective : MonoBehaviour
{
}
