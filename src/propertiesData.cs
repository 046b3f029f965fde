/*
 * Loads game-wide settings through three chained REQUEST_PROPERTIES calls: FAME gives the fame
 * requirements, BOT_NAMES the bot names, and SYSTEM the database version. Each call is sent only
 * after the previous one succeeds. A failure at any step stops the chain, and onDataLoaded fires
 * only when all three have succeeded.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class PropertiesData : Singleton<PropertiesData> {

	public List<int> fameRequirements;
	public System.Action onDataLoaded;
	public string[] botNames;
	public int databaseVersion;
	public void LoadData() {
		// Cleared before the request, so readers see an empty list rather than old values until
		// the FAME reply arrives.
		fameRequirements = new List<int>();
		var request = new LogEventRequest(); //cria um request
		request.SetEventKey("REQUEST_PROPERTIES");
		request.SetEventAttribute("SHORT_CODE", "FAME");
		request.Send((response) => {
			if (!response.HasErrors) {
				
				GSData fameData = response.ScriptData.GetGSData("value");
				fameRequirements = fameData.GetIntList ("requirements");

				var botRequest = new LogEventRequest(); //cria um request
				botRequest.SetEventKey("REQUEST_PROPERTIES");
				botRequest.SetEventAttribute("SHORT_CODE", "BOT_NAMES");



				botRequest.Send((botResponse) => {
					if (!botResponse.HasErrors) {
						
						GSData botData = botResponse.ScriptData.GetGSData("value");
						botNames = botData.GetStringList("Names").ToArray();


						var databaseRequest = new LogEventRequest(); 
							databaseRequest.SetEventKey("REQUEST_PROPERTIES");
							databaseRequest.SetEventAttribute("SHORT_CODE", "SYSTEM");
							databaseRequest.Send((databaseResponse) => {
								if (!databaseResponse.HasErrors) {

									GSData databaseData = databaseResponse.ScriptData.GetGSData("value");
									
									// Without a DatabaseVersion key, the previous value is kept (0
									// by default).
									if(databaseData.ContainsKey("DatabaseVersion")) {
										databaseVersion = (int)databaseData.GetInt("DatabaseVersion");
									}

									if (onDataLoaded != null) {
										onDataLoaded();
									}

								} else {
									Debug.Log("Error Loading Database Properties Data...");
								}
							});

					}else {
						Debug.Log("Error Loading Properties Data...");
					}
				});

				

			}else {
				Debug.Log("Error Loading Properties Data...");
			}
		});

		
	}
	
}
