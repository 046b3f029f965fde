/*
 * Hides the character through CharView.SetStealth and sets its IsBuffStealth flag. Both are undone
 * when the buff ends or when the character's weapon fires. OnDestroy removes the two handlers
 * again.
 */
using ExitGames.Client.Photon;
using UnityEngine;

using Hashtable = ExitGames.Client.Photon.Hashtable;

public class BuffStealth : Buff
{
    public CharView charView;
    public float timeToGetInvisible;
    
    
    public override void DoBuff(BuffControl _controller)
    {
        base.DoBuff(_controller);
        
        // Uses controller, which base.DoBuff leaves null for an inactive character.
        charView = controller.GetComponent<CharModel>().CharView;
        charView.SetStealth(true);
        charView.charModel.IsBuffStealth = true;

        onBuffEnded += DisableBuff;
        controller.charModel.weapon.onShootFired += DisableBuff;
    }

    private void DisableBuff()
    {
        
        charView.SetStealth(false);
        charView.charModel.IsBuffStealth = false;
        
        // Also stops the CharView's temporaryStealth coroutine when one is stored.
        if(charView.temporaryStealth !=null)
            StopCoroutine(charView.temporaryStealth);
    }

    private void OnDestroy()
    {
        // controller is null when DoBuff stopped early; in that case no shot handler was added.
        if (controller != null)
        {
            controller.charModel.weapon.onShootFired -= DisableBuff;
        }
        

        onBuffEnded -= DisableBuff;
        
    }
}
