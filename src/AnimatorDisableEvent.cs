/*
 * Turns off this object's Animator when DisableAnimator is called. Two serialized flags, both true
 * by default, turn it back on when the object is enabled or disabled.
 */
using UnityEngine;

public class AnimatorDisableEvent : MonoBehaviour
{
    private Animator myAnimator;
    [SerializeField]
    bool reanableOnDisable = true;
    [SerializeField]
    bool reanableOnEnable = true;

    void Awake()
    {
        myAnimator = GetComponent<Animator>();
    }
    public void DisableAnimator()
    {
        myAnimator.enabled = false;
    }

    void OnEnable()
    {
        if (reanableOnEnable)
        {
            myAnimator.enabled = true;
        }
    }
    void OnDisable()
    {
        if (reanableOnDisable)
        {
            myAnimator.enabled = true;
        }
    }
}
