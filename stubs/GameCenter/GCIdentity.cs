// Stand-in for the Game Center identity plugin: requests are printed and always answered that there is no signed-in identity.
using UnityEngine;

namespace GCIdentityPlugin
{
    public static class GCIdentity
    {
        /// <summary>Asks for the player's identity; the answer goes by message to the named object on the next frame: OnIdentityError, since nobody is signed in.</summary>
        public static void GenerateIdentity(string receiverObjectName)
        {
            Debug.Log("[GameCenter] identity requested for " + receiverObjectName + ": not signed in");
            System.Action answer = null;
            answer = () =>
            {
                EngineLoop.BeforeFrame -= answer;
                var receiver = GameObject.Find(receiverObjectName);
                if (receiver != null) receiver.SendMessage("OnIdentityError", "Player is not signed in", SendMessageOptions.DontRequireReceiver);
            };
            EngineLoop.BeforeFrame += answer;
        }

        /// <summary>Splits an identity message into its fields (public key URL, signature, salt, timestamp).</summary>
        public static string[] ParseIdentity(string identity)
        {
            return (identity ?? "").Split('|');
        }
    }
}
