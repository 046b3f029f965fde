/*
 * Holds the player's crafting resource counts as id and amount pairs and asks the server to grant
 * more.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;
using System;

[Serializable]
public class PlayerResources {
    public int id;
    public int amount;
}

public class ResourcesManager : Singleton<ResourcesManager> {

    public PlayerResources[] playerResources;


	public void AddResource(int id, int amount) {

        // An id of zero is only logged; the request is still sent. The reply is only logged, and
        // playerResources is not changed here.
        if (id == 0) {
            Debug.LogError("RESOURCE TYPE CANT BE ZERO");
        }
        

		var request = new LogEventRequest (); //cria um request
		request.SetEventKey ("GIVE_CRAFT_RESOURCE");
		request.SetEventAttribute ("ID", id);
		request.SetEventAttribute ("AMOUNT", amount);
		request.Send ((response) => {
			if (!response.HasErrors) {

                Debug.Log(amount + " " + id + " granted");

			} else {
                Debug.Log("Error saving " + id);
		}

		} );
	}

    /// <summary>
    /// Returns the amount of the first entry with that id, or 0 when no entry matches.
    /// </summary>
    public int GetResourceValue(int id) {
        for (int i = 0; i < playerResources.Length; i++) {
            if (playerResources[i].id == id) {
                return playerResources[i].amount;
            }
        }

        return 0;
    }

}
