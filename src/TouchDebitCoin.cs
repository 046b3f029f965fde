/*
 * A pay point whose remaining debit and enabled flag are mirrored to all clients by Photon RPCs.
 * DoDebit spends coins from the scene's CoinManager. When an RPC brings the debit to zero or
 * below, onFullyPaid fires wherever it has been set.
 */
using UnityEngine;
using TMPro;
using System;

public class TouchDebitCoin : MonoBehaviour {

    public int price;
    [SerializeField]
    private int _debit;
    private bool _debitEnabled;
    public TextMeshPro priceLabel;
    public bool isProgressive;
    public int team;
    public Action onFullyPaid;

    [HideInInspector]
    public CoinManager coinManager;

    [PunRPC]
    void RPCSetDebitEnable(bool isEnabled) {
        this._debitEnabled = isEnabled;
    }

    public bool debitEnabled {
        get {
            return _debitEnabled;
        }
        set {
            // Unlike debit, the enabled flag is also set locally at once, so the getter reflects
            // the new value before the server echo arrives.
            gameObject.GetPhotonView().RPC("RPCSetDebitEnable", PhotonTargets.AllViaServer, value);
            this._debitEnabled = value;
        }
    }

    public int debit {
        get {
            return _debit;
        }
        set {
            // The setter only sends the RPC, and _debit changes once the server echoes it back, so
            // reading debit right after assigning still returns the old value.
            gameObject.GetPhotonView().RPC("RPCSetDebit", PhotonTargets.AllViaServer, value);
        }
    }

    [PunRPC]
    void RPCSetDebit(int value) {
        _debit = value;
        priceLabel.text = _debit.ToString();

        if (_debit <= 0) {
            if (onFullyPaid != null) onFullyPaid();
        }
    }

    void Start() {
        coinManager = FindObjectOfType<CoinManager>();
    }

    void OnEnable() {
        this.priceLabel.gameObject.SetActive(true);
    }

    void OnDisable() {
        this.priceLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// paidEvent replaces the one set before, so a stop set up again is paid once.
    /// </summary>
    public void SetupTouchDebit(int _team, Action paidEvent) {
        onFullyPaid = paidEvent;
        team = _team;
        priceLabel.text = price.ToString();
        debit = price;
    }

    public void DoDebit() {
        // A progressive point takes whatever coins are held: with debit 10 and 4 coins, debit
        // becomes 6 and coins 0. A non-progressive point needs the full price at once or does
        // nothing.
        if (isProgressive) {
            if (coinManager.currentCoin >= debit) {
                coinManager.currentCoin -= debit;
                debit = 0;
            } else {
                debit -= coinManager.currentCoin;
                coinManager.currentCoin = 0;
            }
        } else {
            if (coinManager.currentCoin >= price) {
                coinManager.currentCoin -= price;
                coinManager.UpdateTextCoin();
                debit -= price;
            } else return;
        }
    }
}
