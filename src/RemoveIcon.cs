/*
 * Destroys the assigned icon object and then this component, only when an icon is assigned.
 */
using UnityEngine;

public class RemoveIcon : MonoBehaviour {
	public GameObject destroyICON;

    public void RemoveObj()
    {
    	if(destroyICON != null)
        {
			Destroy(destroyICON);
        	Destroy(this);
    	}
    }
}
