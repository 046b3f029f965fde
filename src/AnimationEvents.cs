/*
 * Deactivates the GameObject this component is on whenever DisableGO is called.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour {

    public void DisableGO ()
    {
        gameObject.SetActive (false);
    }
}
