// The host plays Unity's part: each scene the game opens, built in code with the objects and
// inspector values a shipped scene holds.
using System.Collections.Generic;
using System.IO;
using galladex.assetStore.sailingRace;
using GallaDex.LoginController;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SailingRaceHost.Ui;

namespace SailingRaceHost
{
    /// <summary>
    /// Builds each scene in code. SceneManager keeps each builder and runs it when that scene
    /// loads, so the builders read Prefabs and develop at load time.
    /// </summary>
    public static class Scenes
    {
        /// <summary>--develop: the start scene shows the developer canvas (useFakePlayer).</summary>
        public static bool develop;

        /// <summary>
        /// Each fake player gets an entry in the developer canvas; its email is made from the
        /// lower-cased name plus a fixed domain.
        /// </summary>
        public static readonly string[] FakePlayers = { "FakeSailorOne", "FakeSailorTwo" };

        public static void Register(IEnumerable<string> raceScenes)
        {
            // The menu scenes take fixed indices 0 to 5, and MainMenu at 0 is the scene
            // GameHost.Start loads.
            SceneManager.Register("MainMenu", 0, MainMenu);
            SceneManager.Register("Loading", 1, Loading);
            SceneManager.Register("HarbourGetBoatScene", 2, Hangar);
            SceneManager.Register("LearningScene", 3, Learning);
            SceneManager.Register("MainMenuMultiplayer", 4, Lobby);
            SceneManager.Register("FakeGameScene", 5, FakeGame);
            // Each race scene takes two consecutive indices from 6, single-player first and then
            // Multiplayer: the first name X gets 6 and XMultiplayer 7, the second gets 8 and 9.
            int index = 6;
            foreach (string scene in raceScenes)
            {
                SceneManager.Register(scene, index++, () => Race(false));
                SceneManager.Register(scene + "Multiplayer", index++, () => Race(true));
            }
        }

        /// <summary>
        /// Each call makes a new asset, so the login controller and the main menu each get their
        /// own, both with CoinsToGiveAtGameInstall set to 5000.
        /// </summary>
        public static GameDataScriptable GameData()
        {
            GameDataScriptable data = ScriptableObject.CreateInstance<GameDataScriptable>();
            data.CoinsToGiveAtGameInstall = 5000f;
            return data;
        }

