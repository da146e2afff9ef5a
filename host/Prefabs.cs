// The host plays Unity's part: the prefabs and textures the game loads by name (Resources) or
// that its scenes reference, built in code. Art is blank placeholders.
using System.Collections.Generic;
using galladex.assetStore.sailingRace;
using GallaDexHeliproject;
using UnityEngine;
using UnityEngine.UI;
using static SailingRaceHost.Ui;

namespace SailingRaceHost
{
    public static class Prefabs
    {
        /// <summary>
        /// Index i names the boat whose type is (BoatListType)i in Register, so this order has to
        /// follow the enum's order. Each five-slot array below holds one entry per name at the same
        /// index.
        /// </summary>
        public static readonly string[] BoatNames = { "SailingDinghy", "Eliot6M", "InternationalOneDesignWood", "TP52Yacth", "SailYacthF14Steel" };

        /// <summary>
        /// Set by Register and handed by Scenes.Race to CreateRaceDinamically as its start line,
        /// end line and buoy prefabs.
        /// </summary>
        public static GameObject StartLine, EndLine, Buoy;
        /// <summary>
        /// Ghosts and OnlineBoats are indexed by boat type and passed to the race controllers as
        /// their prefab lists ordered by code.
        /// </summary>
        public static GameObject[] Ghosts = new GameObject[5];
        public static GameObject[] OnlineBoats = new GameObject[5];
        /// <summary>
        /// Blank placeholder pictures, one per boat, given to MainMenuController as
        /// currentPlayerBoat.
        /// </summary>
        public static Texture2D[] BoatPictures = new Texture2D[5];

        public static void Register()
        {
            // Platform textures are registered under these exact names, each as a blank texture
            // built with the same name.
            foreach (string name in new[] { "NULL", "platfomIOS", "platformAndroid", "platformMac", "platformWindows", "platformWebGL", "platformUnknown" })
            {
                Resources.Register(name, Blank(name));
            }

            // For SailingDinghy this registers PlayerBoat_SailingDinghy,
            // PlayerBoatOnline_SailingDinghy and Ghost_SailingDinghy. The local player prefab is
            // only registered and is not kept in a field.
            for (int i = 0; i < BoatNames.Length; i++)
            {
                BoatPictures[i] = Blank("boat_" + BoatNames[i]);
                Resources.Register("PlayerBoat_" + BoatNames[i], Boat("PlayerBoat_" + BoatNames[i], (CommonStaticDataAndFunctions.BoatListType)i, false));
                OnlineBoats[i] = Boat("PlayerBoatOnline_" + BoatNames[i], (CommonStaticDataAndFunctions.BoatListType)i, true);
                Resources.Register(OnlineBoats[i].name, OnlineBoats[i]);
                Ghosts[i] = Ghost("Ghost_" + BoatNames[i]);
                Resources.Register(Ghosts[i].name, Ghosts[i]);
            }

            Resources.Register("PlayersRankingItem", RankingItem());
            Resources.Register("MapButtonItemSinglePlayer", MapButtonItem());

            // The three race triggers differ only in their CheckControllType.
            StartLine = Line("StartLine", RaceControlTrigger.CheckControllType.StartLine);
            EndLine = Line("EndLine", RaceControlTrigger.CheckControllType.EndLine);
            Buoy = Line("Buoy", RaceControlTrigger.CheckControllType.BuoyLine);
            // Only the buoy gets a map marker and a Canvas/Image child. It holds eleven blank
            // sprites, the same count as the buoy images in a race scene, and shows the first one
            // at start.
            MapMarker marker = Buoy.AddComponent<MapMarker>();
            Picture("Image", Go("Canvas", Buoy));
            marker.spriteListForDynamicBuoy = new Sprite[11];
            for (int i = 0; i < 11; i++) marker.spriteListForDynamicBuoy[i] = BlankSprite("buoy_" + i);
            marker.markerSprite = marker.spriteListForDynamicBuoy[0];
            // Registered after the marker is added, so the registered buoy carries it.
            foreach (GameObject asset in new[] { StartLine, EndLine, Buoy }) Resources.Register(asset.name, asset);
        }

        /// <summary>A race line or buoy: a wide trigger that the boat sails through.</summary>
        static GameObject Line(string name, RaceControlTrigger.CheckControllType type)
        {
            // The 40 by 20 box is only 2 deep, a thin wall across the course. Because it is a
            // trigger, it reports the boat passing without blocking it.
            GameObject go = Go(name, (Transform)null, typeof(BoxCollider), typeof(RaceControlTrigger));
            BoxCollider box = go.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(40f, 20f, 2f);
            go.GetComponent<RaceControlTrigger>().checkControllType = type;
            return go;
        }

        /// <summary>
        /// Gives boats and ghosts the same Canvas/ImageBG name tag: a player picture, country and
        /// platform images, and name and score labels.
        /// </summary>
        static void NameTag(GameObject boat)
        {
            GameObject bg = Go("ImageBG", Go("Canvas", boat));
            Picture("ImagePlayer", bg);
            Raw("RawImageCountry", bg);
            Raw("RawImagePlatform", bg);
            Label("TextPlayerName", bg);
            Label("TextPlayeScore", bg);
        }

