/*
 * Component holding a single private frame delta-time field that starts at zero.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    private float deltaTime = 0.0f;
}