        static void MainMenu()
        {
            MainCamera(new Vector3(0f, 1f, -10f));
            // CheckLoginAtStart on GameController receives every login canvas and panel built
            // below through its fields.
            GameObject controller = Go("GameController", (Transform)null);
            CheckLoginAtStart login = controller.AddComponent<CheckLoginAtStart>();
            login.gameDataScriptable = GameData();
            login.forceRefreshDynamicLevels = false;
            login.useCreateLevelsDynamically = true;
            // The fake-player path follows the develop flag, and dynamic level creation is on
            // while forced refresh is off.
            login.useFakePlayer = develop;
            login.guestAvatar = Blank("guestAvatar");

            GameObject canvasDevelop = Panel("CanvasDevelop", null, false);
            GameObject fakeRoot = Go("FakePlayers", canvasDevelop);
            // fakePlayersListRoot lists the entries in FakePlayers order, so index 0 is
            // FakeSailorOne.
            login.fakePlayersListRoot = new Transform[FakePlayers.Length];
            for (int i = 0; i < FakePlayers.Length; i++)
            {
                GameObject fake = Go("FakePlayer_" + i, fakeRoot);
                Label("TextPlayerName", fake, FakePlayers[i]);
                Label("TextPlayerEMail", fake, FakePlayers[i].ToLower() + "@example.com");
                Picture("ImageAvatar", fake).sprite = BlankSprite("fakeAvatar_" + i);
                login.fakePlayersListRoot[i] = fake.transform;
            }
            // The developer canvas holds three input fields stored on the controller and three
            // buttons that all send to GameController.
            login.loginAsFakePlayerIdx = Field("InputFieldFakePlayerIdx", canvasDevelop);
            login.loginAsPlayerName = Field("InputFieldPlayerName", canvasDevelop);
            login.loginAsPlayerEMail = Field("InputFieldPlayerEMail", canvasDevelop);
            Button("ButtonFakeLogin", canvasDevelop, controller, "esecuteFakeLogin");
            Button("ButtonLoginAsPlayer", canvasDevelop, controller, "logingAsPlayer");
            Button("ButtonGetPlayerAvatarCode", canvasDevelop, controller, "GetPlayerAvatarCode");
            login.CanvasDevelop = canvasDevelop;

            login.CanvasMainMenu = MainMenuCanvas();

            GameObject canvasRegister = Panel("CanvasRegister", null, false);
            GameObject panelAccess = Panel("PanelAccess", canvasRegister);
            // The four access buttons share the handler GotButtonClick.
            foreach (string name in new[] { "ButtonRegister", "ButtonFacebook", "ButtonLogin", "ButtonLoginAsGuest" })
            {
                Button(name, panelAccess, controller, "GotButtonClick");
            }
            Label("TextMessage", panelAccess);
            login.CanvasRegister = canvasRegister;
            login.PanelAccess = panelAccess;
            login.PanelMainRegister = Panel("PanelMainRegister", canvasRegister, false);
            GameObject panelFacebook = Panel("PanelMainFacebookData", canvasRegister, false);
            login.PanelMainFacebookData = panelFacebook;

            // The Facebook controller lives on its own object. That object is switched off right
            // after the profile image and result label, both placed in PanelMainFacebookData, are
            // assigned to it.
            GameObject facebook = Go("BBFacebook", (Transform)null, typeof(BBFacebookController));
            BBFacebookController facebookController = facebook.GetComponent<BBFacebookController>();
            facebookController.ImageFBProfile = Picture("ImageFBProfile", panelFacebook);
            facebookController.TextLoginReresult = Label("TextLoginReresult", panelFacebook);
            facebook.SetActive(false);
            login.facebookControllerGO = facebook;

            // CanvasLogin sits inside CanvasRegister. Its two input fields are not stored on the
            // controller; they exist only under GuestAccessData.
            GameObject canvasLogin = Panel("CanvasLogin", canvasRegister, false);
            GameObject access = Go("GuestAccessData", canvasLogin);
            Field("InputFieldRegisterPlayerName", access);
            Field("InputFieldRegisterEmail", access);
            Label("TextMessage", canvasLogin);
            Button("ButtonLoginAs", canvasLogin, controller, "logingAs");
            Button("ButtonExitLogin", canvasLogin, controller, "GotButtonExitOnLogin");
            login.CanvasLogin = canvasLogin;
            login.toHideOnLoginPanel = new[] { panelAccess };

            // CanvasLoading is built with Panel's default arguments, unlike the hidden canvases
            // above.
            GameObject canvasLoading = Panel("CanvasLoading", null);
            Label("TextLoading", canvasLoading, "Loading...");
            login.canvasLoading = canvasLoading;
        }