        /// <summary>
        /// Builds a player boat of the given type. Online copies also get a PhotonView, which the
        /// online branch below fetches again.
        /// </summary>
        static GameObject Boat(string name, CommonStaticDataAndFunctions.BoatListType type, bool online)
        {
            // The rigidbody plus box collider let the boat fire the line triggers, whose own
            // objects have no body. The 2 by 2 by 4 box is longest along z.
            GameObject boat = Go(name, (Transform)null, typeof(Rigidbody), typeof(BoxCollider));
            boat.tag = "Player";
            boat.GetComponent<Rigidbody>().drag = 1f;
            boat.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 4f);
            if (online) boat.AddComponent<PhotonView>();
            SailingControlFinal control = boat.AddComponent<SailingControlFinal>();
            control.playerBoatType = type;
            control.isMultiplayer = online;
            // SailingControlFinal is given an empty clip named strambata so that the field holds a
            // clip.
            control.strambata = new AudioClip();
            control.strambata.name = "strambata";

            Go("mainSail", boat).transform.localPosition = new Vector3(0f, 1f, 0f);
            GameObject spi = Go("spiRoor", boat);
            spi.transform.localPosition = new Vector3(0f, 2f, 2f);
            GameObject spiCloth = Go("SpiCloth", spi, typeof(Cloth), typeof(ClothOnWind));
            NameTag(boat);

            GameObject trail = Go("Trail", boat, typeof(ShipTrail));
            trail.transform.localPosition = new Vector3(0f, 0f, -2f);
            // Two child cameras sit behind and above at (0,3,-8) and close in at (0,2,1); both
            // start disabled.
            Camera camera1 = Go("CameraBoat_1", boat, typeof(Camera)).GetComponent<Camera>();
            camera1.transform.localPosition = new Vector3(0f, 3f, -8f);
            Camera camera2 = Go("CameraBoat_2", boat, typeof(Camera)).GetComponent<Camera>();
            camera2.transform.localPosition = new Vector3(0f, 2f, 1f);
            camera1.enabled = false;
            camera2.enabled = false;

            GameObject controls = Go("CanvasBoatControls", boat);
            // ButtonGoDX and ButtonGoSX are hold buttons that send goMobileButtonDown on press and
            // goMobileButtonUP on release, the messages the host's press and release commands
            // trigger. The remaining buttons react to a single click.
            HoldButton("ButtonGoDX", controls, boat, "goMobileButtonDown", "goMobileButtonUP");
            HoldButton("ButtonGoSX", controls, boat, "goMobileButtonDown", "goMobileButtonUP");
            GameObject keepRudder = Button("ButtonKeepRudderPos", controls, boat, "GotKeepRudderPress");
            Picture("ImageKeepRudder", keepRudder).color = Color.red;
            Button("ButtonGoStartMove", controls, boat, "gotGoStartMove");
            Button("ButtonToggleSpinneker", controls, boat, "GotToggleSpiPress");
            // The spinnaker slider runs up to 360.
            Go("SliderSpiControll", controls, typeof(Slider)).GetComponent<Slider>().maxValue = 360f;

            // On an online copy the PhotonView observes the sailing control, and remote copies
            // list the control canvas and both cameras to switch off. The other three lists are
            // set to empty arrays rather than left null.
            if (online)
            {
                PhotonView view = boat.GetComponent<PhotonView>();
                view.ObservedComponents.Add(control);
                control.listToDeactivateOnRemote = new[] { controls, camera1.gameObject, camera2.gameObject };
                control.listToDeactivateOnRemotePlayer = new MonoBehaviour[0];
                control.listToDeactivateOnLocal = new MonoBehaviour[0];
                control.listToActivateOnRemote = new MonoBehaviour[0];
            }
            return boat;
        }

        /// <summary>
        /// Ghosts are tagged Ghost and carry only the two sail objects and the name tag, with no
        /// rigidbody or collider.
        /// </summary>
        static GameObject Ghost(string name)
        {
            GameObject ghost = Go(name, (Transform)null, typeof(BBGhostController));
            ghost.tag = "Ghost";
            Go("mainSail", ghost);
            Go("spiRoor", ghost);
            NameTag(ghost);
            return ghost;
        }

        /// <summary>
        /// One row of the players ranking: country, player, platform and boat images, with name,
        /// time and rank labels.
        /// </summary>
        static GameObject RankingItem()
        {
            GameObject item = Go("PlayersRankingItem", (Transform)null, typeof(RectTransform), typeof(LayoutElement));
            Raw("ImageCountry", item);
            Picture("ImagePlayer", item);
            Raw("ImagePlatform", item);
            Label("TextName", item);
            Label("TextTime", item);
            Label("TextRankPos", item);
            Raw("ImageBoat", item);
            return item;
        }

        /// <summary>
        /// The map chooser item is itself a button for gotItemMAPLocalSceneClick. It holds a nested
        /// ButtonLeaderboard for the leaderboard handler and a LayoutElement for list layout.
        /// </summary>
        static GameObject MapButtonItem()
        {
            GameObject item = Button("MapButtonItemSinglePlayer", null, null, "gotItemMAPLocalSceneClick");
            item.AddComponent<LayoutElement>();
            Label("UILabelMAPInfoOnChooseMapButton", item);
            Raw("MapImage", item);
            Label("mapIDSceneName", item);
            Button("ButtonLeaderboard", item, null, "gotItemMAPLocalLeaderboardClick");
            Picture("ImageRaceDone", item);
            return item;
        }
    }
}
