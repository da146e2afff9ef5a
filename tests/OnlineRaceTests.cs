/*
 * Runs a guest through the online race on level 3. It checks the room, the local boat, the copy of
 * that boat as another client shows it, and the finish message with its arrival order.
 * GuestEntersOnlineRace returns the scene's MultiplayerControllerOnScene, which tests use to read
 * the race time and to send race events. OtherPlayer builds a second PhotonPlayer whose custom
 * properties feed the copy's name and labels.
 */
using galladex.assetStore.sailingRace;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

namespace SailingRaceTests
{
    /// <summary>
    /// Online races on seed level 3 (Harbour, RaceScene): buoys in slots 0 and 1 at z=40 and 80,
    /// end line z=120.
    /// </summary>
    public class OnlineRaceTests : GameTest
    {
        /// <summary>
        /// Used both to find the local boat's clone and to spawn its copy.
        /// </summary>
        const string BoatPrefab = "PlayerBoatOnline_SailingDinghy";

        /// <summary>A guest picks level 3 from the online list: Loading, the lobby, the race scene.</summary>
        static MultiplayerControllerOnScene GuestEntersOnlineRace()
        {
            // Logs in as a guest, opens the online list and picks level 3 in one command list. It
            // then waits until the multiplayer race scene is active and pauses briefly before
            // reading the controller.
            Do("click ButtonLoginAsGuest", "wait 2", "click ButtonEnterGameOnLine", "click RaceScene_3");
            Assert.True(Until(() => ActiveScene() == "RaceSceneMultiplayer"));
            Wait(0.2f);
            return Find("GameController").GetComponent<MultiplayerControllerOnScene>();
        }

        static PhotonPlayer OtherPlayer(string name)
        {
            // The properties include platform code 4, which the copy shows as the Windows picture.
            PhotonPlayer other = new PhotonPlayer(2, name);
            other.SetCustomProperties(new PhotonHashtable
            {
                { PhotonCustomProperties.AvatarImage, CommonStaticDataAndFunctions.getStringByteFromTexture(new Texture2D(4, 4)) },
                { PhotonCustomProperties.CountryCode, "XX" },
                { PhotonCustomProperties.PlatformCode, "4" },
                { PhotonCustomProperties.SkillCode, 3 }
            });
            return other;
        }

        [Fact]
        public void OnlineRaceSyncsTheBoatToItsCopyAndShowsTimeAndOrder()
        {
            StartGame();
            MultiplayerControllerOnScene online = GuestEntersOnlineRace();

            // After entering, the scene to return to is the multiplayer menu. The room is named
            // after level 3 and holds 3 as its level code, and the end line sits at z 120 as in
            // the seed level.
            Assert.Equal("MainMenuMultiplayer", CommonStaticDataAndFunctions.sceneToLoad);
            Assert.Equal("SailingRace_3", PhotonNetwork.room.Name);
            Assert.Equal(3, PhotonNetwork.room.CustomProperties[PhotonCustomProperties.RaceLevelCode]);
            Assert.Equal(120f, Find("EndLine(Clone)").transform.position.z);
            Assert.True(Find("Buoy1").GetComponent<RaceControlTrigger>().isMultiplayer);
            Assert.True(online.enabled);
            GameObject boat = Find(BoatPrefab + "(Clone)");
            Assert.True(boat.GetComponent<PhotonView>().isMine);
            Assert.Same(boat.transform, Camera.main.GetComponent<NewSmoothFollow>().target);

            // The same boat as another player's client shows it.
            GameObject copy = PhotonNetwork.InstantiateFor(OtherPlayer("RemoteSailor"), boat.GetComponent<PhotonView>().viewID,
                BoatPrefab, new Vector3(15f, 0f, -20f), Quaternion.identity);
            // The copy is named after the other player and tagged remote. It is kinematic, so
            // physics does not move it, and its boat controls are hidden.
            Wait(0.02f);
            Assert.Equal("RemoteSailor", copy.name);
            Assert.Equal("remote", copy.tag);
            Assert.True(copy.GetComponent<Rigidbody>().isKinematic);
            Assert.False(copy.transform.Find("CanvasBoatControls").gameObject.activeSelf);
            Assert.Equal("platformWindows", copy.transform.Find("Canvas/ImageBG/RawImagePlatform").GetComponent<RawImage>().texture.name);

            SailingControlFinal owner = boat.GetComponent<SailingControlFinal>();
            // The owner's sails are turned to 60 and 160 degrees. After 0.04 the copy's sails are
            // only part-way there, which the ranges check, and after the later wait of 3 they
            // match to the degree.
            owner.MainSailTransform[0].localRotation = Quaternion.Euler(0f, 60f, 0f);
            owner.spinnekerData.spi.localRotation = Quaternion.Euler(0f, 160f, 0f);
            Wait(0.04f);
            Transform sail = copy.transform.Find("mainSail"), spi = copy.transform.Find("spiRoor");
            Assert.InRange(sail.localEulerAngles.y, 1f, 30f);
            Assert.InRange(spi.localEulerAngles.y, 1f, 80f);
            Assert.True(spi.gameObject.activeSelf);
            // Lowering the spinnaker on the owner also hides it on the copy.
            Do("click ButtonToggleSpinneker", "wait 3");
            Assert.False(owner.spinnekerData.isSpiUp);
            Assert.False(spi.gameObject.activeSelf);
            Assert.Equal(60f, sail.localEulerAngles.y, 0);
            Assert.Equal(160f, spi.localEulerAngles.y, 0);
            // The copy, spawned at (15, 0, -20), ends within 5 units of the boat but not exactly
            // on it.
            Assert.InRange(Vector3.Distance(copy.transform.position, boat.transform.position), 0.1f, 5f);

            // The race finishes without input within 30. The message joins the nick, the formatted
            // race time and arrival order 1, and buoy 1's image turns green.
            Assert.True(Until(() => Find("PanelMessage") != null, 30));
            Assert.False(online.isRaceStarted);
            Assert.Equal(GlobalPlayerData.playerNick + " Your Time : " + CommonStaticDataAndFunctions.formatTimeRaceType(online.currentTime)
                + " Arrival Order : 1", TextOf("TextMessage"));
            Assert.InRange(online.currentTime, 1f, 30f);
            Assert.Equal(Color.green, Find("ImageBuoy_1").GetComponent<Image>().color);
        }

        [Fact]
        public void SecondFinisherGetsTheNextArrivalOrder()
        {
            StartGame();
            MultiplayerControllerOnScene online = GuestEntersOnlineRace();

            // Another player in the room crosses the end line first; their client reports it.
            online.gotRaceEvent(RaceGameController.GameEvents.RaceEnds, OtherPlayer("FirstSailor"), 0);
            Assert.EndsWith("Arrival Order : 1", TextOf("TextMessage"));

            // The other player's earlier RaceEnds took order 1, so the local finish shows order 2
            // and the room's ArrivalOrder property becomes 2.
            Assert.True(Until(() => TextOf("TextMessage").StartsWith(GlobalPlayerData.playerNick), 30));
            Assert.EndsWith("Arrival Order : 2", TextOf("TextMessage"));
            Assert.Equal(2, PhotonNetwork.room.CustomProperties[PhotonCustomProperties.ArrivalOrder]);
        }
    }
}