        static GameObject MainMenuCanvas()
        {
            // MainMenuController sits on the canvas itself, which is why every button here names
            // the canvas as its message target.
            GameObject canvas = Panel("CanvasMainMenu", null, false);
            MainMenuController menu = canvas.AddComponent<MainMenuController>();
            menu.gameDataScriptable = GameData();
            menu.disableOnPaidVersion = new GameObject[0];
            // The menu shares Prefabs.BoatPictures, one blank picture per boat type.
            menu.currentPlayerBoat = Prefabs.BoatPictures;
            menu.useDynamicCreateLevels = true;

            GameObject header = Go("Header", canvas);
            menu.ImagePlayer = Picture("ImagePlayer", header);
            menu.TextPlayerName = Label("TextPlayerName", header);
            menu.TextPlayerTotalCoins = Label("TextPlayerTotalCoins", header);
            menu.ImagePlayerPlatform = Raw("ImagePlayerPlatform", header);
            menu.RawImageCurrentPlayerBoat = Raw("RawImageCurrentPlayerBoat", header);

            GameObject panelMain = Panel("PanelMain", canvas);
            // All twelve main-panel buttons, like the back, logout and keyboard buttons on the
            // other panels, go to the single ButtonClickController handler.
            foreach (string name in new[] { "ButtonEnterGameLocal", "ButtonEnterGameOnLine", "ButtonSelectBoat", "Buttonlearning",
                "ButtonMainMenuSettings", "ButtonShowBanner", "ButtonHideBanner", "ButtonShowIntersitial", "ButtonShowVideo",
                "ButtonMainFacebook", "ButtonBuyPaidVersion", "ButtonTest" })
            {
                Button(name, panelMain, canvas, "ButtonClickController");
            }
            menu.PanelMain = panelMain;

            GameObject panelPlay = Panel("PanelMainPlayLocalGame", canvas, false);
            // An empty container handed to the controller as LocalMapButtonsRoot.
            menu.LocalMapButtonsRoot = Go("LocalMapButtonsRoot", panelPlay);
            Button("ButtonBackToMainFromPlayLocal", panelPlay, canvas, "ButtonClickController");
            menu.PanelMainPlayLocalGame = panelPlay;

            GameObject panelBoard = Panel("PanelViewleaderBoard", canvas, false);
            Label("TextLoadind", panelBoard);
            menu.leaderBoardContenRoot = Go("LeaderBoardContent", panelBoard).transform;
            Button("ButtonBackToMainFromLeaderBoard", panelBoard, canvas, "ButtonClickController");
            menu.PanelViewleaderBoard = panelBoard;

            GameObject panelSettings = Panel("PanelSettings", canvas, false);
            GameObject logout = Button("ButtonLogoutFromSettings", panelSettings, canvas, "ButtonClickController");
            Label("TextLoginEMail", logout);
            Label("TextLoginName", logout);
            Button("ButtonBackToMainFromSettings", panelSettings, canvas, "ButtonClickController");
            GameObject toggleButton = Button("ButtonToggleKeyboard", panelSettings, canvas, "ButtonClickController");
            // The keyboard toggle is an Image with four picture children and a hint label, stored
            // as toggleKeyboardControll.
            GameObject toggle = Go("ToggleKeyboardControll", toggleButton, typeof(Image));
            foreach (string name in new[] { "ImageOnHandle", "ImageOff", "ImageOffHandle", "ImageKeyboard" }) Picture(name, toggle);
            Label("TextKeyboardInfo", toggle, "Use Keyboard Arrows To Steer");
            menu.toggleKeyboardControll = toggle;
            menu.PanelSettings = panelSettings;
            return canvas;
        }

        static void Loading()
        {
            // Loading, like Lobby below, holds one controller object and a canvas with a single
            // status label.
            Go("LoadingController", (Transform)null, typeof(LoadingSceneController));
            Label("TextLoading", Panel("CanvasLoading", null), "Loading...");
        }

        static void Lobby()
        {
            Go("MultiplayerController", (Transform)null, typeof(MainMenuMultiplayerController));
            Label("TextConnecting", Panel("CanvasLobby", null), "Connecting...");
        }

        /// <summary>The wind, and a floating body carried by the particle wind.</summary>
        static void Sea()
        {
            // Sets a wind of 25 from a zone at (0,5,-50), plus a body at (30,0,0) that carries a
            // particle system, a rigidbody and RigidbodyParticleWind together.
            GameObject wind = Go("WindZone", (Transform)null, typeof(WindZone));
            wind.GetComponent<WindZone>().windMain = 25f;
            wind.transform.position = new Vector3(0f, 5f, -50f);
            GameObject body = Go("WindBody", (Transform)null, typeof(ParticleSystem), typeof(Rigidbody), typeof(RigidbodyParticleWind));
            body.transform.position = new Vector3(30f, 0f, 0f);
        }

