/*
 * Plays the HIT1, HIT2 and HIT3 animations in turn on successive calls, going back to HIT1 after
 * HIT3.
 */
using UnityEngine;

public class AnimaItens : MonoBehaviour 
{

	public Animator animaItem;
	int whichAnimation = 1;

	public void RandomAnimationHit()
	{
		if(whichAnimation == 1)
		{
			animaItem.Play("HIT1");
			whichAnimation = 2;
		}
		else if(whichAnimation == 2)
		{	
			animaItem.Play("HIT2");
			whichAnimation = 3;
		}
		else if(whichAnimation == 3)
		{
			animaItem.Play("HIT3");
			whichAnimation = 1;
		}
	}
	
}
