/*
 * On the master client, moves this object along an iTween path at a speed chosen by how many
 * same-team players are inside its sphere trigger. When progress passes the current stopPoint, the
 * linked TouchDebitCoin is enabled and movement halts. Paying it advances stopPointStep and sets
 * the point up again. onPathEnded fires once when progress reaches 1.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TrainPath : MonoBehaviour {

    public Transform[] path;

    public float[] speed;

    public Action<TrainPath> onPathEnded;

    private float progress;

    private SphereCollider sphereCollider;

    public TouchDebitCoin debitCoin;

	void Start () {
        sphereCollider = GetComponent<SphereCollider>();

        charsOnRange = new HashSet<CharModel>();

        DebitPaid += OnPointPaid;
        if (debitCoin != null) {
            debitCoin.SetupTouchDebit(team, DebitPaid);
        }
	}

    public HashSet<CharModel> charsOnRange;

    public int team;
    public Material cargoMaterial;

    public void SetColor() {
        switch (team) {
            case 2:
                cargoMaterial.color = Color.blue;
                break;
            case 1:
                cargoMaterial.color = Color.red;
                break;
        }
    }

    public float[] stopPoint;
    public int stopPointStep;

    void Move(float percentage) {
        if (percentage >= 1.00f) {
            percentage = 1.00f;
            if (onPathEnded != null) onPathEnded(this);
            // Clearing the handler makes the end callback fire only once; later frames still reach
            // this branch and return.
            onPathEnded = null;
            return;
        }

        iTween.PutOnPath(gameObject, path, progress);
        transform.LookAt(iTween.PointOnPath(path, percentage + 0.05f));
    }

    void LateUpdate() {
        if (!PhotonNetwork.isMasterClient) return;

        // Once stopPointStep passes the last stop, the train no longer halts; with two stops, only
        // indices 0 and 1 are ever checked.
        if (stopPoint.Length - 1 >= stopPointStep &&
            stopPoint[stopPointStep] < progress) {
            if (!debitCoin.debitEnabled)
                debitCoin.debitEnabled = true;
            return;
        } else {
            if (debitCoin.debitEnabled)
                debitCoin.debitEnabled = false;
        }

        // speed is indexed by player count, so speed[0] applies when no players are in range,
        // speed[1] with one, and so on.
        progress += speed[charsOnRange.Count] * Time.deltaTime;

        Move(progress);
    }

    private void OnTriggerEnter(Collider other) {
        // Any trigger entry rescans the whole sphere, so players already inside are counted too,
        // and the HashSet keeps repeated adds from counting twice.
        Collider[] sphereContents = Physics.OverlapSphere(transform.position, sphereCollider.radius);
        foreach (Collider col in sphereContents) {
            if (col.CompareTag("Player")) {
                var charModel = col.gameObject.GetComponent<CharModel>();
                if (charModel.team == team)
                    charsOnRange.Add(charModel);
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("Player")) {
            if (charsOnRange.Contains(other.GetComponent<CharModel>()))
                charsOnRange.Remove(other.GetComponent<CharModel>());
        }
    }

    Action DebitPaid;

    void OnPointPaid() {
        stopPointStep++;
        if (debitCoin != null) {
            debitCoin.SetupTouchDebit(team, DebitPaid);
        }
    }
}