        static void Hangar()
        {
            // The camera gets a collider and a kinematic rigidbody. Unity reports trigger contacts
            // only when one side has a rigidbody, so this lets the moving camera set off the boat
            // cubes.
            Camera camera = MainCamera(new Vector3(0f, 2f, -6f));
            camera.gameObject.AddComponent<BoxCollider>();
            camera.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            GameObject controllerGo = Go("HangarController", (Transform)null);
            HangarGetBoatController hangar = controllerGo.AddComponent<HangarGetBoatController>();
            Go("BBAdMob", (Transform)null, typeof(BBAdMobController));
            hangar.cam = camera.transform;
            hangar.minMaxCamXPos = new Vector2(0f, 40f);
            // The five boats, indexed like BoatListType, have matching name and price arrays. Each
            // price is also turned into display text by getCashValueFromFloat.
            hangar.objectToGetName = new[] { "Sailing Dinghy", "Eliot 6M", "International One Design", "TP52 Yacht", "F14 Steel Yacht" };
            hangar.objectPriceValue = new[] { 0f, 8000f, 15000f, 30000f, 60000f };
            hangar.objectPrice = new string[5];
            for (int i = 0; i < 5; i++)
            {
                hangar.objectPrice[i] = CommonStaticDataAndFunctions.getCashValueFromFloat(hangar.objectPriceValue[i]);
                GameObject cube = Go("Cube_" + i, (Transform)null, typeof(BoxCollider), typeof(HangarTrigger));
                // Cube i sits at x = i * 10, so the cubes span x 0 to 40, the same range as
                // minMaxCamXPos; cube 4 is at the camera's maximum.
                cube.transform.position = new Vector3(i * 10f, 2f, -6f);
                cube.GetComponent<BoxCollider>().isTrigger = true;
                cube.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
                // Each cube points back to the hangar controller through hangarGetHeliController.
                cube.GetComponent<HangarTrigger>().hangarGetHeliController = hangar;
            }

            GameObject main = Panel("PanelMainView", null);
            hangar.buttGetIt = Label("TextBoatName", main);
            hangar.textObjectPrice = Label("TextBoatPrice", main);
            hangar.currentInUse = Picture("ImageInUse", main);
            hangar.TextPlayerCoins = Label("TextPlayerCoins", main);
            hangar.TextMessageOnMainPanel = Label("TextMessageOnMainPanel", main);
            foreach (string name in new[] { "ButtonGetCoins", "ButtonExitOnMainPanel", "ButtonBuyBoat" })
            {
                Button(name, main, controllerGo, "gotButtonOnMainPanel");
            }
            // The buy button is looked up by name right after the loop above creates it.
            hangar.buttonBuy = GameObject.Find("ButtonBuyBoat");
            hangar.buttonSelectToUse = Button("ButtonSelectToUse", main, controllerGo, "gotBoatChoice");
            // The two hold buttons each send their own down message on press and share
            // gotStopButtonDown on release.
            HoldButton("ButtonDX", main, controllerGo, "gotDXButtonDown", "gotStopButtonDown");
            HoldButton("ButtonSX", main, controllerGo, "gotSXButtonDown", "gotStopButtonDown");
            hangar.PanelMainView = main;

            GameObject coins = Panel("PanelGetCoins", null, false);
            hangar.TextPlayerCoinsOnGetCoinPanel = Label("TextCurrentPlayerCoins", coins);
            hangar.TextMessageOnGetCoinsPanel = Label("TextMessageOnGetCoinsPanel", coins);
            GameObject video = null;
            // The loop leaves video holding the last button made, ButtonGetCoinsByRewardedVideo,
            // so toShowOnUseAdMob lists only that one.
            foreach (string name in new[] { "ButtonGetCoinsForFree", "ButtonExit", "ButtonGetCoinsByRewardedVideo" })
            {
                video = Button(name, coins, controllerGo, "gotButtonOnGetCoinsPanel");
            }
            hangar.PanelGetCoins = coins;
            // The hide lists get empty arrays rather than null.
            hangar.ToHideOnPaidVersion = new GameObject[0];
            hangar.toHideOnNotInAppPurchase = new GameObject[0];
            hangar.toShowOnUseAdMob = new[] { video };
        }

        static GameObject SpawnPoint(Vector3 position)
        {
            GameObject spawn = Go("SpawnPoint", (Transform)null);
            spawn.transform.position = position;
            return spawn;
        }

