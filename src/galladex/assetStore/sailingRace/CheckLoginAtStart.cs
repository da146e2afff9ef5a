/*
 * Runs the startup of the login scene. The coroutine Start can first sync race level files with
 * the server, then picks which canvas to show from the development flags, saved PlayerPrefs and
 * the global logged-in state. Server work goes through WebManagement coroutines and is coordinated
 * through the shared static loginAccessResult: a caller usually sets it to OnWorking, starts the
 * request, waits until it changes, then switches on the outcome. Button handlers send clicks into
 * name-and-e-mail login, guest registration or Facebook login, whose outcome returns through
 * gotFacebookResult. Successful paths save nickname, e-mail and a GOT_PLAYER_INFO_DATA flag to
 * PlayerPrefs so a later Start can log in without input, and most failures reload the active
 * scene, which runs Start again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Check login at start.
/// </summary>
namespace galladex.assetStore.sailingRace
{

    /// <summary>
    /// Because Start returns IEnumerator, Unity runs it as a coroutine, so the level sync and login
    /// waits span frames before the loading canvas is hidden.
    /// </summary>
    public class CheckLoginAtStart : MonoBehaviour {

        // Object
        public BBFacebookController		facebookController;
        /// <summary>
        /// facebookControllerGO is only activated together with CanvasRegister; facebookController
        /// is looked up from the object named BBFacebook in GotButtonClick when it has not been
        /// assigned.
        /// </summary>
        public GameObject				facebookControllerGO;

        /// <summary>
        /// Supplies CoinsToGiveAtGameInstall, the starting coins sent with guest and Facebook
        /// registration and written to GlobalPlayerData.playerCoins after a Facebook registration.
        /// </summary>
        public GallaDex.LoginController.GameDataScriptable gameDataScriptable;

        /// <summary>
        /// Canvas to Layout
        /// </summary>
        public GameObject CanvasDevelop;
        public GameObject CanvasMainMenu;
        public GameObject CanvasRegister;
        public GameObject PanelMainRegister; 
        public GameObject PanelAccess;
        public GameObject PanelMainFacebookData;

        /// <summary>
        /// Read once by Start. When true, every successful level count request is followed by a
        /// full download; when false, files are downloaded only if the local file count differs
        /// from the server count.
        /// </summary>
        public bool			forceRefreshDynamicLevels         = true;
        /// <summary>
        /// When false, Start skips the whole level sync and goes straight to the login checks.
        /// </summary>
        public bool			useCreateLevelsDynamically        = true;
        /// <summary>
        /// true for Tests
        /// </summary>
        public bool 		loginAsPlayer					  = false;
        /// <summary>
        /// Indexed by the integer typed into loginAsFakePlayerIdx, so the text "2" selects the
        /// third entry; each entry needs children named TextPlayerName, TextPlayerEMail and
        /// ImageAvatar.
        /// </summary>
        public Transform[]  fakePlayersListRoot;
        public InputField   loginAsFakePlayerIdx;
        public InputField   loginAsPlayerName;
        public InputField   loginAsPlayerEMail;
        /// <summary>
        /// When true, and loginAsPlayer is false, Start shows CanvasDevelop, or the main menu if
        /// already logged in, and returns without trying the saved PlayerPrefs login.
        /// </summary>
        public bool			useFakePlayer					  = true;

        public GameObject 	canvasLoading;

        /// <summary>
        /// Encoded with getStringByteFromTexture to give the avatar code sent for each guest
        /// registration.
        /// </summary>
        public Texture2D	guestAvatar;

        public GameObject   CanvasLogin;
        /// <summary>
        /// Hidden when ButtonLogin opens CanvasLogin and shown again by GotButtonExitOnLogin, so
        /// both places act on the same list.
        /// </summary>
        public GameObject[] toHideOnLoginPanel;

        /// <summary>
        /// Reverses the ButtonLogin case of GotButtonClick: closes the login canvas and reactivates
        /// every object it hid.
        /// </summary>
        public void GotButtonExitOnLogin()
        {
            CanvasLogin.SetActive(false);

            foreach (GameObject go in toHideOnLoginPanel)
            {
                go.SetActive(true);
            }
        }

        public void logingAs()
        {
            // The child paths under CanvasLogin must match the hierarchy exactly; Find returns
            // null for a wrong path and GetComponent on it then throws.
            string _playerNameToShow  = CanvasLogin.transform.Find("GuestAccessData/InputFieldRegisterPlayerName").GetComponent<InputField>().text;
            string _playerEmail       = CanvasLogin.transform.Find("GuestAccessData/InputFieldRegisterEmail").GetComponent<InputField>().text;

            StartCoroutine(ie_logingAs(_playerNameToShow, _playerEmail));
        }

        public IEnumerator ie_logingAs(string _name, string _email)
        {

            // Both values must be longer than five characters, so a name like "Sam" gets the
            // wrong-input message without any server request.
            if (_name.Length > 5 && _email.Length > 5)
            {
                // Setting OnWorking first makes the WaitUntil below block until WebManagement
                // writes an outcome; a leftover result from an earlier call would otherwise end
                // the wait at once.
                WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;
                yield return StartCoroutine(WebManagement.ie_updatePlayerData(_name, _email));

                yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

                Debug.Log("ie_logingAs--->>> : " + WebManagement.loginAccessResult);

                switch (WebManagement.loginAccessResult)
                {
                    case WebManagement.LoginAccessResult.LoginSuccess:
                        // registerResultCallback saves data and switches to the main menu only if
                        // GlobalPlayerData.loggedIn is true by now; otherwise this success shows
                        // nothing.
                        registerResultCallback();
                        break;
                    default:
                        CanvasLogin.transform.Find("TextMessage").GetComponent<Text>().text = "Hops! Not Found Name & EMail, Try Again Or Register";
                        break;
                }
            }
            else
            {
                CanvasLogin.transform.Find("TextMessage").GetComponent<Text>().text = "Hops! Wrong Name Or EMail, Try Again...";
            }
        }

        public void logingAsPlayer()
        {
            StartCoroutine(ie_logingAsPlayer());
        }

        /// <summary>
        /// Development login with the typed name and e-mail. The values are written to PlayerPrefs
        /// just before the HasKey check, so the check passes and the request runs each time.
        /// </summary>
        public IEnumerator ie_logingAsPlayer()
        {
            CanvasDevelop.SetActive(false);

            PlayerPrefs.SetString("PLAYER_NICKNAME", loginAsPlayerName.text); 
            PlayerPrefs.SetString("PLAYER_EMAIL", loginAsPlayerEMail.text);

            if (PlayerPrefs.HasKey("PLAYER_NICKNAME") && PlayerPrefs.HasKey("PLAYER_EMAIL"))
            {
                WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;
                yield return StartCoroutine(WebManagement.ie_updatePlayerData(PlayerPrefs.GetString("PLAYER_NICKNAME"), PlayerPrefs.GetString("PLAYER_EMAIL")));
            }

            yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

            // LoginSuccess shows the main menu and yield break skips the lines below; every other
            // result falls through to the Facebook controller and the register canvas.
            switch (WebManagement.loginAccessResult)
            {
                case WebManagement.LoginAccessResult.LoginSuccess:
                    CanvasMainMenu.SetActive(true);
                    yield break;
            }

            facebookControllerGO.SetActive(true);
            CanvasRegister.SetActive(true);
        }

        /// <summary>
        /// Same flow as ie_logingAsPlayer, but name and e-mail come from the Text children of the
        /// fake player entry picked by index. PlayerPrefs are overwritten even when
        /// GlobalPlayerData.loggedIn is already true, in which case no request is made and the main
        /// menu opens directly.
        /// </summary>
        IEnumerator ie_esecuteFakeLogin()
        {
            CanvasDevelop.SetActive(false);

            PlayerPrefs.SetString("PLAYER_NICKNAME", fakePlayersListRoot[int.Parse(loginAsFakePlayerIdx.text)].Find("TextPlayerName").GetComponent<Text>().text);
            PlayerPrefs.SetString("PLAYER_EMAIL", fakePlayersListRoot[int.Parse(loginAsFakePlayerIdx.text)].Find("TextPlayerEMail").GetComponent<Text>().text);

            if (GlobalPlayerData.loggedIn)
            {
                CanvasMainMenu.SetActive(true);
            }
            else
            {

                if (PlayerPrefs.HasKey("PLAYER_NICKNAME") && PlayerPrefs.HasKey("PLAYER_EMAIL"))
                {
                    WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;
                    yield return StartCoroutine(WebManagement.ie_updatePlayerData(PlayerPrefs.GetString("PLAYER_NICKNAME"), PlayerPrefs.GetString("PLAYER_EMAIL")));
                }

                yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

                switch (WebManagement.loginAccessResult)
                {
                    case WebManagement.LoginAccessResult.LoginSuccess:
                        CanvasMainMenu.SetActive(true);
                        yield break;
                }

                facebookControllerGO.SetActive(true);
                CanvasRegister.SetActive(true);
            }
        }

        /// <summary>
        /// Development helper: encodes the chosen fake player's avatar texture with the same
        /// function used for registration avatar codes and only logs the string.
        /// </summary>
        public void GetPlayerAvatarCode()
        {
            string _avatar = CommonStaticDataAndFunctions.getStringByteFromTexture(fakePlayersListRoot[int.Parse(loginAsFakePlayerIdx.text)].Find("ImageAvatar").GetComponent<Image>().sprite.texture);

            Debug.Log(_avatar);
        }

        public void esecuteFakeLogin()
        {
            StartCoroutine(ie_esecuteFakeLogin());
        }

        IEnumerator Start()
		{
            // Keeps the screen awake and drops any open Photon connection before the login flow
            // starts.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }

            Debug.Log("Application.persistentDataPath --->>> : " + Application.persistentDataPath);

            if (useCreateLevelsDynamically)
            {
                // The local file count is taken before the request so it can be compared with the
                // server's level count, which arrives as text in callBackResult; callBackResult is
                // cleared first so it holds only this reply.
                string[] allSavedFiles = CommonStaticDataAndFunctions.getAllSavedCreateRaceLevelFiles("RaceLeveldata");

                /// Get Levels Number
                WebManagement.callBackResult = string.Empty;
                WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;

                yield return StartCoroutine(WebManagement.ie_GetNumberOfLevels());

                yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

                Debug.Log("allSavedFiles : " + allSavedFiles.Length + " DB : " + WebManagement.callBackResult + " : " + WebManagement.loginAccessResult);

                // Only JobDone is handled; any other result skips the download and login continues
                // with the files already on disk.
                switch (WebManagement.loginAccessResult)
                {
                    case WebManagement.LoginAccessResult.JobDone:
                        // With forceRefreshDynamicLevels false and 12 local files, a server reply
                        // of "12" leaves the files alone, while "13" triggers
                        // ie_saveAllLevelsToFiles.
                        if (forceRefreshDynamicLevels)
                        {
                            WebManagement.callBackResult = string.Empty;
                            WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;

                            yield return StartCoroutine(WebManagement.ie_saveAllLevelsToFiles());

                            yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

                            Debug.Log("***allSavedFiles DONE Success***");
                        }
                        else
                            if (allSavedFiles.Length == int.Parse(WebManagement.callBackResult))
                            {
							    // In the matching-count case the level UI data is built here, and
							    // only while the list is still empty.
							    if (GlobalPlayerData.dynamicLevelsUIData.Count == 0)
							    {
								    GlobalPlayerData.setDynamicUIData();
							    }
                                /// No Changes
                            }
                            else
                            {
                                WebManagement.callBackResult = string.Empty;
                                WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;

                                yield return StartCoroutine(WebManagement.ie_saveAllLevelsToFiles());

                                yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

                                Debug.Log("***allSavedFiles DONE Success***");
                            }
                        break;
                }

                allSavedFiles = CommonStaticDataAndFunctions.getAllSavedCreateRaceLevelFiles("RaceLeveldata");
            }

            // Development modes return early and hide the loading canvas themselves, so the
            // country lookup and saved-data login below never run in them.
            if (loginAsPlayer)
            {
                CanvasDevelop.SetActive(true);
                canvasLoading.SetActive(false);
                yield break;
            }

            if (useFakePlayer)
            {
                CanvasDevelop.SetActive(true);

                if (GlobalPlayerData.loggedIn)
                {
                    CanvasDevelop.SetActive(false);
                    CanvasMainMenu.SetActive(true);
                }
                
                canvasLoading.SetActive(false);
                yield break;
            }

            
            CanvasDevelop.SetActive(false);

            // Started without yield, so the IP-based country lookup runs alongside the login
            // below; the Facebook registration later reads countryCode from PlayerPrefs.
            if (!PlayerPrefs.HasKey("countryCode"))
            {
                StartCoroutine(CommonStaticDataAndFunctions.GetCountryCodeViaIP());
            }

            Debug.Log("***GOT_PLAYER_INFO_DATA HAS Key s*** : " + PlayerPrefs.HasKey("GOT_PLAYER_INFO_DATA") + "\n GlobalPlayerData.loggedIn : " + GlobalPlayerData.loggedIn + "\n name : " + PlayerPrefs.HasKey("PLAYER_NICKNAME") + "\n email : " + PlayerPrefs.HasKey("PLAYER_EMAIL"));

            // GOT_PLAYER_INFO_DATA is written only after a successful registration or login in
            // this class; without it the player goes straight to registration.
            if (PlayerPrefs.HasKey("GOT_PLAYER_INFO_DATA"))
            {
                if (GlobalPlayerData.loggedIn)
                {
                    CanvasMainMenu.SetActive(true);
                }
                else
                {
                    // Silent re-login with the stored nickname and e-mail; LoginSuccess opens the
                    // main menu and any other result falls back to the registration screens.
                    if (PlayerPrefs.HasKey("PLAYER_NICKNAME") && PlayerPrefs.HasKey("PLAYER_EMAIL"))
                    {
                        WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;
                        yield return StartCoroutine(WebManagement.ie_updatePlayerData(PlayerPrefs.GetString("PLAYER_NICKNAME"), PlayerPrefs.GetString("PLAYER_EMAIL")));
                    }

                    yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

                    switch (WebManagement.loginAccessResult)
                    {
                        case WebManagement.LoginAccessResult.LoginSuccess:
                            CanvasMainMenu.SetActive(true);
                            break;
                        default:
                            facebookControllerGO.SetActive(true);
                            CanvasRegister.SetActive(true);
                            break;
                    }
                }
            }
            else
            {
                facebookControllerGO.SetActive(true);
                CanvasRegister.SetActive(true);
            }

            // Hidden only after the chosen canvas has been activated, so there is no gap where
            // neither is visible.
            canvasLoading.SetActive(false);
		}

        /// <summary>
        /// Dispatches on the clicked object's name, so the buttons must keep exactly these names;
        /// any other name does nothing.
        /// </summary>
        public void GotButtonClick(GameObject _go)
        {
            switch (_go.name)
            {
                case "ButtonRegister":
                    PanelMainRegister.SetActive(true);
                    PanelAccess.SetActive(false);
                    break;
                case "ButtonFacebook":
                    PanelMainFacebookData.SetActive(true);
                    if (facebookController == null)
                    {
                        facebookController = GameObject.Find("BBFacebook").GetComponent<BBFacebookController>();
                    }
                    facebookController.executeFBLogin();
                    break;
                case "ButtonLogin":
                    CanvasLogin.SetActive(true);
                    foreach (GameObject go in toHideOnLoginPanel)
                    {
                        go.SetActive(false);
                    }
                    break;
                case "ButtonLoginAsGuest":
                    // Disabled before the coroutine starts to block a second guest registration
                    // while one is pending; it is not re-enabled here, and the failure paths
                    // reload the scene.
                    _go.GetComponent<Button>().interactable = false;
                    StartCoroutine(executeSaveRegisterDataForGuest(_go));
                    break;
            }
        }

        /// <summary>
        /// Acts only when GlobalPlayerData.loggedIn is true: saves the nick and e-mail held in
        /// GlobalPlayerData plus the GOT_PLAYER_INFO_DATA flag so the next Start logs in by itself,
        /// then swaps the register canvas for the main menu. When false nothing changes.
        /// </summary>
        public void registerResultCallback()
        {
            Debug.Log("registerResultCallback loggedIn : " + GlobalPlayerData.loggedIn);

            /// Register Success
            if (GlobalPlayerData.loggedIn)
            {
                PlayerPrefs.SetString("GOT_PLAYER_INFO_DATA", "YES");
                PlayerPrefs.SetString("PLAYER_NICKNAME", GlobalPlayerData.playerNick);
                PlayerPrefs.SetString("PLAYER_EMAIL", GlobalPlayerData.playerEMail);

                CanvasRegister.SetActive(false);
                CanvasMainMenu.SetActive(true);

                return;
            }
        }

        /// <summary>
        /// On success starts registration with the Facebook profile data; on failure reloads the
        /// active scene, which runs Start again.
        /// </summary>
        public void gotFacebookResult(bool _success)
        {
            Debug.Log("gotFacebookResult  : " + _success);

            if (_success)
            {
                /// Save Data
                saveFacebookData();
            }
            else
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }

        void saveFacebookData()
        {
            StartCoroutine(executeSaveRegisterData());
        }

        /// <summary>
        /// Guest registration uses one random nickname as both name and e-mail, with password
        /// "GUEST", the guest avatar code and the starting coins. On RegisterSuccess it logs in
        /// with that same pair and saves it to PlayerPrefs; FailAlreadyExists and any other result
        /// show the same message, wait six seconds and reload the scene.
        /// </summary>
        IEnumerator executeSaveRegisterDataForGuest(GameObject _go)
        {
            string _name			= CommonStaticDataAndFunctions.getRandomNickName();
			float toGiveAtStart = gameDataScriptable.CoinsToGiveAtGameInstall;
			string avatarCode		= CommonStaticDataAndFunctions.getStringByteFromTexture(guestAvatar);

			yield return StartCoroutine(
				WebManagement.ie_executeRegisterPlayer(_name, _name, CommonStaticDataAndFunctions.getSetRandUniqueIdentifier(), avatarCode, "GUEST", toGiveAtStart));

			yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

            switch (WebManagement.loginAccessResult)
            {
                case WebManagement.LoginAccessResult.FailAlreadyExists:
                    PanelAccess.transform.Find("TextMessage").GetComponent<Text>().text = "Hops! Reason Unknown : Login FAIL! Please Try Again";
                    yield return new WaitForSeconds(6);
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                    yield break;

                case WebManagement.LoginAccessResult.RegisterSuccess:
                    
                    yield return new WaitForEndOfFrame();

                    /// Register Success
                    WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;

                    // The guest account is logged in right after registration, with the nickname
                    // also passed as the e-mail to match how it was registered.
                    yield return StartCoroutine(WebManagement.ie_updatePlayerData(_name, _name));

                    yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

                    switch (WebManagement.loginAccessResult)
                    {
                        case WebManagement.LoginAccessResult.LoginSuccess:
                            /// LOGIN SUCCESS

                            PlayerPrefs.SetString("PLAYER_NICKNAME", _name);
							PlayerPrefs.SetString("PLAYER_EMAIL", _name);
							PlayerPrefs.SetString("GOT_PLAYER_INFO_DATA", "YES");

							// Set only here, after both the guest registration and the login have
							// succeeded.
							GlobalPlayerData.isGuest = true;

                            CanvasMainMenu.SetActive(true);
                            PanelAccess.SetActive(false);
                            break;
                        default:
                            PanelAccess.transform.Find("TextMessage").GetComponent<Text>().text = "Hops! Reason Unknown : Login FAIL! Please Try Again";
                            yield return new WaitForSeconds(6);
                            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                            break;
                    }
                    yield break;
                default:
                    PanelAccess.transform.Find("TextMessage").GetComponent<Text>().text = "Hops! Reason Unknown : Login FAIL! Please Try Again";
                    yield return new WaitForSeconds(6);
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                break;
            }
        }

        /// <summary>
        /// Facebook registration sends ProfileName, ProfileEMail, the encoded profile avatar and
        /// password "FACEBOOK". Unlike the guest path it makes no separate login request: on
        /// RegisterSuccess it fills GlobalPlayerData and PlayerPrefs itself, waits four and then
        /// six seconds, and reloads the scene so Start takes the GOT_PLAYER_INFO_DATA branch.
        /// </summary>
        IEnumerator executeSaveRegisterData()
        {
			float toGiveAtStart		= gameDataScriptable.CoinsToGiveAtGameInstall;

            string avatarCode		= CommonStaticDataAndFunctions.getStringByteFromTexture(facebookController.playerAvatar.texture);
            
			// Must be set before the request so the WaitUntil below waits for this registration's
			// outcome and not an earlier one.
			WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;

			yield return StartCoroutine(
				WebManagement.ie_executeRegisterPlayer(facebookController.ProfileName, facebookController.ProfileEMail, CommonStaticDataAndFunctions.getSetRandUniqueIdentifier(), avatarCode, "FACEBOOK", toGiveAtStart));

			yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

            switch (WebManagement.loginAccessResult)
            {
                case WebManagement.LoginAccessResult.FailAlreadyExists:
                    facebookController.TextLoginReresult.text = "User : " + facebookController.ProfileName + " Already Exsists, Please Try Again...";
                    yield return new WaitForSeconds(6);
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                    yield break;

                case WebManagement.LoginAccessResult.RegisterSuccess:
                    // Register Success
                    facebookController.TextLoginReresult.text = "User : " + facebookController.ProfileName + " Registered SUCCESS!";
                    yield return new WaitForSeconds(4);

                    // These values are filled on the device from the Facebook profile and the data
                    // just sent, not read back from the server.
                    GlobalPlayerData.loggedIn			= true;
                    GlobalPlayerData.playerAvatar       = avatarCode;
                    GlobalPlayerData.playerCoins        = gameDataScriptable.CoinsToGiveAtGameInstall;
                    GlobalPlayerData.playerCountry      = PlayerPrefs.GetString("countryCode");
                    GlobalPlayerData.playerEMail        = facebookController.ProfileEMail;
                    GlobalPlayerData.playerNick         = facebookController.ProfileName;
                    GlobalPlayerData.playerPassword     = "FACEBOOK";
                    GlobalPlayerData.avatarSprite		= facebookController.ImageFBProfile.sprite;
                    GlobalPlayerData.avatarTexture		= facebookController.ImageFBProfile.sprite.texture;
                    GlobalPlayerData.uniqueID			= CommonStaticDataAndFunctions.getSetRandUniqueIdentifier();

                    // Stored under these exact key spellings, including the double underscore, so
                    // code that reads them must use the same keys.
                    PlayerPrefs.SetString("PLAYER_SHARE_PICTURE", avatarCode);
					PlayerPrefs.SetString("PLAYER__SHARE_NAME", facebookController.ProfileName);

					PlayerPrefs.SetString("GOT_PLAYER_INFO_DATA", "YES");
                    PlayerPrefs.SetString("PLAYER_NICKNAME", facebookController.ProfileName);
                    PlayerPrefs.SetString("PLAYER_EMAIL", facebookController.ProfileEMail);

                    // Gives the player time to read the success message before the reload.
                    yield return new WaitForSeconds(6);
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                    yield break;
                default:
                    facebookController.TextLoginReresult.text = "Reason Unknown(Check Internet Connection) : Registered FAIL! Try Again";
                    yield return new WaitForSeconds(6);
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                    yield break;
            }
        }
    }

}
