/*
 * A buff that spawns an object heightModifier units above the character, turned to match the
 * character's rotation. It then links that object's Turret back to the owner CharModel, this buff
 * and the controller. Offline the object is instantiated locally; online it goes through Photon by
 * prefab name. A coroutine waits duration seconds and then unregisters the buff from its
 * controller, and onBuffEnded does the same.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffCreateObject : Buff
{
    public GameObject objectToInstantiate;
    public Turret turret;
    private GameObject instance;
    public string[] poolyPrefabName;
    public float heightModifier = 10;

    public override void DoBuff(BuffControl _controller)
    {
        base.DoBuff(_controller);
        if (PhotonNetwork.offlineMode)
        {
            // Only the height changes: a character at (4, 0, 2) with heightModifier 10 gets the
            // object at (4, 10, 2).
            Vector3 turretPosition = new Vector3(_controller.charModel.transform.position.x,
                _controller.charModel.transform.position.y + heightModifier,
                _controller.charModel.transform.position.z);
            instance = Instantiate(objectToInstantiate, turretPosition, Quaternion.identity);
            instance.transform.rotation = _controller.charModel.transform.rotation;
        }
        else
        {
            Vector3 turretPosition = new Vector3(_controller.charModel.transform.position.x,
                _controller.charModel.transform.position.y + heightModifier,
                _controller.charModel.transform.position.z);
            instance = PhotonNetwork.Instantiate(objectToInstantiate.name, turretPosition,
                Quaternion.identity, 0);
            instance.transform.rotation = _controller.charModel.transform.rotation;
        }


        
        
            Debug.Log("CREATING TURRET");
        // objectToInstantiate must carry a Turret component, or the next lines fail.
        turret = instance.GetComponent<Turret>();
        turret.ownerCharModel = _controller.charModel;
        turret.buff = this;
        turret.buffControl = _controller;
        onBuffEnded += EndInstance;

        // This coroutine and the base Update timer both run on duration. EndInstance only
        // unregisters the buff through controller.DestroyBuff; it does not fire onBuffEnded or
        // destroy this object.
        StartCoroutine(EndSpawn());
    }

    void EndInstance()
    {
        controller.DestroyBuff(this); //pede o buff control para destruir esse buff
    }

    private IEnumerator EndSpawn()
    {
        Debug.Log("ENDIGN SPAWNER");
        yield return new WaitForSeconds(duration);
        EndInstance(); //destroi o buff
    }
}
