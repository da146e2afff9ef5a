/*
 * Drives the main menu UI. ButtonClickController switches on the clicked object's name to swap
 * panels, start scene loads, show ads, open links, log out and flip the keyboard setting. Scene
 * changes store the target in CommonStaticDataAndFunctions.sceneToLoad and then load the "Loading"
 * scene. Map buttons are named "scene_level" and their leaderboard buttons
 * "leaderBoardButto_level". The two click handlers split these names on '_' to get the scene and
 * level index. gotChoiceForMultiplayer is set by the entry buttons before the map list is built,
 * and it decides both the list's markers and where a map click leads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using galladex.assetStore.sailingRace;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Random = UnityEngine.Random;

namespace galladex.assetStore.sailingRace
{
	public class MainMenuController : MonoBehaviour
	{
		public GallaDex.LoginController.GameDataScriptable gameDataScriptable;
		
		public GameObject[] disableOnPaidVersion;
		
		/// <summary>
		/// Indexed by boat code, both for the player's own boat in Start and for each leaderboard
		/// row's boat.
		/// </summary>
		public Texture2D[] currentPlayerBoat;
		public RawImage RawImageCurrentPlayerBoat;
		
		public GameObject PanelMainPlayLocalGame;
		public GameObject PanelMain;
		public GameObject PanelViewleaderBoard;
		public Transform leaderBoardContenRoot;
		public GameObject PanelSettings;
		
		
		public GameObject LocalMapButtonsRoot;
		
		public Image ImagePlayer;
		public Text TextPlayerName;
		public Text TextPlayerTotalCoins;
		public RawImage ImagePlayerPlatform;

		[Serializable]
		public class PlayerPreferKeyNames
		{
			public const string GOT_PLAYER_INFO_DATA = "GOT_PLAYER_INFO_DATA";
			public const string MUSIC_ON = "MUSIC_ON";
			public const string SOUNDS_ON = "SOUNDS_ON";
			public const string PLAYER_SHARE_PICTURE = "PLAYER_SHARE_PICTURE";
			
			public const string PLAYER__SHARE_NAME = "PLAYER__SHARE_NAME";
			public const string PLAYER__LOGGED_TYPE = "PLAYER__LOGGED_TYPE";
			/// <summary>
			/// The stored key text is "PLAYER_NICKNAME", not the constant's name.
			/// </summary>
			public const string PLAYER_NAME = "PLAYER_NICKNAME";
			public const string PLAYER_EMAIL = "PLAYER_EMAIL";
		}
		
		
		
		/// <summary>
		/// False for the local entry button and true for the online one. It is read when the map
		/// list is built and when a map is picked.
		/// </summary>
		private bool gotChoiceForMultiplayer;

		public GameObject toggleKeyboardControll;
		public bool useDynamicCreateLevels=true;
		/// <summary>
		/// The name must be "prefix_number", for example "leaderBoardButto_4" gives race 4.
		/// int.Parse throws if the text after the first '_' is not a whole number.
		/// </summary>
		private void gotItemMAPLocalLeaderboardClick(GameObject _go)
		{
			string[] _parts=_go.name.Split(new char[]{'_'});
			
			
			popolateLeaderboard(int.Parse(_parts[1]));
		}
		private void gotItemMAPLocalSceneClick(GameObject _go)
		{
			// For "Harbour_3" this gives scene "Harbour" and level 3. A scene name that itself
			// holds '_' would put part of the name into _parts[1].
			string[] _parts=_go.name.Split(new char[]{'_'});
			
			
			Debug.Log("gotItemMAPLocalSceneClick scene : " + _parts[0]+" idx : "+_parts[1]+" _go : "+_go.name);
			
			// The level index goes into both static fields, so the race and player data agree on
			// the chosen level.
			CreateRaceDinamically.raceLevelCode=int.Parse( _parts[1]);
			GlobalPlayerData.currentLevelToPlay=int.Parse(_parts[1]);
			
			// Online play always goes to the multiplayer menu scene whatever map was picked. The
			// chosen level stays in the static fields set above.
			if(gotChoiceForMultiplayer)
			{
				CommonStaticDataAndFunctions.sceneToLoad = "MainMenuMultiplayer";
				SceneManager.LoadSceneAsync ("Loading");
			}
				else
			{
				CommonStaticDataAndFunctions.sceneToLoad = _parts[0];
				SceneManager.LoadSceneAsync ("Loading");
			}
		}
		
		public void ButtonClickController(GameObject _go)
		{
			// A name that matches no case does nothing.
			switch (_go.name) 
			{
				case "ButtonEnterGameLocal":
					PanelMain.SetActive(false);
					PanelMainPlayLocalGame.SetActive(true);
					gotChoiceForMultiplayer=false;
					
					// Called after the flag is set, because the flag decides whether done/playable
					// markers are applied.
					popolateLocalMapsButtons();
				break;
				case "ButtonTest":
					StartCoroutine(WebManagement.ie_updateBoatCode(3));
				break;
				case "ButtonSelectBoat":
					CommonStaticDataAndFunctions.sceneToLoad = "HarbourGetBoatScene";
					SceneManager.LoadSceneAsync ("Loading");
				break;
				

				case "ButtonBackToMainFromPlayLocal":
					PanelMain.SetActive(true);
					PanelMainPlayLocalGame.SetActive(false);
				break;
				
				
				case "ButtonBackToMainFromLeaderBoard":
					PanelViewleaderBoard.SetActive(false);
					PanelMainPlayLocalGame.SetActive(true);
				break;
				
				case "ButtonEnterGameOnLine":
					PanelMain.SetActive(false);
					PanelMainPlayLocalGame.SetActive(true);
					gotChoiceForMultiplayer=true;
					
					popolateLocalMapsButtons();
				break;
				case "ButtonShowBanner":
					BBAdMobController.showBanner(true);
				break;
				case "ButtonHideBanner":
					BBAdMobController.showBanner(false);
				break;
				case "ButtonShowIntersitial":
					BBAdMobController.showInterstitial();
				break;
				case "ButtonShowVideo":
					BBAdMobController.showRewardesVideo();
				
				break;
				
				case "Buttonlearning":
					CommonStaticDataAndFunctions.sceneToLoad = "LearningScene";
					SceneManager.LoadSceneAsync ("Loading");
				break;	
					
				case "ButtonMainFacebook":
					Application.OpenURL("https://www.facebook.com/ExampleRacingPage");
				break;	
					
				case "ButtonBuyPaidVersion":
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racing.pro");
				break;	
					
				case "ButtonMainMenuSettings":
					PanelSettings.SetActive(true);
					PanelMain.SetActive(false);
					
					// GetInt returns 0 for a missing key, so a fresh install shows the keyboard
					// option off.
					setUseKeyboard(PlayerPrefs.GetInt("USE_KEYBOARD") == 1);

					PanelSettings.transform.Find("ButtonLogoutFromSettings").transform.Find("TextLoginEMail").GetComponent<Text>().text="Login E-Mail : "+GlobalPlayerData.playerEMail;
					PanelSettings.transform.Find("ButtonLogoutFromSettings").transform.Find("TextLoginName").GetComponent<Text>().text="Login Name : "+GlobalPlayerData.playerNick;
				break;	
				case "ButtonBackToMainFromSettings":
					PanelSettings.SetActive(false);
					PanelMain.SetActive(true);
				break;	
				
				case "ButtonToggleKeyboard":
					
					// The root Image's enabled state is the toggle's only record of on/off, kept
					// in step by setUseKeyboard.
					if(toggleKeyboardControll.GetComponent<Image>().enabled)
					{
						//toggle on->off;
						setUseKeyboard(false);
					}else 
					{
						//toggle off->on
						setUseKeyboard(true);
						
					}
				break;	


				case "ButtonLogoutFromSettings":
					// Clears every stored preference, including the keyboard setting, then reloads
					// the current scene so it starts over from that empty state.
					PlayerPrefs.DeleteAll();
					SceneManager.LoadScene(SceneManager.GetActiveScene().name); 
				break;	
			}
		}
		
		void Awake()
		{
			// The keyboard toggle starts hidden; nothing here shows it again.
			toggleKeyboardControll.SetActive(false);
		}
		
		void Start()
		{
			// When not logged in, the header keeps its scene values and useDynamicCreateLevels
			// keeps its inspector value.
			if(GlobalPlayerData.loggedIn)
			{
				ImagePlayer.sprite=GlobalPlayerData.avatarSprite;
				TextPlayerName.text=GlobalPlayerData.playerNick;
				TextPlayerTotalCoins.text=CommonStaticDataAndFunctions.getCashValueFromFloat(GlobalPlayerData.playerCoins);
				ImagePlayerPlatform.texture=CommonStaticDataAndFunctions.getPlatfomImage(GlobalPlayerData.platformCode);
			
																								
				// GlobalPlayerData.currentBoatInUse must be a valid index into currentPlayerBoat.
				RawImageCurrentPlayerBoat.texture=currentPlayerBoat[GlobalPlayerData.currentBoatInUse];
				
				// When logged in, a CheckLoginAtStart object must be in the scene, since its flag
				// is read without a null check.
				useDynamicCreateLevels=FindObjectOfType<CheckLoginAtStart>().useCreateLevelsDynamically;
			}
		}
		
		void Update()
		{
		}

		private void popolateLeaderboard(int raceIdx)
		{
			// Only children that have a LayoutElement are removed, inactive ones too: the panel is
			// still hidden here. Destroy takes effect at the end of the frame.
			LayoutElement[] tmpArrLE= leaderBoardContenRoot.GetComponentsInChildren<LayoutElement>(true);
			for(int i=0;i<tmpArrLE.Length;i++)
			{
				GameObject.Destroy(tmpArrLE[i].gameObject);	
			}
			
			// The coroutine runs over later frames, so the panels switch at once and the
			// "Loading..." text is visible while the request runs.
			StartCoroutine(ie_popolateLeaderboard(raceIdx));
			
			PanelViewleaderBoard.SetActive(true);
			PanelMainPlayLocalGame.SetActive(false);
		}
		
		private IEnumerator ie_popolateLeaderboard(int raceIdx)
		{
			GameObject leaderboardItem = Resources.Load("PlayersRankingItem") as GameObject;
			
			PanelViewleaderBoard.transform.Find("TextLoadind").GetComponent<Text>().text="Loading...";
			
			// Reset before the request starts, so the WaitUntil below cannot pass on a result left
			// by an earlier call.
			WebManagement.loginAccessResult=WebManagement.LoginAccessResult.OnWorking;
			
			yield return StartCoroutine(WebManagement.ie_GetLeaderboard(raceIdx));
			
			// The coroutine stays suspended for as long as the result stays OnWorking.
			yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);
			
			
			// On any other result no rows are added and the text stays "Loading...".
			if( WebManagement.loginAccessResult==WebManagement.LoginAccessResult.JobDone)
			{
				for(int i=0;i<CommonStaticDataAndFunctions.leaderboardData.Count;i++)
				{
					GameObject leaderboardItemCopy = GameObject.Instantiate(leaderboardItem);
					leaderboardItemCopy.transform.Find("ImageCountry").GetComponent<RawImage>().texture = CommonStaticDataAndFunctions.leaderboardData[i]._country;
					leaderboardItemCopy.transform.Find("ImagePlayer").GetComponent<Image>().sprite= CommonStaticDataAndFunctions.leaderboardData[i]._avatar;
					leaderboardItemCopy.transform.Find("ImagePlatform").GetComponent<RawImage>().texture=CommonStaticDataAndFunctions.getPlatfomImage( CommonStaticDataAndFunctions.leaderboardData[i]._platformCode);
					leaderboardItemCopy.transform.Find("TextName").GetComponent<Text>().text=CommonStaticDataAndFunctions.leaderboardData[i]._name;
					leaderboardItemCopy.transform.Find("TextTime").GetComponent<Text>().text= CommonStaticDataAndFunctions.formatTimeRaceType( CommonStaticDataAndFunctions.leaderboardData[i]._score );
					// Rank is the list position plus one, shown as "1)", "2)" and so on, so rows
					// follow the order of leaderboardData.
					leaderboardItemCopy.transform.Find("TextRankPos").GetComponent<Text>().text=(i+1).ToString()+")";
					
					// _boatCode must be a valid index into currentPlayerBoat.
					leaderboardItemCopy.transform.Find("ImageBoat").GetComponent<RawImage>().texture=currentPlayerBoat[CommonStaticDataAndFunctions.leaderboardData[i]._boatCode];
					// worldPositionStays false keeps the prefab's local layout under the content
					// root.
					leaderboardItemCopy.transform.SetParent(leaderBoardContenRoot.transform,false);
				}
				
				// An empty result leaves the list empty and shows "No Data Found...".
				if(CommonStaticDataAndFunctions.leaderboardData.Count>0)
				{
					
					PanelViewleaderBoard.transform.Find("TextLoadind").GetComponent<Text>().text=string.Empty;
				}else PanelViewleaderBoard.transform.Find("TextLoadind").GetComponent<Text>().text="No Data Found...";
			}
			
			
			
			yield break;
		}
		
		private void popolateLocalMapsButtons()
		{
			
			// Unlike the leaderboard clear, this call skips inactive children, so only active
			// LayoutElement objects are destroyed.
			LayoutElement[] tmpArrLE= LocalMapButtonsRoot.GetComponentsInChildren<LayoutElement>();
			for(int i=0;i<tmpArrLE.Length;i++)
			{
				GameObject.Destroy(tmpArrLE[i].gameObject);	
			}
			
			
			GameObject mapButtonItem = Resources.Load("MapButtonItemSinglePlayer") as GameObject;
			
			if(useDynamicCreateLevels)
			{
				// The sorted copy is stored back, so buttons appear in ascending levelIdx order.
				GlobalPlayerData.dynamicLevelsUIData=GlobalPlayerData.dynamicLevelsUIData.OrderBy(w=>w.levelIdx).ToList();
				
				for(int i=0;i<GlobalPlayerData.dynamicLevelsUIData.Count;i++)
				{
					GameObject go1 = GameObject.Instantiate(mapButtonItem);
					// This name is what gotItemMAPLocalSceneClick splits to get the scene and
					// level.
					go1.name=GlobalPlayerData.dynamicLevelsUIData[i].sceneName+"_"+GlobalPlayerData.dynamicLevelsUIData[i].levelIdx;
					go1.transform.Find("UILabelMAPInfoOnChooseMapButton").GetComponent<Text>().text=GlobalPlayerData.dynamicLevelsUIData[i].levelDescription;
					go1.transform.Find("MapImage").gameObject.GetComponent<RawImage>().texture=GlobalPlayerData.dynamicLevelsUIData[i].levelTexture;
					go1.transform.Find("mapIDSceneName").gameObject.GetComponent<Text>().text=GlobalPlayerData.dynamicLevelsUIData[i].sceneName;
					
					GameObject goLeaderboard=go1.transform.Find("ButtonLeaderboard").gameObject;
					// Renamed to carry the level index, which gotItemMAPLocalLeaderboardClick
					// reads back.
					goLeaderboard.name="leaderBoardButto_"+GlobalPlayerData.dynamicLevelsUIData[i].levelIdx;
					
					// Markers and locks apply only to local play. Online, every map button stays
					// clickable and the done image keeps its prefab color.
					if(!gotChoiceForMultiplayer)
					{
						bool raceDoneStatus=CommonStaticDataAndFunctions.isRaceDone( GlobalPlayerData.dynamicLevelsUIData[i].levelIdx );
						bool canPlayStatus= CommonStaticDataAndFunctions.canPlayRace(GlobalPlayerData.dynamicLevelsUIData[i].levelIdx);
						
						
						if(raceDoneStatus)
						go1.transform.Find("ImageRaceDone").gameObject.GetComponent<Image>().color=Color.green;
					else go1.transform.Find("ImageRaceDone").gameObject.GetComponent<Image>().color=Color.red;
					
					
					// Both the Button and the message component are turned off, so a locked map
					// neither looks clickable nor sends its click.
					if(!canPlayStatus)
					{
						go1.GetComponent<Button>().interactable=false;
						go1.GetComponent<GallaDexHeliproject.BBUIButtonMessageForUUI>().enabled=false;
					}
					}
					
					
					go1.transform.SetParent(LocalMapButtonsRoot.transform,false);
				}
				
			}else
			{
				//popolate UI
				for(int i=0;i<gameDataScriptable.localMapsData.Count;i++)
				{
					GameObject go1 = GameObject.Instantiate(mapButtonItem);
					// This list uses 1-based positions as the level index, so the first entry is
					// named "scene_1".
					go1.name=gameDataScriptable.localMapsData[i].sceneName+"_"+(i+1);
					go1.transform.Find("UILabelMAPInfoOnChooseMapButton").GetComponent<Text>().text=gameDataScriptable.localMapsData[i].sceneNameToShow;
					go1.transform.Find("MapImage").gameObject.GetComponent<RawImage>().texture=gameDataScriptable.localMapsData[i].sceneIcon;
					go1.transform.Find("mapIDSceneName").gameObject.GetComponent<Text>().text=gameDataScriptable.localMapsData[i].sceneName;
					// The leaderboard index uses the same 1-based numbering as the map button
					// name.
					go1.transform.Find("ButtonLeaderboard").gameObject.name="leaderBoardButto_"+(i+1);
					
					go1.transform.SetParent(LocalMapButtonsRoot.transform,false);
				}
			}
		}
		
		/// <summary>
		/// Shows either the "on" or the "off" images, greys the keyboard icon when off, and stores
		/// 1 or 0 under "USE_KEYBOARD".
		/// </summary>
		private void setUseKeyboard(bool wantOn)
		{
			if(wantOn)
			{
					toggleKeyboardControll.GetComponent<Image>().enabled=true;
					toggleKeyboardControll.transform.Find("ImageOnHandle").GetComponent<Image>().enabled=true;
					
					toggleKeyboardControll.transform.Find("ImageOff").GetComponent<Image>().enabled=false;
					toggleKeyboardControll.transform.Find("ImageOffHandle").GetComponent<Image>().enabled=false;
					
					toggleKeyboardControll.transform.Find("ImageKeyboard").GetComponent<Image>().color=Color.white;
					toggleKeyboardControll.transform.Find("TextKeyboardInfo").GetComponent<Text>().enabled=true;
					
					PlayerPrefs.SetInt("USE_KEYBOARD",1);
			}else
			{
				toggleKeyboardControll.GetComponent<Image>().enabled=false;
					toggleKeyboardControll.transform.Find("ImageOnHandle").GetComponent<Image>().enabled=false;
					
					toggleKeyboardControll.transform.Find("ImageOff").GetComponent<Image>().enabled=true;
					toggleKeyboardControll.transform.Find("ImageOffHandle").GetComponent<Image>().enabled=true;
					
					toggleKeyboardControll.transform.Find("ImageKeyboard").GetComponent<Image>().color=Color.gray;
					toggleKeyboardControll.transform.Find("TextKeyboardInfo").GetComponent<Text>().enabled=false;
					
					PlayerPrefs.SetInt("USE_KEYBOARD",0);
			}
		}
		
	}
}
