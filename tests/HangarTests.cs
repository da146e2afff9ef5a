/*
 * Drives the boat hangar through UI commands for players registered with a set number of coins,
 * and checks buying a boat, choosing the boat in use and getting coins. Each test logs in through
 * the inherited LogIn and enters the hangar with EnterHangar. It then moves the camera along the
 * boats with SailTo or with timed arrow presses. Finally it checks the labels on screen and the
 * static GlobalPlayerData, reading the player back from the server where the saved state matters.
 */
using AdNetworkStandIn;
using galladex.assetStore.sailingRace;
using SailingRaceHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SailingRaceTests
{
    public class HangarTests : MenuTest
    {
        /// <summary>
        /// Clicks the main menu button and fails the test if the hangar scene is not active within
        /// Until's default limit. It then waits half a second more before the caller reads any
        /// hangar label.
        /// </summary>
        void EnterHangar()
        {
            Do("click ButtonSelectBoat");
            Assert.True(Until(() => ActiveScene() == "HarbourGetBoatScene"));
            Wait(0.5f);
        }

        /// <summary>Holds an arrow button until the camera's cube shows that boat.</summary>
        void SailTo(string arrow, string boat)
        {
            // The arrow stays held while Until polls the boat name with a limit of 10, so the
            // camera can pass several boats on the way. The release is followed by a short wait
            // before the caller checks anything.
            Do("press " + arrow);
            Assert.True(Until(() => TextOf("TextBoatName") == boat, 10));
            Do("release " + arrow, "wait 0.2");
        }

        [Fact]
        public void BuyABoatWithEnoughCoins()
        {
            LogIn("Buyer", 20000f);
            EnterHangar();
            // With 20,000 coins the first boat is the dinghy at price 0 and already owned, so only
            // the select button shows and the in-use image is green.
            Assert.Equal("20,000", TextOf("TextPlayerCoins"));
            Assert.Equal("Sailing Dinghy", TextOf("TextBoatName"));
            Assert.Equal("0", TextOf("TextBoatPrice"));
            Assert.NotNull(Find("ButtonSelectToUse"));
            Assert.Null(Find("ButtonBuyBoat"));
            Assert.Equal(Color.green, Find("ImageInUse").GetComponent<Image>().color);

            // The next boat costs 8,000 and is not owned, so the select button is gone and the
            // in-use image turns red.
            SailTo("ButtonDX", "Eliot 6M");
            Assert.Equal("8,000", TextOf("TextBoatPrice"));
            Assert.Null(Find("ButtonSelectToUse"));
            Assert.Equal(Color.red, Find("ImageInUse").GetComponent<Image>().color);
            // A buy reloads scene 0 and logs in again, and 20,000 minus 8,000 leaves the 12,000
            // checked in the header and in playerCoins.
            Do("click ButtonBuyBoat", "wait 1");
            Assert.Equal("Bought Boat SUCCESS! Reloading Please Wait...", TextOf("TextMessageOnMainPanel"));

            // Back to scene 0, logged in again from the server.
            Assert.True(Until(() => Find("CanvasMainMenu") != null, 10));
            Assert.Equal("MainMenu", ActiveScene());
            Assert.Equal("12,000", TextOf("Header/TextPlayerTotalCoins"));
            // The bought boat's entry in boatCodeList, at index 1, now reads 1.
            Assert.Equal(1, GlobalPlayerData.boatCodeList[1]);
            Assert.Equal(12000f, GlobalPlayerData.playerCoins);
        }

        [Fact]
        public void NotEnoughCoinsAndTheCameraStopsAtTheEnds()
        {
            LogIn("Poor", 5000f);
            EnterHangar();
            // Holding the left arrow on the first boat leaves the camera at x 0, and five seconds
            // of the right arrow stop it at x 40 on the last boat, so the camera is held at both
            // ends.
            Transform cam = Camera.main.transform;
            Do("press ButtonSX", "wait 1", "release ButtonSX");
            Assert.Equal(0f, cam.position.x);
            Do("press ButtonDX", "wait 5", "release ButtonDX", "wait 0.2");
            Assert.Equal(40f, cam.position.x);
            Assert.Equal("F14 Steel Yacht", TextOf("TextBoatName"));
            Assert.Equal("60,000", TextOf("TextBoatPrice"));

            // The 60,000 price is above the 5,000 held, so the buy is refused and the scene stays.
            // The server still holds 5,000 coins, with boat 4 unowned.
            Do("click ButtonBuyBoat", "wait 1");
            Assert.Equal("Hops! Not Enough Coins To Buy This Boat...", TextOf("TextMessageOnMainPanel"));
            Assert.Equal("HarbourGetBoatScene", ActiveScene());
            ReadPlayerFromServer();
            Assert.Equal(5000f, GlobalPlayerData.playerCoins);
            Assert.Equal(0, GlobalPlayerData.boatCodeList[4]);
        }

        [Fact]
        public void AnOwnedBoatShowsSelectAndBecomesTheBoatInUse()
        {
            // onServer runs while logged in as the new player, so ie_updateBoatCode(3) marks boat
            // 3 as owned on the server before the menu loads.
            LogIn("Owner", 5000f, () => RunCoroutine(WebManagement.ie_updateBoatCode(3)));
            EnterHangar();
            SailTo("ButtonDX", "TP52 Yacht");
            Assert.NotNull(Find("ButtonSelectToUse"));
            Assert.Null(Find("ButtonBuyBoat"));
            Assert.Equal(Color.red, Find("ImageInUse").GetComponent<Image>().color);

            // Selecting the boat reloads scene 0, where currentBoatInUse is 3 and the header shows
            // the picture at index 3 of Prefabs.BoatPictures.
            Do("click ButtonSelectToUse", "wait 1");
            Assert.Equal("Set Your Boat SUCCESS! Reloading Please Wait...", TextOf("TextMessageOnMainPanel"));
            Assert.True(Until(() => Find("CanvasMainMenu") != null, 10));
            Assert.Equal(3, GlobalPlayerData.currentBoatInUse);
            Assert.Same(Prefabs.BoatPictures[3], Find("RawImageCurrentPlayerBoat").GetComponent<RawImage>().texture);
        }

        [Fact]
        public void GetCoinsForFreeAndByRewardedVideo()
        {
            LogIn("Coins", 5000f);
            EnterHangar();
            // The video counter is read first, so the check below counts only this test's video.
            int videos = AdNetwork.rewardedVideosShown;
            Do("click ButtonGetCoins");
            Assert.Equal("5,000", TextOf("TextCurrentPlayerCoins"));
            // The free button adds 20,000 to the 5,000 held, giving 25,000.
            Do("click ButtonGetCoinsForFree", "wait 1");
            Assert.Equal("Added Coins SUCCESS!", TextOf("TextMessageOnGetCoinsPanel"));
            Assert.Equal(25000f, GlobalPlayerData.playerCoins);

            // The rewarded video adds 500, so 25,000 becomes 25,500.
            Do("click ButtonGetCoinsByRewardedVideo", "wait 1");
            Assert.Equal(videos + 1, AdNetwork.rewardedVideosShown);
            Assert.Equal("Your Current Coins : 25,500", TextOf("TextMessageOnGetCoinsPanel"));
            Assert.Equal("25,500", TextOf("TextCurrentPlayerCoins"));

            // Closing the panel also updates the hangar's own coin label, and the server read
            // shows the 25,500 was saved.
            Do("click ButtonExit");
            Assert.Null(Find("PanelGetCoins"));
            Assert.Equal("25,500", TextOf("TextPlayerCoins"));
            ReadPlayerFromServer();
            Assert.Equal(25500f, GlobalPlayerData.playerCoins);
        }
    }
}