        static void Learning()
        {
            // Builds a follow camera, the sea, and a GameController-tagged LearningController
            // whose spawn point is at (0,0,-20).
            MainCamera(new Vector3(0f, 10f, -30f)).gameObject.AddComponent<NewSmoothFollow>();
            Sea();
            GameObject controllerGo = Go("GameController", (Transform)null);
            controllerGo.tag = "GameController";
            LearningController learning = controllerGo.AddComponent<LearningController>();
            learning.toInstatiatePlayerPosition = SpawnPoint(new Vector3(0f, 0f, -20f)).transform;

            GameObject canvas = Panel("CanvasLearning", null);
            GameObject canvasBoat = Panel("CanvasBoat", canvas);
            learning.CanvasBoat = canvasBoat;
            // The minimap's default rectangle is the MiniMap picture placed at (100,100); the
            // zoomed one is an empty rectangle at (400,300).
            learning.miniMapPositionDefault = (RectTransform)Picture("MiniMap", canvasBoat).transform;
            learning.miniMapPositionDefault.position = new Vector3(100f, 100f, 0f);
            learning.miniMapPositionZoomed = (RectTransform)Go("MiniMapZoomed", canvas, typeof(RectTransform)).transform;
            learning.miniMapPositionZoomed.position = new Vector3(400f, 300f, 0f);
            learning.imageGuide_1 = Picture("ImageGuide_1", canvas).gameObject;
            learning.imageGuide_2 = Picture("ImageGuide_2", canvas).gameObject;
            // Both guide images start hidden, and both guide buttons send gotViewGuide.
            learning.imageGuide_1.SetActive(false);
            learning.imageGuide_2.SetActive(false);
            Button("ButtonGuide_1", canvas, controllerGo, "gotViewGuide");
            Button("ButtonGuide_2", canvas, controllerGo, "gotViewGuide");
            Button("ButtonCameraChange", canvas, controllerGo, "gotCameraChange");
            Button("ButtonZoomMiniMap", canvasBoat, controllerGo, "gotZoomButton");
            Button("ButtonEXITGAME", canvas, controllerGo, "ButtonClickControll");
        }

        static void FakeGame()
        {
            // Built like Learning, except that the controller has no GameController tag and its
            // boat type is fixed to SailingDinghy.
            MainCamera(new Vector3(0f, 10f, -30f)).gameObject.AddComponent<NewSmoothFollow>();
            Sea();
            GameObject controllerGo = Go("GameController", (Transform)null);
            FakeGameController fake = controllerGo.AddComponent<FakeGameController>();
            fake.playerBoatToInstatiate = CommonStaticDataAndFunctions.BoatListType.SailingDinghy;
            fake.toInstatiatePlayerPosition = SpawnPoint(new Vector3(0f, 0f, -20f)).transform;
            GameObject canvas = Panel("CanvasFakeGame", null);
            Button("ButtonCameraChange", canvas, controllerGo, "gotCameraChange");
            Button("ButtonCameraGoToView", canvas, controllerGo, "gotCameraGoToView");
        }

