/*
 * Moves this object to a touch that begins inside a viewport rectangle and, optionally, returns it
 * to its start position when that touch ends. Two instances are paired through
 * teleportToTouchOther, and each skips the touch index the other holds, so the two never take the
 * same finger. A touchIndex of 99 means no touch is held. Touches are read only inside
 * OnMouseOver, so nothing happens on frames where Unity does not call it for this collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleportToTouch : MonoBehaviour
{
    [Header("Deadzones: 0 a 1")]
    [SerializeField] private float xMinDeadZone;
    [SerializeField] private float xMaxDeadZone;
    [SerializeField] private float yMinDeadZone;
    [SerializeField] private float yMaxDeadZone;
    public bool backToStart;
    private Vector3 startPosition;
    public int touchIndex;
    public TeleportToTouch teleportToTouchOther;
    private bool hasStarted;

    /// <summary>
    /// Until this half-second wait ends, hasStarted stays false and OnMouseOver returns at once.
    /// The start position is read only after the wait.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(.5f);
        startPosition = this.transform.position;
        touchIndex = 99;
        hasStarted = true;
    }
    public void OnMouseOver()
    {
        if (!hasStarted) return;
        Debug.Log("Mouse Over " + gameObject.name);
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if (Input.touches[i].phase == TouchPhase.Began)
            {
                // The paired instance must be assigned; a touch that instance already holds is
                // left alone.
                if (teleportToTouchOther.touchIndex != i)
                {
                    Vector3 touchViewportPosition = Camera.main.ScreenToViewportPoint(Input.touches[i].position);
                    // The dead zones are viewport fractions from 0 to 1 with exclusive bounds. For
                    // example, an x range of 0 to 0.5 accepts touches on the left half of the
                    // screen.
                    if (touchViewportPosition.x < xMaxDeadZone && touchViewportPosition.x > xMinDeadZone && touchViewportPosition.y < yMaxDeadZone && touchViewportPosition.y > yMinDeadZone)
                    {
                        // The touch's screen-pixel position is assigned to the transform as is,
                        // with no conversion.
                        this.transform.position = Input.touches[i].position;
                        touchIndex = i;
                    }
                }
            }
            else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
            {
                // Only the instance that took this touch releases it, so a finger ending elsewhere
                // leaves the held index alone.
                if (touchIndex == i)
                {
                    touchIndex = 99;
                    if (backToStart) this.transform.position = startPosition;
                }
            }
        }
    }
}
