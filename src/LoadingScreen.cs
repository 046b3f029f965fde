/*
 * Drives the startup sequence: authentication, then ten numbered steps that load player, property,
 * currency, metadata and account data, connect to Photon and open the next scene. Each step hooks
 * CountStep on the event that signals its load is done and unhooks the previous step's event.
 * CountStep then raises _step and runs the next step; a few steps call it directly. A countdown in
 * Update reloads the scene if a step stalls. The terms check and the version check halt the chain.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine.SocialPlatforms;
using static DataModels;
using I2.Loc;
using Ez.Pooly;

public class LoadingScreen : MonoBehaviour 
{
	public MultiLanguage multiLanguage;
	public StartGoogleServices startGoogle;
	public Text feedbackText;
	private bool isLogging;
	private const string nextScreenName = "MainMenu";

	/// <summary>
	/// CountStep divides by this to turn the step into a percentage.
	/// </summary>
	private const int loadingSteps = 10;
	/// <summary>
	/// Stays 0 until authentication succeeds; each CountStep raises it by one.
	/// </summary>
	private int _step;

	private int percentage;

	public int requiredDatabaseVersion;

	public int photonVersion;

	public GameObject terms;
	bool photonIDSet;

	/// <summary>
	/// Seconds left before the scene reloads. It starts at 15, each step resets it to 10, and the
	/// halting branches set it to 1000.
	/// </summary>
	private float refreshCooldown = 15;
    /// <summary>
    /// Copied from AccountData in Awake. Steps 2, 3, 4, 8 and 9 branch on it, and step 10 clears
    /// the AccountData flag.
    /// </summary>
    bool firstLogin;
	[SerializeField]
	GameObject gamesparksPrefab;

	/// <summary>
	/// Without a GameSparks session, device authentication runs after 0.5 s and its success calls
	/// CountStep; with a session, CountStep runs at once.
	/// </summary>
	private void Awake()
	{
		Debug.Log("Showing INTERSTITAL:  Matches - " + true + " Premium - " + Singleton<AccountData>.Instance.premiumUser);

		firstLogin = Singleton<AccountData>.Instance.firstLogin;

		if (firstLogin)
		{
			Instantiate(gamesparksPrefab, transform.position, Quaternion.identity);
		}

		PhotonNetwork.offlineMode = false;
		PhotonNetwork.LeaveRoom();

		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if (!GS.Authenticated)
        {
            Invoke("DeviceAuthentication", 0.5f);
        } 
        else 
        {
            CountStep();
        }

		if (!Singleton<AccountData>.Instance.tutorialCompleted)
		{
			multiLanguage.SetupInitialLanguage();
		}
		feedbackText.text = ScriptLocalization.Get("Loading");
	}

	/// <summary>
	/// Waits about six seconds for the social platform's local user. tryCount reaches 6 after six
	/// 1-second waits, the next check exceeds 5, and the flow falls back to device authentication.
	/// </summary>
	IEnumerator CheckGameCenterAuth()
	{			
		int tryCount = 0;
		while (!Social.localUser.authenticated)
		{
			if (tryCount > 5)
			{
				SignInFailed();
				yield break;					
			}
			yield return new WaitForSeconds(1);
			tryCount++;
		}
		GamecenterAuthentication();
	}		

	void SignInFailed()
	{
		Invoke("DeviceAuthentication", 0.5f);
	}
	/// <summary>
	/// toStep marks a call from the polling routine or the last steps, which starts no second
	/// routine; the call advances the chain only when _step is already 9 or more.
	/// </summary>
	public void Connect(bool toStep)
	{
		if (!PhotonNetwork.connected)
		{
			Debug.Log("Update() was called by Unity. Scene is loaded. Let's connect to the Photon Master Server. Calling: PhotonNetwork.ConnectUsingSettings();");
			PhotonNetwork.AuthValues = new AuthenticationValues();
			PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
			PhotonNetwork.player.NickName = Singleton<AccountData>.Instance.displayName;
            // Kills starts at 0 here; BattleRoyale later reads it back as an int when counting
            // kills.
            ExitGames.Client.Photon.Hashtable _myCustomProperties = new ExitGames.Client.Photon.Hashtable();
            _myCustomProperties.Add("heroID", Singleton<PlayerData>.Instance.equippedHeroSkin);
            _myCustomProperties.Add("Kills", 0);
            _myCustomProperties.Add("Team", 0);
            PhotonNetwork.player.SetCustomProperties(_myCustomProperties);

            // photonVersion is sent as the game version string.
            PhotonNetwork.ConnectUsingSettings(photonVersion.ToString());
		}
		else if (!toStep)
		{
            StartCoroutine(ConnectedRoutine());
        }

		if (_step >= 9)
		{
            Debug.Log("ALL READY!");

            CountStep();
        }
	}

	/// <summary>
	/// Unhooks itself first, so it runs once per subscription. It logs a PLAYER_CONNECTED event,
	/// and on a first login it starts the polling that carries the chain past step 9.
	/// </summary>
	void OnPhotonIDSet()
    {
        Singleton<PlayerData>.Instance.onPhotonIDSet -= OnPhotonIDSet;

		GameSparks.Api.Requests.LogEventRequest request = new LogEventRequest();
		request.SetEventKey("PLAYER_CONNECTED");

		request.Send((GameSparks.Api.Responses.LogEventResponse response) =>
		{
			Debug.Log("Player Connected Message Sent!");
		});

        if (firstLogin)
            StartCoroutine(ConnectedRoutine());
	}

    /// <summary>
    /// Calls Connect(true) every 0.1 s while this object lives. Once _step is 9 or more, each call
    /// runs CountStep, so _step keeps rising past 10. Those later steps match no case, and the
    /// percentage stays capped at 100.
    /// </summary>
    IEnumerator ConnectedRoutine()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.1f);
            Connect(true);
        }
    }
	
	/// <summary>
	/// Hooks OnPhotonIDSet before setting the ID, so an event raised during SetPhotonID is caught.
	/// </summary>
	public virtual void OnJoinedLobby() 
	{
        Debug.Log("Lobby Joined");

        Singleton<PlayerData>.Instance.onPhotonIDSet += OnPhotonIDSet;
        Singleton<PlayerData>.Instance.SetPhotonID(PhotonNetwork.player.UserId);

    }

    /// <summary>
    /// If no step resets refreshCooldown in time, the whole scene reloads and the chain restarts
    /// from authentication.
    /// </summary>
    void Update()
	{
		refreshCooldown -= Time.deltaTime;
		if(refreshCooldown <= 0)
		{
			ResetLoading();
		}
	}

	void ResetLoading()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// An error shows a warning whose callback reloads the scene. Success, or an existing session
	/// with a token, advances the chain with CountStep.
	/// </summary>
	public void DeviceAuthentication()
    {
        if (GS.Authenticated == false || GS.GSPlatform.AuthToken == null)
        {
            new DeviceAuthenticationRequest()
             .Send((AuthenticationResponse response) =>
             {
                if (!response.HasErrors)
                 {
                     isLogging = false;
                     CountStep();
                 }
                 else
                 {
                     Debug.Log("ERROR ON DEVICE AUTH: " + response.Errors.JSON);
                     isLogging = false;

                     Modals.ShowWarningPopup("errorAuthenticating", ReloadScene);
                 }
             });
        }
        else 
        {
            CountStep();
        }

    }

    public void OnIdentitySuccess(string identity)
    {
        // The parsed identity is read by position: 0 is the public key URL, 1 the signature, 2 the
        // salt and 3 the timestamp, parsed as a long.
        var content = GCIdentityPlugin.GCIdentity.ParseIdentity(identity);

        new GameCenterConnectRequest()
            .SetExternalPlayerId(Social.localUser.id)
            .SetPublicKeyUrl(content[0])
            .SetSalt(content[2])
            .SetSignature(content[1])
            .SetTimestamp(long.Parse(content[3]))
            .SetDisplayName(Social.localUser.userName)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    isLogging = false;
                    CountStep();
                }
                else
                {
                    isLogging = false;

                    Modals.ShowWarningPopup("Error Auth " + response.Errors.JSON, ReloadScene);
                }
            });
    }

    public void GamecenterAuthentication()
    {
        GCIdentityPlugin.GCIdentity.GenerateIdentity(gameObject.name);
    }

    /// <summary>
    /// An identity failure falls back to device authentication.
    /// </summary>
    public void OnIdentityError(string error)
    { 
		DeviceAuthentication();
    }

	void ReloadScene()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	/// <summary>
	/// Without accepted terms, this shows the terms panel and sets a long cooldown instead of
	/// running a step; AcceptTerms then reloads the scene.
	/// </summary>
	void LoadByStep()
	{
		if(PlayerPrefs.GetInt("Terms") != 1)
		{
			terms.SetActive(true);
			refreshCooldown = 1000;
			return;
		}
		switch (_step)
		{
			case 1:
				PhotonNetwork.Disconnect();
				Singleton<PlayerData>.Instance.OnDataLoaded += CountStep;
				Singleton<PlayerData>.Instance.UpdateData();
				Debug.Log("Step 1");
			break;
			case 2:
				if (firstLogin)
				{
					IAPManager.Init();
					AdsManager.Init();				
				}

				// The Photon connection starts here, but the chain does not wait for it; it
				// rejoins the chain at step 9 through Connect.
				Connect(false);
				Singleton<PlayerData>.Instance.OnDataLoaded -= CountStep;
				Singleton<PropertiesData>.Instance.onDataLoaded += CountStep;
				Singleton<PropertiesData>.Instance.LoadData();
				Debug.Log("Step 2");
			break;
			case 3:

				if (firstLogin)
				{
					GameObject prefab = Instantiate(Resources.Load<GameObject>("PoolyExtension"));
					DontDestroyOnLoad(prefab);
				}

				// A database version above requiredDatabaseVersion halts the chain behind an
				// update-or-quit prompt, and the 1000 s cooldown keeps the scene from reloading
				// under it.
				if (Singleton<PropertiesData>.Instance.databaseVersion > requiredDatabaseVersion)
                {
                    Modals.ShowQuestionPopup(OpenStore, CloseGame, ScriptLocalization.Get("versionError"), ScriptLocalization.Get("updateGame"), ScriptLocalization.Get("closeGame"));
                    refreshCooldown = 1000;
                    return;
                }
				Singleton<PropertiesData>.Instance.onDataLoaded -= CountStep;
				Singleton<CurrencyManager>.Instance.onCurrencyUpdated += CountStep;
                Singleton<CurrencyManager>.Instance.UpdateCurrency();
				Debug.Log("Step 3");
			break;
			case 4:
				Singleton<CurrencyManager>.Instance.onCurrencyUpdated -= CountStep;
				Singleton<MetaData>.Instance.onDataLoaded += CountStep;

				if (firstLogin)
					Singleton<MetaData>.Instance.UpdateAllMetadata();
				else
					Singleton<MetaData>.Instance.UpdateRewards();
				Debug.Log("Step 4");
			break;
			case 5:
				Singleton<MetaData>.Instance.onDataLoaded -= CountStep;
				Singleton<AccountData>.Instance.onDataLoaded += CountStep;
				Singleton<AccountData>.Instance.LoadData(false);
				Debug.Log("Step 5");
			break;
			case 6:
				if (Singleton<AccountData>.Instance.tutorialCompleted == false)
				{
					Singleton<AlertHandler>.Instance.mainMenuFirstTime = true;
					Singleton<AlertHandler>.Instance.SaveAlert((int)Alert.GunBUY, "GunBUY");
				}
				Debug.Log("Step 6");
				GameServicesCheck.LoadSave();

				if (Singleton<AccountData>.Instance.tutorialCompleted && Singleton<AccountData>.Instance.firstLogin && PlayerPrefs.GetInt("RefusedPlayServices") != 1)
					startGoogle.Autenticate();

				Singleton<AccountData>.Instance.onDataLoaded -= CountStep;
				Singleton<MessagesHandler>.Instance.SetupEvent();
				// Step 6 waits for no load and advances directly, so step 7 runs before this call
				// returns.
				CountStep();
				break;
			case 7:

				Singleton<AccountData>.Instance.onDataLoaded += CountStep;
				// The AccountData event is passed after CountStep has been added to it, so the
				// delegate handed to Refresh includes CountStep.
				DataModels.GeneralData.Refresh(Singleton<AccountData>.Instance.onDataLoaded);
				Debug.Log("Step 7");
			break;
			case 8:
				Singleton<AccountData>.Instance.onDataLoaded -= CountStep;
				if (firstLogin)
				{
					Singleton<MetaData>.Instance.onFameDataLoaded += CountStep;
					Singleton<MetaData>.Instance.UpdateFameLevelMetadata();
				}
				else
				{
					// Without a first login, step 8 loads no fame data and advances directly.
					CountStep();
				}
				Singleton<AdsManager>.Instance.Fetch();
				Debug.Log("Step 8");
			break;
			case 9:
				if (firstLogin)
				{
					FindObjectOfType<StartFirebase>().Init();
				}
				Singleton<MetaData>.Instance.onFameDataLoaded -= CountStep;

                // On a first login, step 9 waits for the polling started by OnPhotonIDSet instead.
                // Both paths reach CountStep through Connect once _step is 9.
                if (!firstLogin)
                {
                    Connect(true);
                }
				Debug.Log("Step 9");
			break;
			case 10:
				Singleton<AccountData>.Instance.firstLogin = false;

				StartCoroutine(ChangeScene ());
				Debug.Log("Step 10");
			break;
		}
		// Every step that does not return early resets the stall countdown to 10 s.
		refreshCooldown = 10;
	}

    void OpenStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.madbrains");
        CloseGame();
    }

    void CloseGame()
    {
        Application.Quit();
    }

	/// <summary>
	/// The percentage counts the previous step as done: ceil((_step - 1) / 10 * 100). Step 1 shows
	/// 0%, step 5 shows 40% and step 10 shows 90%; from step 11 on, the cap holds it at 100.
	/// </summary>
	void CountStep()
	{
		_step++;
		
		percentage = Mathf.CeilToInt((float)(_step - 1) / loadingSteps * 100);
		if(percentage > 100)
		percentage = 100;
		
		feedbackText.text = percentage.ToString()+"%";
		LoadByStep();	
		
	}
	public void OpenTerms()
	{
		Application.OpenURL("https://www.examplestudio.example/termosdeservico");
	}
	public void OpenPrivacy()
	{
		Application.OpenURL("https://www.examplestudio.example/privacypolicy");
	}

	/// <summary>
	/// Storing the flag and reloading restarts the chain from authentication, this time past the
	/// terms check.
	/// </summary>
	public void AcceptTerms()
	{
		PlayerPrefs.SetInt("Terms", 1);
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	/// <summary>
	/// Without a finished tutorial, Photon switches to offline mode and, after the frame ends, a
	/// fixed scene loads; otherwise MainMenu loads.
	/// </summary>
	IEnumerator ChangeScene()
	{
		if(Singleton<AccountData>.Instance.tutorialCompleted == false)
		{
			PhotonNetwork.offlineMode = true;
			yield return new WaitForEndOfFrame();
			SceneManager.LoadScene("cid_mald_0");
		}
		else
		{
			SceneManager.LoadScene(nextScreenName);
		}
	}
}