        static void Race(bool online)
        {
            // Every race scene shares this layout. The online flag only changes which script
            // CreateRaceDinamically is given to enable and whether the ghost recorder is added.
            MainCamera(new Vector3(0f, 10f, -40f)).gameObject.AddComponent<NewSmoothFollow>();
            Sea();
            GameObject controllerGo = Go("GameController", (Transform)null);
            controllerGo.tag = "GameController";
            CreateRaceDinamically create = controllerGo.AddComponent<CreateRaceDinamically>();
            create.isMultiplayer = online;
            // Race geometry is read from file using the three line prefabs from Prefabs, and the
            // buoy placement list starts empty.
            create.raceLevelCreationMode = CommonStaticDataAndFunctions.RaceLevelCreationMode.CreateFromFile;
            create.startingLinePrefab = Prefabs.StartLine;
            create.endLinePrefab = Prefabs.EndLine;
            create.buoyPrefab = Prefabs.Buoy;
            create.buoyWhereInstantiateList = new List<Transform>();

            RaceGameController race = controllerGo.AddComponent<RaceGameController>();
            // RaceGameController starts disabled and appears only in the single-player
            // scriptsToEnableOnCreated list, so in an online scene it is in neither list.
            race.enabled = false;
            // One spawn point serves both the race controller and, online, the multiplayer
            // controller.
            Transform spawn = SpawnPoint(new Vector3(0f, 0f, -20f)).transform;
            race.toInstatiatePlayerPosition = spawn;

            GameObject canvas = Panel("CanvasRace", null);
            race.TextCurrentTime = Label("TextCurrentTime", canvas, "00:00:000");
            GameObject buoys = Go("BuoyImages", canvas);
            // Eleven buoy images, matching the eleven sprites on the buoy prefab's map marker.
            race.buoyImgList = new Image[11];
            for (int i = 0; i < 11; i++) race.buoyImgList[i] = Picture("ImageBuoy_" + i, buoys);
            GameObject worldBest = Go("PanelWorldBest", canvas);
            Raw("ImageWorldBestCountry", worldBest);
            Picture("ImageWorldBestPlayer", worldBest);
            Label("TextCurrentPlayerBestTime", worldBest);
            Label("TextWorldBestName", worldBest);
            race.worldBestPlayerDataRoot = worldBest.transform;
            race.PanelMessage = Panel("PanelMessage", canvas, false);
            race.TextMessage = Label("TextMessage", race.PanelMessage);
            Button("ButtonEXITGAME", canvas, controllerGo, "ButtonClickControll");

            // Online, MultiplayerControllerOnScene is also disabled, is the only script in
            // scriptsToEnableOnCreatedMultiplayer, and shares the spawn point and time label. The
            // method then returns, so no recorder is added.
            if (online)
            {
                MultiplayerControllerOnScene multiplayer = controllerGo.AddComponent<MultiplayerControllerOnScene>();
                multiplayer.enabled = false;
                multiplayer.playerPrefabOrderedByCode = Prefabs.OnlineBoats;
                multiplayer.toInstatiatePlayerPosition = spawn;
                multiplayer.TextCurrentTime = race.TextCurrentTime;
                create.scriptsToEnableOnCreatedMultiplayer = new MonoBehaviour[] { multiplayer };
                create.scriptsToEnableOnCreated = new MonoBehaviour[0];
                return;
            }

            // Offline, the recorder is set both to record and to play ghosts, using the per-boat
            // ghost prefabs.
            BBRecordingController recording = controllerGo.AddComponent<BBRecordingController>();
            recording.wantRecordData = true;
            recording.wantExecuteGhosts = true;
            recording.ghostPlayerPrefabOrderedByCode = Prefabs.Ghosts;
            recording.SliderLoadingGhosts = Go("SliderLoadingGhosts", canvas, typeof(Slider)).GetComponent<Slider>();
            GameObject ghostList = Go("GhostsList", canvas);
            // There are ten ghost slots, each with a panel and a start point. Slot i starts at x =
            // (i + 1) * 4, so slot 0 is at 4 and slot 9 at 40, beside the player spawn at x 0.
            recording.ghostsDataOnScreenCanvas = new Transform[10];
            recording.ghostsStartingPoint = new Transform[10];
            for (int i = 0; i < 10; i++)
            {
                GameObject entry = Panel("GhostData_" + i, ghostList, false);
                Picture("PlayerImage", entry);
                Raw("RawImageCountry", entry);
                Raw("RawImagePlatform", entry);
                Label("TextPlayerName", entry);
                Label("TextPlayerName (1)", entry);
                recording.ghostsDataOnScreenCanvas[i] = entry.transform;
                recording.ghostsStartingPoint[i] = SpawnPoint(new Vector3((i + 1) * 4f, 1f, -20f)).transform;
            }
            // The offline lists mirror the online ones: only the race controller, plus an empty
            // multiplayer list.
            create.scriptsToEnableOnCreated = new MonoBehaviour[] { race };
            create.scriptsToEnableOnCreatedMultiplayer = new MonoBehaviour[0];
        }
    }
}
