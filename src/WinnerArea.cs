/*
 * Plays the winner sequence for objChar: it turns the character, starts its win animation and
 * disables its agent. After delayTime it turns on objCamera, stops aiming through HudManager, and
 * moves the character onto areaChar's position and rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//AreaWINNER Manager....

public class WinnerArea : MonoBehaviour
{

    HudManager hudManager;
    public float delayTime;
    public GameObject areaChar;
    public GameObject objCamera;    
    public GameObject objChar;

    private void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
    }

    void Setup()
    {
    }

    void ChangeHeroPlace()
    {
        StartCoroutine(IEChangeHeroPlace());
    }
    IEnumerator IEChangeHeroPlace()
    {

        // Sets a fixed yaw of -130 degrees, which areaChar's rotation replaces after the delay.
        objChar.transform.localEulerAngles = new Vector3(0, -130, 0);

        CharControler controller = objChar.GetComponent<CharControler>();

        controller.charView.AnimaWin();

        controller.agent.enabled = false;

        yield return new WaitForSeconds(delayTime);

        objCamera.SetActive(true);
        hudManager.OnAimStop();
        objChar.transform.position = areaChar.transform.position;
        objChar.transform.rotation = areaChar.transform.rotation;

    }
}
