/*
 * Drops containers one at a time in random order after the HUD signals game start. The master
 * client picks an index and sends it in a buffered RPC. Each client waits delaySpawnContainer,
 * activates that container, removes it from its own list and asks for the next pick, so the chain
 * runs until the list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContainerHandler : MonoBehaviour
{
    public float delaySpawnContainer;
    public List<GameObject> containersList;
    private PhotonView photonView;
    private GameObject obj;
    private int randomContainer;

    private void Start()
    {
        FindObjectOfType<HudManager>().gameStart += RoylaContainer;
        photonView = gameObject.GetPhotonView();
    }

    public void RoylaContainer()
    {
        // An empty list ends the chain.
        if (containersList.Count > 0)
        {
            randomContainer = Random.Range(0, containersList.Count);
        }
        else
        {
            return;
        }
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("SpawnContainer", PhotonTargets.AllBufferedViaServer, randomContainer);
        }
    }

    [PunRPC]
    private void SpawnContainer(int _random)
    {
        StartCoroutine(IEActiveHandler(_random));
    }

    private IEnumerator IEActiveHandler(int _random)
    {
        yield return new WaitForSecondsRealtime(delaySpawnContainer);
        if (_random < 0 || _random >= containersList.Count)
        {
            yield break;
        }
        obj = containersList[_random];
        obj.GetComponent<ContainerObj>().ActiveContainer();
        containersList.Remove(obj);
        RoylaContainer();
    }
}
