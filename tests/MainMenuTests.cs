/*
 * Gives the menu tests a shared start from a registered, remembered player, and tests the main
 * menu. The tests cover the header and settings, the local level list with its done and locked
 * marks, the leaderboard, the ad and link buttons, the race-done list and number formats.
 * MenuTest.LogIn sets Name and Email, which ReadPlayerFromServer later uses to read the player
 * back. Printed captures console output for commands whose only visible effect is a printed line.
 * Tests drive the UI with Do commands, then check GameObjects, PlayerPrefs, files in DataDir and
 * the static GlobalPlayerData.
 */
using System;
using System.IO;
using AdNetworkStandIn;
using galladex.assetStore.sailingRace;
using SailingRaceHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SailingRaceTests
{
    /// <summary>The main menu and hangar tests start from a registered player whose login is remembered.</summary>
    public abstract class MenuTest : GameTest
    {
        /// <summary>
        /// Set by LogIn and read by ReadPlayerFromServer and the tests; both are null until LogIn
        /// runs.
        /// </summary>
        protected string Name, Email;

        /// <summary>
        /// Registers a player (optionally changed on the server through the game's calls while
        /// logged in as it), then restarts scene 0 with the login remembered: the main menu opens.
        /// </summary>
        protected void LogIn(string prefix, float coins, Action onServer = null)
        {
            StartGame();
            Name = NewName(prefix);
            Email = Name.ToLower() + "@example.com";
            Register(Name, Email, coins);
            // The nick and e-mail are set before onServer, so the server calls it makes act as
            // this player.
            GlobalPlayerData.playerNick = Name;
            GlobalPlayerData.playerEMail = Email;
            if (onServer != null) onServer();
            // Remember runs after onServer. Loading MainMenu then restarts scene 0 with that login
            // stored, and the test waits for the main menu canvas.
            Remember(Name, Email);
            Do("load MainMenu");
            Assert.True(Until(() => Find("CanvasMainMenu") != null));
        }

        /// <summary>Reads the player back from the server (the game's login call).</summary>
        protected void ReadPlayerFromServer()
        {
            RunCoroutine(WebManagement.ie_updatePlayerData(Name, Email));
            Assert.Equal(WebManagement.LoginAccessResult.LoginSuccess, WebManagement.loginAccessResult);
        }

        /// <summary>What the game printed while the commands ran.</summary>
        protected static string Printed(params string[] commands)
        {
            // The previous writer is kept and put back in finally, so a failing command cannot
            // leave Console writing into this buffer.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Do(commands);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }

    public class MainMenuTests : MenuTest
    {
        [Fact]
        public void HeaderSettingsKeyboardToggleAndLogout()
        {
            // onServer puts boat 2 in use on the server, so the header shows picture 2 of
            // Prefabs.BoatPictures. The 12345 coins are formatted as 12,345.
            LogIn("Header", 12345f, () => RunCoroutine(WebManagement.ie_updateBoatInUse(2)));
            MainMenuController menu = Find("CanvasMainMenu").GetComponent<MainMenuController>();
            Assert.Equal(Name, TextOf("Header/TextPlayerName"));
            Assert.Equal("12,345", TextOf("Header/TextPlayerTotalCoins"));
            Assert.Equal(4, menu.ImagePlayer.sprite.texture.width);
            Assert.Equal("platformUnknown", menu.ImagePlayerPlatform.texture.name);
            Assert.Same(Prefabs.BoatPictures[2], menu.RawImageCurrentPlayerBoat.texture);

            Do("click ButtonMainMenuSettings");
            Assert.Equal("Login E-Mail : " + Email, TextOf("TextLoginEMail"));
            Assert.Equal("Login Name : " + Name, TextOf("TextLoginName"));
            Transform toggle = menu.toggleKeyboardControll.transform;
            // USE_KEYBOARD starts at 0, and -1 would come back only if the key were missing. Each
            // toggle click flips the value and swaps which of the On and Off images are enabled.
            Assert.Equal(0, PlayerPrefs.GetInt("USE_KEYBOARD", -1));
            Do("click ButtonToggleKeyboard");
            Assert.Equal(1, PlayerPrefs.GetInt("USE_KEYBOARD"));
            Assert.True(toggle.GetComponent<Image>().enabled && toggle.Find("ImageOnHandle").GetComponent<Image>().enabled);
            Assert.False(toggle.Find("ImageOff").GetComponent<Image>().enabled);
            Do("click ButtonToggleKeyboard");
            Assert.Equal(0, PlayerPrefs.GetInt("USE_KEYBOARD", -1));
            Assert.False(toggle.GetComponent<Image>().enabled || toggle.Find("ImageOnHandle").GetComponent<Image>().enabled);
            Assert.True(toggle.Find("ImageOff").GetComponent<Image>().enabled);

            // Logging out removes the name, login and keyboard keys and returns to the register
            // canvas.
            Do("click ButtonLogoutFromSettings");
            Assert.True(Until(() => Find("CanvasRegister") != null));
            Assert.Null(Find("CanvasMainMenu"));
            Assert.False(PlayerPrefs.HasKey("PLAYER_NICKNAME") || PlayerPrefs.HasKey("GOT_PLAYER_INFO_DATA") || PlayerPrefs.HasKey("USE_KEYBOARD"));
        }

        [Fact]
        public void LevelListMarksDoneAndLockedAndStartsAPlayableLevel()
        {
            // Level 1 finished, so 2 is open and 3 locked; the server's list comes in any order.
            StartGame(prepare: () => File.WriteAllLines(Path.Combine(DataDir, "raceDoneList"), new[] { "0#1", "1#2" }));
            Do("click ButtonLoginAsGuest");
            Assert.True(Until(() => Find("CanvasMainMenu") != null));
            // Reversing the static list before the level list opens checks that the buttons still
            // come out in level-index order.
            GlobalPlayerData.dynamicLevelsUIData.Reverse();
            Do("click ButtonEnterGameLocal");

            Transform list = Find("LocalMapButtonsRoot").transform;
            Assert.Equal(3, list.childCount);
            // Buttons are named RaceScene_ plus the level index. Green marks the finished level 1
            // and red marks the open level 2, while level 3 is not interactable.
            for (int i = 0; i < 3; i++) Assert.Equal("RaceScene_" + (i + 1), list.GetChild(i).name);
            Assert.Equal(Color.green, list.GetChild(0).Find("ImageRaceDone").GetComponent<Image>().color);
            Assert.Equal(Color.red, list.GetChild(1).Find("ImageRaceDone").GetComponent<Image>().color);
            Assert.True(list.GetChild(1).GetComponent<Button>().interactable);
            Assert.False(list.GetChild(2).GetComponent<Button>().interactable);

            // Clicking the locked level 3 leaves the main menu loaded. Level 2 prints its loading
            // line and sets both raceLevelCode and currentLevelToPlay to 2.
            Do("click RaceScene_3", "wait 1");
            Assert.Equal("MainMenu", ActiveScene());
            string printed = Printed("click RaceScene_2", "wait 1");
            Assert.Contains("Loading scene : RaceScene", printed);
            Assert.Equal("RaceScene", ActiveScene());
            Assert.Equal(2, CreateRaceDinamically.raceLevelCode);
            Assert.Equal(2, GlobalPlayerData.currentLevelToPlay);

            // Dynamic levels off: the scene's own maps are listed, each named with its level index.
            Do("load MainMenu");
            Assert.True(Until(() => Find("CanvasMainMenu") != null));
            MainMenuController menu = Find("CanvasMainMenu").GetComponent<MainMenuController>();
            // A local map for RaceScene is added so that the non-dynamic list has a RaceScene_1
            // button. Leaderboard 1 is opened and closed on the way, then the race starts with
            // raceLevelCode 1.
            menu.useDynamicCreateLevels = false;
            menu.gameDataScriptable.localMapsData.Add(new GallaDex.LoginController.GameDataScriptable.LocalMapData { sceneName = "RaceScene" });
            Do("click ButtonEnterGameLocal", "click leaderBoardButto_1", "click ButtonBackToMainFromLeaderBoard", "click RaceScene_1", "wait 1");
            Assert.Equal("RaceScene", ActiveScene());
            Assert.Equal(1, CreateRaceDinamically.raceLevelCode);
        }

        [Fact]
        public void LeaderboardShowsTheServersRunsBestFirst()
        {
            StartGame();
            // UseDecimalComma runs before the races are stored and shown, so the time texts below
            // are checked under it.
            UseDecimalComma();
            // The player fields set here go into each race row the server stores. The two new
            // names insert times of 2.25 and 1.5 for level 2, with boats 3 and 1.
            GlobalPlayerData.playerCountry = "XX";
            GlobalPlayerData.playerAvatar = CommonStaticDataAndFunctions.getStringByteFromTexture(Ui.Blank("runner"));
            GlobalPlayerData.platformCode = 1;
            string slow = NewName("Slow"), fast = NewName("Fast");
            GlobalPlayerData.playerNick = slow;
            RunCoroutine(WebManagement.ie_InsertRace(2, 2.25f, 1, slow + ".txt", "RaceScene", 3));
            GlobalPlayerData.playerNick = fast;
            RunCoroutine(WebManagement.ie_InsertRace(2, 1.5f, 1, fast + ".txt", "RaceScene", 1));

            Do("click ButtonLoginAsGuest");
            Assert.True(Until(() => Find("CanvasMainMenu") != null));
            Do("click ButtonEnterGameLocal", "click leaderBoardButto_2", "wait 1");
            Transform rows = Find("LeaderBoardContent").transform;
            Assert.True(rows.childCount >= 2);
            Assert.Equal("", TextOf("TextLoadind"));
            // Rows come best first, so 1.5 shows as 00:01:500 and 2.25 as 00:02:250. Each row has
            // its rank, the NULL country picture for XX, the 4-wide avatar, the Android picture
            // for platform code 1 and its own boat's picture.
            string[] names = { fast, slow }, times = { "00:01:500", "00:02:250" };
            Texture2D[] boats = { Prefabs.BoatPictures[1], Prefabs.BoatPictures[3] };
            for (int i = 0; i < 2; i++)
            {
                Transform row = rows.GetChild(i);
                Assert.Equal((i + 1) + ")", row.Find("TextRankPos").GetComponent<Text>().text);
                Assert.Equal(names[i], row.Find("TextName").GetComponent<Text>().text);
                Assert.Equal(times[i], row.Find("TextTime").GetComponent<Text>().text);
                Assert.Equal("NULL", row.Find("ImageCountry").GetComponent<RawImage>().texture.name);
                Assert.Equal(4, row.Find("ImagePlayer").GetComponent<Image>().sprite.texture.width);
                Assert.Equal("platformAndroid", row.Find("ImagePlatform").GetComponent<RawImage>().texture.name);
                Assert.Same(boats[i], row.Find("ImageBoat").GetComponent<RawImage>().texture);
            }

            // Another level with no runs: the old rows go and the panel says so.
            Do("click ButtonBackToMainFromLeaderBoard", "click leaderBoardButto_3", "wait 1");
            Assert.Equal(0, rows.childCount);
            Assert.Equal("No Data Found...", TextOf("TextLoadind"));
        }

        [Fact]
        public void MenuLinksAdsAndTestButton()
        {
            LogIn("Links", 5000f);
            // The counters are read before the clicks, so only this test's interstitial and video
            // are counted.
            int interstitials = AdNetwork.interstitialsShown, videos = AdNetwork.rewardedVideosShown;
            Do("click ButtonShowBanner");
            Assert.True(AdNetwork.bannerVisible);
            Do("click ButtonHideBanner");
            Assert.False(AdNetwork.bannerVisible);
            Do("click ButtonShowIntersitial", "click ButtonShowVideo");
            Assert.Equal(interstitials + 1, AdNetwork.interstitialsShown);
            Assert.Equal(videos + 1, AdNetwork.rewardedVideosShown);
            // These two buttons only open links, so their printed OpenURL lines are what the test
            // checks.
            string printed = Printed("click ButtonMainFacebook", "click ButtonBuyPaidVersion");
            Assert.Contains("OpenURL: https://www.facebook.com/ExampleRacingPage", printed);
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.racing.pro", printed);

            // The test button changes owned boats on the server: after reading the player back,
            // boat 3 is owned and boat 2 is not.
            Do("click ButtonTest", "wait 1");
            ReadPlayerFromServer();
            Assert.Equal(1, GlobalPlayerData.boatCodeList[3]);
            Assert.Equal(0, GlobalPlayerData.boatCodeList[2]);
        }

        [Fact]
        public void RaceDoneListOpensTheFirstLevelAndTheNextAfterAFinish()
        {
            StartGame();
            Assert.True(CommonStaticDataAndFunctions.canPlayRace(1));
            Assert.False(CommonStaticDataAndFunctions.isRaceDone(1));
            Assert.False(CommonStaticDataAndFunctions.canPlayRace(2));

            // Marking level 1 done twice still leaves the two entries checked below, so a repeated
            // finish adds nothing. Level 2 opens and level 3 stays locked.
            CommonStaticDataAndFunctions.setRaceDone(1);
            CommonStaticDataAndFunctions.setRaceDone(1);
            Assert.True(CommonStaticDataAndFunctions.isRaceDone(1));
            Assert.True(CommonStaticDataAndFunctions.canPlayRace(2));
            Assert.False(CommonStaticDataAndFunctions.isRaceDone(2));
            Assert.False(CommonStaticDataAndFunctions.canPlayRace(3));
            Assert.Equal(new[] { "0#1", "1#2" }, CommonStaticDataAndFunctions.getRaceDoneList());

            // A finish before any list was read keeps level 1 open and opens the next.
            File.Delete(Path.Combine(DataDir, "raceDoneList"));
            CommonStaticDataAndFunctions.setRaceDone(2);
            Assert.True(CommonStaticDataAndFunctions.canPlayRace(1) && CommonStaticDataAndFunctions.canPlayRace(3));
        }

        [Fact]
        public void TimeAndCoinsFormats()
        {
            StartGame();
            // 61.5 seconds formats as 01:01:500. Coin values below 1,000 get no separator, and
            // larger ones get a comma every three digits.
            Assert.Equal("01:01:500", CommonStaticDataAndFunctions.formatTimeRaceType(61.5f));
            Assert.Equal("8", CommonStaticDataAndFunctions.getCashValueFromFloat(8f));
            Assert.Equal("1,234,567", CommonStaticDataAndFunctions.getCashValueFromFloat(1234567f));
        }
    }
}
