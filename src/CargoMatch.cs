/*
 * Runs the cargo mode. Three seconds after the match starts, the master spawns two networked cargo
 * objects and tells all clients to set them up. Each client waits until two TrainPath objects
 * exist and sorts them by view ID. It then parents each one to its spawn point and gives it a
 * waypoint line and a team. When a train reaches the end of its path, the master declares that
 * train's team the winner.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using static DataModels;

public class CargoMatch : MonoBehaviour {

    public TrainPath[] cargos;
    public Transform[] waypointsLine1;
    public Transform[] waypointsLine2;
	public Transform[] cargosSpawn;

    private PhotonView view;

    public MultiplayerMatch multiplayerMatch;

    /// <summary>
    /// Draws both waypoint lines as gizmos in the editor's scene view; it has no effect on play.
    /// </summary>
    void OnDrawGizmos()
    {
        iTween.DrawPath(waypointsLine1);
        iTween.DrawPath(waypointsLine2);
    }

	void Start () {

		view = gameObject.GetPhotonView();
        // The handler is removed in OnDestroy, so a destroyed match object starts no cargo later.
        MatchFSM.OnMatchStarted += StartCargo;

    }

    void OnDestroy()
    {
        MatchFSM.OnMatchStarted -= StartCargo;
    }

	void StartCargo()
	{
        Debug.Log("EVENT CARGO MATCH in 3");
        StartCoroutine(StartCargoRoutine());
    }

    IEnumerator StartCargoRoutine()
    {

        Debug.Log("STARTING CARGO MATCH in 3");

        yield return new WaitForSeconds(3);

        CreateCargos();
    }

	/// <summary>
	/// Needs at least two spawn points. Non-master clients do nothing here and get the setup from
	/// the buffered RPC.
	/// </summary>
	public void CreateCargos()
	{
		if (PhotonNetwork.isMasterClient) 
		{
			PhotonNetwork.InstantiateSceneObject ("Cargo", cargosSpawn [0].position, Quaternion.identity, 0, null);
			PhotonNetwork.InstantiateSceneObject ("Cargo", cargosSpawn [1].position, Quaternion.identity, 0, null);
		}

		// Sent once, by the master, to all clients, buffered, and each one waits for both trains to
		// exist before wiring them.
		if (PhotonNetwork.isMasterClient) multiplayerMatch.photonView.RPC ("SetupCargoPosition", PhotonTargets.AllBuffered);
	}

	[PunRPC]
	void SetupCargoPosition() 
    {
        StartCoroutine(SetupCargoRoutine());
    }

    IEnumerator SetupCargoRoutine()
    {
        // Polls every 0.2 s so the setup waits until both spawned objects exist on this client,
        // whatever order they and the RPC arrive in.
        while (FindObjectsOfType<TrainPath>().Length < 2)
        { 
            yield return new WaitForSeconds(0.2f);
        }

        // FindObjectsOfType gives no set order, so the trains are taken by view ID, which every
        // client shares: the master's first train gets line 1 and team 1.
        cargos = FindObjectsOfType<TrainPath>().OrderBy(c => c.gameObject.GetPhotonView().viewID).ToArray();

        cargos[0].transform.parent = cargosSpawn [0];
        cargos [0].transform.localPosition = Vector3.zero;

        cargos [0].team = 1;
        cargos [0].path = waypointsLine1;
        cargos[0].onPathEnded += CargoFinish;

        cargos [1].transform.parent = cargosSpawn [1];
        cargos [1].transform.localPosition = Vector3.zero;

        cargos [1].path = waypointsLine2;
        cargos[1].team = 2;
        cargos[1].onPathEnded += CargoFinish;
    }

	/// <summary>
	/// Every client hooks both trains, but only the master reports the winner, so the result is set
	/// once.
	/// </summary>
	void CargoFinish(TrainPath train)
	{
		if (PhotonNetwork.isMasterClient)
        {
            multiplayerMatch.SetupWinner(train.team, 15, 15, "Cargo");            
		}
	}
}
