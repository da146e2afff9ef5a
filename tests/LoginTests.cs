/*
 * Tests scene 0 at start-up: the sync of race level files from the server, logging in by name and
 * e-mail, remembered logins, guest and Facebook registration, and the developer login canvas. Each
 * test starts the game through StartGame. Some pass a prepare action that writes files into
 * DataDir or sets environment variables. The tests then drive the canvases with Do commands and
 * check which canvas appears, the saved files, PlayerPrefs and the static GlobalPlayerData.
 * Several tests read the player back with WebManagement coroutines and compare loginAccessResult
 * against the Result values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using galladex.assetStore.sailingRace;
using SailingRaceHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Result = galladex.assetStore.sailingRace.WebManagement.LoginAccessResult;

namespace SailingRaceTests
{
    /// <summary>Start-up sync, logins and registrations, developer logins.</summary>
    public class LoginTests : GameTest
    {
        /// <summary>
        /// True only when the main menu canvas exists and its header name label equals the given
        /// name, so a menu showing any other player does not count.
        /// </summary>
        static bool MainMenuShows(string name)
        {
            return Find("CanvasMainMenu") != null && TextOf("CanvasMainMenu/Header/TextPlayerName") == name;
        }

        /// <summary>
        /// Fills the login canvas's name and e-mail fields, clicks the login button, then waits 1
        /// before the caller reads the outcome.
        /// </summary>
        static void LogInOnCanvas(string name, string email)
        {
            Do("type InputFieldRegisterPlayerName " + name, "type InputFieldRegisterEmail " + email, "click ButtonLoginAs", "wait 1");
        }

        [Fact]
        public void StartUpSavesTheServersLevelsThenShowsRegister()
        {
            StartGame();
            Assert.True(Until(() => Find("CanvasRegister") != null));
            Assert.Null(Find("CanvasMainMenu"));
            Assert.Null(Find("CanvasDevelop"));

            // Asking the server for its level count gives the number the saved files must match.
            // Each of the three seed levels, Bay, Cape and Harbour, gets a file named by level and
            // index.
            RunCoroutine(WebManagement.ie_GetNumberOfLevels());
            string[] files = CommonStaticDataAndFunctions.getAllSavedCreateRaceLevelFiles("RaceLeveldata").Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(int.Parse(WebManagement.callBackResult), files.Length);
            Assert.Equal(new[] { "Bay_RaceLeveldata_IDX_1", "Cape_RaceLeveldata_IDX_2", "Harbour_RaceLeveldata_IDX_3" }, files);
            List<string> cape = CommonStaticDataAndFunctions.getStringList("Cape_RaceLeveldata_IDX_2");
            // The Cape file holds the server's lines, including a buoy position and a maximum time
            // of 240, and its picture is saved as Cape.png in the same folder.
            Assert.Contains("B_0_POS=(0.0, 0.0, 50.0)", cape);
            Assert.Contains("LEVEL_MAX_TIME=240", cape);
            Assert.True(File.Exists(Path.Combine(DataDir, "Cape.png")));
            // The menu's level list holds indices 1 to 3, each played in RaceScene.
            Assert.Equal(new[] { 1, 2, 3 }, GlobalPlayerData.dynamicLevelsUIData.Select(l => l.levelIdx).OrderBy(i => i));
            Assert.All(GlobalPlayerData.dynamicLevelsUIData, l => Assert.Equal("RaceScene", l.sceneName));
        }

        [Fact]
        public void LevelFilesAreFetchedOnlyWhenTheirCountDiffersFromTheServers()
        {
            string[] names = { "Bay_RaceLeveldata_IDX_1", "Cape_RaceLeveldata_IDX_2", "Harbour_RaceLeveldata_IDX_3" };
            // stale overwrites only the Cape file, with a description the server does not have, so
            // a kept file can be told apart from a fetched one.
            Action stale = () => File.WriteAllLines(Path.Combine(DataDir, names[1]), new[] { "LEVEL_NAME=Cape", "LEVEL_DESC=stale", "LEVEL_RACE_INDEX=2" });

            // One file of three: all are fetched again.
            StartGame(prepare: stale);
            // With one local file against three on the server, the counts differ and every file is
            // downloaded again, which replaces the stale Cape text.
            Assert.True(Until(() => Find("CanvasRegister") != null));
            Assert.Contains("LEVEL_DESC=A short sprint round the cape past one buoy.", CommonStaticDataAndFunctions.getStringList(names[1]));
            Assert.Equal(3, GlobalPlayerData.dynamicLevelsUIData.Count);

            // As many files as the server has levels: kept, and the menu list is read from them.
            StartGame(prepare: () =>
            {
                stale();
                File.WriteAllLines(Path.Combine(DataDir, names[0]), new[] { "LEVEL_NAME=Bay", "LEVEL_RACE_INDEX=1" });
                File.WriteAllLines(Path.Combine(DataDir, names[2]), new[] { "LEVEL_NAME=Harbour", "LEVEL_RACE_INDEX=3" });
            });
            Assert.True(Until(() => Find("CanvasRegister") != null));
            Assert.Contains("LEVEL_DESC=stale", CommonStaticDataAndFunctions.getStringList(names[1]));
            // Since nothing was fetched on this start, no Cape.png was written.
            Assert.False(File.Exists(Path.Combine(DataDir, "Cape.png")));
            Assert.Equal("stale", GlobalPlayerData.dynamicLevelsUIData.Single(l => l.levelIdx == 2).levelDescription);
        }

        [Fact]
        public void LogInWithNameAndEMailIsRememberedAtNextStart()
        {
            StartGame();
            string name = NewName("Sailor"), email = name + "@example.com";
            Register(name, email);
            Do("click ButtonLogin");
            LogInOnCanvas(name, email);
            Assert.True(MainMenuShows(name));
            Assert.Null(Find("CanvasRegister"));
            Assert.Null(Find("CanvasLogin"));

            // The saved prefs file is copied before the restart and written back by prepare. The
            // second start then goes straight to the main menu for the same name.
            string prefs = File.ReadAllText(Path.Combine(DataDir, "playerprefs.txt"));
            StartGame(prepare: () => File.WriteAllText(Path.Combine(DataDir, "playerprefs.txt"), prefs));
            Assert.True(Until(() => MainMenuShows(name)));
            Assert.Null(Find("CanvasRegister"));
        }

        [Fact]
        public void LogInRefusesShortInputAndUnknownPairs()
        {
            StartGame();
            string name = NewName("Known"), email = name + "@example.com";
            Register(name, email);
            Do("click ButtonLogin");
            // Opening the login canvas hides the access panel, and exiting it at the end brings
            // the panel back.
            Assert.Null(Find("PanelAccess"));

            // The five-letter name Abcde gets the wrong-name message. A valid name with an e-mail
            // the server has not paired with it gets the not-found message instead.
            LogInOnCanvas("Abcde", email);
            Assert.Equal("Hops! Wrong Name Or EMail, Try Again...", TextOf("CanvasLogin/TextMessage"));

            LogInOnCanvas(name, "other@example.com");
            Assert.Equal("Hops! Not Found Name & EMail, Try Again Or Register", TextOf("CanvasLogin/TextMessage"));
            Assert.Null(Find("CanvasMainMenu"));
            // A failed login leaves no GOT_PLAYER_INFO_DATA key, so nothing is remembered for a
            // later start.
            Assert.False(PlayerPrefs.HasKey("GOT_PLAYER_INFO_DATA"));

            Do("click ButtonExitLogin");
            Assert.NotNull(Find("PanelAccess"));
        }

        [Fact]
        public void RememberedLoginTheServerDoesNotKnowShowsRegister()
        {
            // Remember stores a login for a name that was never registered. The start-up check
            // then falls back to the register canvas, with loggedIn false.
            StartGame(prepare: () => Remember(NewName("Gone"), "gone@example.com"));
            Assert.True(Until(() => Find("CanvasRegister") != null));
            Assert.Null(Find("CanvasMainMenu"));
            Assert.False(GlobalPlayerData.loggedIn);
        }

        [Fact]
        public void GuestRegistersWithStartCoinsAndGuestAvatar()
        {
            StartGame();
            Assert.True(Until(() => Find("ButtonLoginAsGuest") != null));
            // The guest avatar texture is encoded before the click, so the avatar stored on the
            // server can be compared string for string.
            CheckLoginAtStart login = UnityEngine.Object.FindObjectOfType<CheckLoginAtStart>();
            string avatar = CommonStaticDataAndFunctions.getStringByteFromTexture(login.guestAvatar);
            Do("click ButtonLoginAsGuest", "wait 2");

            Assert.True(Until(() => Find("CanvasMainMenu") != null));
            string name = TextOf("CanvasMainMenu/Header/TextPlayerName");
            // Guest names are Guest_ followed by digits, and the start coins show as 5,000.
            Assert.Matches("^Guest_[0-9]+$", name);
            Assert.Equal("5,000", TextOf("CanvasMainMenu/Header/TextPlayerTotalCoins"));
            Assert.Null(Find("PanelAccess"));
            Assert.True(GlobalPlayerData.isGuest);

            // Scene 0 again (after a hangar choice or a race): the guest is still logged in.
            Do("load MainMenu");
            Assert.True(Until(() => MainMenuShows(name)));
            Assert.Null(Find("CanvasRegister"));

            // A login with the guest name as both name and e-mail succeeds. The player comes back
            // with the install coins, the encoded avatar and the password GUEST.
            RunCoroutine(WebManagement.ie_updatePlayerData(name, name));
            Assert.Equal(Result.LoginSuccess, WebManagement.loginAccessResult);
            Assert.Equal(login.gameDataScriptable.CoinsToGiveAtGameInstall, GlobalPlayerData.playerCoins);
            Assert.Equal(avatar, GlobalPlayerData.playerAvatar);
            Assert.Equal("GUEST", GlobalPlayerData.playerPassword);
        }

        [Fact]
        public void FacebookRegistersTheProfileThenReloadsLoggedIn()
        {
            // The profile name holds a space. The registered name is the same text with spaces
            // removed, and that is what the message and the menu show.
            string profile = NewName("Sea Wolf"), name = profile.Replace(" ", ""), email = name + "@example.com";
            StartGame(prepare: () =>
            {
                Environment.SetEnvironmentVariable("FACEBOOK_PROFILE_NAME", profile);
                Environment.SetEnvironmentVariable("FACEBOOK_PROFILE_EMAIL", email);
            });
            Do("click ButtonFacebook", "wait 1");
            Assert.Equal("User : " + name + " Registered SUCCESS!", TextOf("TextLoginReresult"));

            Assert.True(Until(() => MainMenuShows(name), 15));
            Assert.Null(Find("CanvasRegister"));
            Assert.Equal("YES", PlayerPrefs.GetString("GOT_PLAYER_INFO_DATA"));

            // The server holds the player with the password FACEBOOK and 5,000 coins.
            RunCoroutine(WebManagement.ie_updatePlayerData(name, email));
            Assert.Equal(Result.LoginSuccess, WebManagement.loginAccessResult);
            Assert.Equal("FACEBOOK", GlobalPlayerData.playerPassword);
            Assert.Equal(5000f, GlobalPlayerData.playerCoins);
        }

        [Fact]
        public void FacebookNameTakenOrCancelledReloadsToRegister()
        {
            // The name is first registered with another e-mail, so the Facebook login with the
            // same name is refused as already existing. The game then returns to the register
            // canvas without remembering a login.
            string name = NewName("Taken");
            StartGame(prepare: () => Environment.SetEnvironmentVariable("FACEBOOK_PROFILE_NAME", name));
            Register(name, "first@example.com");
            Do("click ButtonFacebook", "wait 1");
            Assert.Equal("User : " + name + " Already Exsists, Please Try Again...", TextOf("TextLoginReresult"));
            Assert.True(Until(() => Find("PanelMainFacebookData") == null && Find("CanvasRegister") != null));
            Assert.False(PlayerPrefs.HasKey("GOT_PLAYER_INFO_DATA"));

            // With no profile name set, the Facebook panel never shows, the register canvas stays
            // and loggedIn is false.
            Environment.SetEnvironmentVariable("FACEBOOK_PROFILE_NAME", null);
            Do("click ButtonFacebook", "wait 1");
            Assert.Null(Find("PanelMainFacebookData"));
            Assert.NotNull(Find("CanvasRegister"));
            Assert.False(GlobalPlayerData.loggedIn);
        }

        /// <summary>
        /// Registers the fake player at the given index of Scenes.FakePlayers, with an e-mail built
        /// from its lower-case name, a uid built from the name and a blank avatar. Either success
        /// or already-exists passes, so a player left from an earlier run is accepted.
        /// </summary>
        static void RegisterFake(int index)
        {
            string name = Scenes.FakePlayers[index];
            RunCoroutine(WebManagement.ie_executeRegisterPlayer(name, name.ToLower() + "@example.com", "uid" + name,
                CommonStaticDataAndFunctions.getStringByteFromTexture(Ui.Blank("avatar")), "pw", 5000f));
            Assert.Contains(WebManagement.loginAccessResult, new[] { Result.RegisterSuccess, Result.FailAlreadyExists });
        }

        [Fact]
        public void DeveloperFakeLoginByIndexAndAvatarCode()
        {
            StartGame(develop: true);
            Assert.True(Until(() => Find("CanvasDevelop") != null));
            Assert.Null(Find("CanvasRegister"));
            RegisterFake(1);
            // One pixel of the avatar shown for fake player 1 is changed, so a printed code that
            // carries that pixel must come from this texture.
            Texture2D avatar = Find("FakePlayer_1/ImageAvatar").GetComponent<Image>().sprite.texture;
            avatar.SetPixel(1, 2, Color.blue);
            avatar.Apply();

            // Console output is captured only around the avatar-code button. The old writer is
            // restored in finally, even if a command throws.
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try { Do("type InputFieldFakePlayerIdx 1", "click ButtonGetPlayerAvatarCode"); }
            finally { Console.SetOut(console); }
            Texture2D printed = new Texture2D(1, 1);
            // The single printed line with the expected prefix is decoded from base64 into a
            // texture, whose width and changed pixel must match the shown avatar.
            printed.LoadImage(Convert.FromBase64String(output.ToString().Split('\n').Single(l => l.StartsWith("iVBOR")).Trim()));
            Assert.Equal(avatar.width, printed.width);
            Assert.Equal(Color.blue, printed.GetPixel(1, 2));

            // The fake login by index opens the main menu for that player and closes the developer
            // canvas.
            Do("click ButtonFakeLogin", "wait 1");
            Assert.True(Until(() => MainMenuShows(Scenes.FakePlayers[1])));
            Assert.Null(Find("CanvasDevelop"));
        }

        [Fact]
        public void DeveloperTypedLoginOpensMenuOrRegister()
        {
            StartGame(develop: true);
            // An unknown typed name and e-mail lead to the register canvas, and the developer
            // canvas closes.
            Do("type InputFieldPlayerName " + NewName("Nobody"), "type InputFieldPlayerEMail nobody@example.com", "click ButtonLoginAsPlayer", "wait 1");
            Assert.True(Until(() => Find("CanvasRegister") != null));
            Assert.Null(Find("CanvasMainMenu"));
            Assert.Null(Find("CanvasDevelop"));

            // After a fresh start, fake player 0 is registered, so typing its name and e-mail
            // opens its main menu.
            StartGame(develop: true);
            RegisterFake(0);
            string name = Scenes.FakePlayers[0];
            Do("type InputFieldPlayerName " + name, "type InputFieldPlayerEMail " + name.ToLower() + "@example.com", "click ButtonLoginAsPlayer", "wait 1");
            Assert.True(Until(() => MainMenuShows(name)));
            Assert.Null(Find("CanvasRegister"));
        }
    }
}
