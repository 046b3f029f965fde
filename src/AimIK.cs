/*
 * Each frame after animation, turns the chest bone toward the target and then adds a fixed Euler
 * offset, so the upper body aims wherever the target sits; ChangeIKPosition moves that target
 * sideways.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AimIK : MonoBehaviour {
	public Transform target; // Third person target
	public Vector3 offSet;
	private Animator animAim;

	public Transform chest;
	void Start () 
	{
		animAim = GetComponent<Animator>();
	}
	void LateUpdate ()
	{
		if(chest != null)
		{
			chest.LookAt(target.position);
			// LookAt replaces the whole rotation, so the offset has to be multiplied in afterwards
			// or it would be lost.
			chest.rotation = chest.rotation * Quaternion.Euler(offSet);
		}
	}

    /// <summary>
    /// Only local x changes, +0.1 or -0.1; height 0.45 and forward distance 1.5 stay the same.
    /// </summary>
    public void ChangeIKPosition(bool positionPistol)
    {
        if(positionPistol)
            target.localPosition = new Vector3(0.1f, 0.45f, 1.5f);
        else
            target.localPosition = new Vector3(-0.1f, 0.45f, 1.5f);
    }
}
