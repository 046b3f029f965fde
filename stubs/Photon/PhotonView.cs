// Stand-in for Photon PUN: PhotonView (ids, ownership and RPCs run at once on this client), the PunRPC attribute,
// PhotonMessageInfo and the GameObject extensions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    static readonly HashSet<int> usedIds = new HashSet<int>();
    static readonly Dictionary<int, int> lastId = new Dictionary<int, int>();
    int id;
    internal int ownerId;

    /// <summary>Ids are owner * 1000 + 1..999 (owner 0: the scene); a view placed in a scene gets one when first read.</summary>
    public int viewID
    {
        get { if (id == 0 && !gameObject.isAsset) id = AllocateId(0); return id; }
        set { id = value; usedIds.Add(value); }
    }

    public PhotonPlayer owner { get { return Array.Find(PhotonNetwork.playerList, p => p.ID == ownerId); } }

    /// <summary>Owned by the local player, or ownerless (a scene object) while this client is master.</summary>
    public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (owner == null && PhotonNetwork.isMasterClient); } }

    /// <summary>
    /// Only this client's field changes here; PUN also sends the ownership change to the other
    /// clients in the room.
    /// </summary>
    public void TransferOwnership(PhotonPlayer newOwner) { ownerId = newOwner == null ? 0 : newOwner.ID; }

    internal void Assign(int newId, int newOwner) { id = newId; ownerId = newOwner; }

    internal static int AllocateId(int owner)
    {
        lastId.TryGetValue(owner, out int last);
        for (int i = 1; i < 1000; i++)
        {
            int n = (last + i - 1) % 999 + 1;
            if (usedIds.Add(owner * 1000 + n)) { lastId[owner] = n; return owner * 1000 + n; }
        }
        Debug.LogError("No free PhotonView id left for owner " + owner);
        return 0;
    }

    void OnDestroy() { if (id != 0) usedIds.Remove(id); }

    /// <summary>
    /// Only the local part of the call runs, at once and on this client; unlike PUN, nothing is
    /// sent to any other client, so targets such as Others or a remote MasterClient do nothing at
    /// all.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        bool toMe = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered
            && (target != PhotonTargets.MasterClient || PhotonNetwork.isMasterClient);
        if (toMe) Execute(methodName, parameters ?? new object[0]);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer == null) { Debug.LogError("RPC \"" + methodName + "\" can't be sent to a null PhotonPlayer."); return; }
        // A remote target player gets nothing here, where PUN would send the call to that player.
        if (targetPlayer.IsLocal) Execute(methodName, parameters ?? new object[0]);
    }

    /// <summary>Runs the [PunRPC] method of that name whose parameters fit, on each MonoBehaviour of this GameObject.</summary>
    void Execute(string methodName, object[] args)
    {
        var info = new PhotonMessageInfo(PhotonNetwork.player);
        bool found = false;
        foreach (var b in GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (var t = b.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                object[] call = null;
                MethodInfo method = null;
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && Attribute.IsDefined(m, typeof(PunRPC), true) && (call = Fit(m, args, info)) != null) { method = m; break; }
                if (method == null) continue;
                found = true;
                object result;
                try { result = method.Invoke(b, call); }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    if (Debug.rethrow) throw e.InnerException;
                    break;
                }
                if (result is IEnumerator routine) b.StartCoroutine(routine);
                break;
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with [PunRPC] that takes " + args.Length + " argument(s).");
    }

    /// <summary>The argument list for the method, with the PhotonMessageInfo appended if it asks for one; null if they do not fit.</summary>
    static object[] Fit(MethodInfo m, object[] args, PhotonMessageInfo info)
    {
        var ps = m.GetParameters();
        bool wantsInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (ps.Length - (wantsInfo ? 1 : 0) != args.Length) return null;
        var call = new object[ps.Length];
        for (int i = 0; i < args.Length; i++)
        {
            var type = ps[i].ParameterType;
            var a = args[i];
            if (a == null ? type.IsValueType : !type.IsInstanceOfType(a))
            {
                if (a == null || !type.IsEnum || Enum.GetUnderlyingType(type) != a.GetType()) return null;
                a = Enum.ToObject(type, a);
            }
            call[i] = a;
        }
        if (wantsInfo) call[ps.Length - 1] = info;
        return call;
    }
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
    public static bool GetActive(this GameObject target) { return target.activeInHierarchy; }
}
