/*
 * Runs a timed effect on a character. DoBuff starts it only when the character is active; after
 * that, Update counts currentTime down each frame. When the time runs out, DestroyBuff fires
 * onBuffEnded, asks the owning BuffControl to drop the buff from its list, and then removes the
 * object. Subclasses override DoBuff and subscribe to onBuffEnded to undo what they changed.
 */
using System;
using UnityEngine;

public class Buff : MonoBehaviour
{
    public int ID;
    public Action OnBuffChanged;
    public string buffName;
    public BuffType type;
    public bool isStackable;

    public float duration;
    private float currentTime;

    public BuffControl controller;
    private bool activated;

    public Action onBuffEnded;
    public Action onBuffStarted;
    private PhotonView photonView;
    private bool isDestroyed;

    public bool animateIn;
    public bool animateOut;
    public bool showVisualToOpponent = true;

    public BuffVisualResourceType visualResourceType;
    public int visualSerializedIndexIn;
    public int visualSerializedIndexOut;

    void Start()
    {
        photonView = gameObject.GetPhotonView();
    }

    public virtual void DoBuff(BuffControl _controller)
    {
        var charModel = _controller.GetComponent<CharModel>();
        // For an inactive character, activated stays false and controller stays null, so the timer
        // never runs and subclasses that test controller stop early.
        if (!charModel.CharControler.activeChar)
            return;

        onBuffStarted?.Invoke();

        currentTime = duration;
        SetBuff(_controller);
    }

    void Update()
    {
        if (!activated)
            return;

        currentTime -= Time.deltaTime;

        // isDestroyed keeps a buff that was already ended through DestroyBuff from being ended
        // again when its time reaches zero.
        if (currentTime <= 0f && !isDestroyed)
        {
            DestroyBuff();
            isDestroyed = true;
        }
    }

    public void DestroyBuff()
    {
        isDestroyed = true;
        
        onBuffEnded?.Invoke();
        
        if (controller != null)
            controller.DestroyBuff(this);
        DestroyInstance();
    }

    private void OnDisable()
    {
        OnBuffChanged -= DestroyInstance;
    }

    private void DestroyInstance()
    {
        OnBuffChanged -= DestroyInstance;
        // Offline, the object is destroyed locally. Online, only the owner of the PhotonView
        // destroys it across the network, and other clients do nothing here.
        if (PhotonNetwork.offlineMode)
            Destroy(gameObject);
        else if (photonView.isMine)
            PhotonNetwork.Destroy(gameObject);
    }

    private void SetBuff(BuffControl _controller)
    {
        currentTime = duration;
        controller = _controller;
        activated = true;
    }
}
