/*
 * Holds the list of Buff instances active on one character. GainBuff first ends any existing buff
 * with the same ID when the new one isn't stackable. It then creates a copy of the prefab and
 * registers it before calling its DoBuff. Offline the copy is local; online it is made through
 * Photon by the client that owns the character, or by the master client for bots. Buff.DestroyBuff
 * calls back into DestroyBuff to unregister. Each gain or loss then invokes OnBuffChanged on every
 * buff still listed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffControl : MonoBehaviour
{
    
    [SerializeField]
    public CharModel charModel;
    [SerializeField]
    private Weapon weapon;

    private PhotonView photonView;

    public Action<Buff> onBuffGained;
    public Action<Buff> onBuffLost;
    public List<Buff> buffList = new List<Buff>();

    public int Team => charModel.team;

    void Start()
    {
        photonView = gameObject.GetPhotonView();
    }

    public void GainBuff(Buff buff)
    {
        GameObject buffGameObject = null;
        bool destroyedBuff = false;
        // Matches are only recorded during the scan. Ending a buff calls back into DestroyBuff
        // here, and that removes it from buffList, so the list is not changed inside the scanning
        // loop.
        List<int> buffsDestroyedList = new List<int>();

        //Evita empilhar buff que não seja do tipo stackable
        if (!buff.isStackable)
        {
            for (int i = 0; i < buffList.Count; i++)
            {
                if (buffList[i].ID == buff.ID)
                {
                    destroyedBuff = true;
                    buffsDestroyedList.Add(buff.ID);
                }
            }
        }


        if (destroyedBuff)
        {
            for (int i = 0; i < buffsDestroyedList.Count; i++)
            {
                for (int j = 0; j < buffList.Count; j++)
                {
                    if (buffList[j].ID == buffsDestroyedList[i])
                    {
                        buffList[j].DestroyBuff();
                    }
                }
            }
        }

        // Exactly one of three clients creates the buff: offline as a child of this object, the
        // master client for a bot, or the owner for a player. Any other client returns here
        // without registering anything.
        if (PhotonNetwork.offlineMode)
        {
            buffGameObject = Instantiate(buff.gameObject, gameObject.transform);
        }
        else if (charModel.isBot && PhotonNetwork.isMasterClient)
        {
            // PhotonNetwork.Instantiate looks the prefab up by name, so buff.name has to match a
            // prefab that Photon can load.
            buffGameObject = PhotonNetwork.Instantiate(buff.name, charModel.transform.position, Quaternion.identity, 0);
        }
        else if (photonView.isMine && !charModel.isBot)
        {
            buffGameObject = PhotonNetwork.Instantiate(buff.name, charModel.transform.position, Quaternion.identity, 0);
        }
        else
        {
            return;
        }

        Buff buffClass = buffGameObject.GetComponent<Buff>();
        // onBuffGained fires before DoBuff, so listeners see the buff before its timer and
        // controller are set.
        onBuffGained?.Invoke(buffClass);
        buffList.Add(buffClass);
        buffClass.DoBuff(this);
        OnBuffChanged();
    }

    public void DestroyBuff(Buff buff)
    {
        // Reached from Buff.DestroyBuff. onBuffLost fires while the buff is still in buffList.
        onBuffLost?.Invoke(buff);
        buffList.Remove(buff);
        OnBuffChanged();
    }

    /// <summary>
    /// Ends only the first listed buff whose ID matches.
    /// </summary>
    public void DestroyBuffByID(int ID)
    {
        Buff buffToDestroy = null;

        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i].ID == ID)
            {
                buffToDestroy = buffList[i];
                break;
            }
        }

        if (buffToDestroy != null)
        {
            buffToDestroy.DestroyBuff();
        }
    }

    private void OnBuffChanged()
    {
        foreach (Buff buffClass in buffList)
        {
            buffClass.OnBuffChanged?.Invoke();
        }
    }
}
