/*
 * Calls WebManagement and CommonStaticDataAndFunctions coroutines directly, runs each with
 * RunCoroutine, and then reads the results from static fields: loginAccessResult for the outcome
 * and GlobalPlayerData for the data. These fields are shared by every call, so each check reads
 * them right after the call that set them. The score test logs in as each player in turn before
 * inserting, which decides whose run each score becomes. The other tests cover level data, an
 * image upload and download, and the stored player nick.
 */
using System.IO;
using galladex.assetStore.sailingRace;
using UnityEngine;
using Xunit;
using Result = galladex.assetStore.sailingRace.WebManagement.LoginAccessResult;

namespace SailingRaceTests
{
    /// <summary>The server calls no screen uses yet, through the game's own calls.</summary>
    public class ServerCallTests : GameTest
    {
        /// <summary>
        /// Asserting LoginSuccess here makes sure the Insert calls that follow are filed under this
        /// player.
        /// </summary>
        static void LogIn(string name, string email)
        {
            RunCoroutine(WebManagement.ie_updatePlayerData(name, email));
            Assert.Equal(Result.LoginSuccess, WebManagement.loginAccessResult);
        }

        static void Insert(int race, float score)
        {
            // The ghost name is built from the score, for example ghost_47.5; the other arguments
            // stay fixed.
            RunCoroutine(WebManagement.ie_InsertRace(race, score, 1, "ghost_" + score, "RaceScene", 0));
            Assert.Equal(Result.JobDone, WebManagement.loginAccessResult);
        }

        [Fact]
        public void WorldBestAndPlayerBestAreTheLowestTimes()
        {
            StartGame();
            const int race = 9101;
            string fast = NewName("Fast"), slow = NewName("Slow");
            Register(fast, fast + "@example.com");
            Register(slow, slow + "@example.com");

            // No runs yet: both calls answer -1.
            LogIn(slow, slow + "@example.com");
            RunCoroutine(WebManagement.ie_GetWorldBestPlayerScore(race));
            Assert.Equal(Result.JobDone, WebManagement.loginAccessResult);
            Assert.Equal(-1f, GlobalPlayerData.worldBestPlayerData._score);
            RunCoroutine(WebManagement.ie_GetBestPlayerScore(race));
            Assert.Equal(Result.JobDone, WebManagement.loginAccessResult);
            Assert.Equal(-1f, GlobalPlayerData.currentSceneBestScore);

            // Slow's login from above is still in effect, so 47.5 is slow's run; fast then adds
            // 50.5 and 42.25.
            Insert(race, 47.5f);
            LogIn(fast, fast + "@example.com");
            Insert(race, 50.5f);
            Insert(race, 42.25f);

            RunCoroutine(WebManagement.ie_GetWorldBestPlayerScore(race));
            Assert.Equal(Result.JobDone, WebManagement.loginAccessResult);
            Assert.Equal(fast, GlobalPlayerData.worldBestPlayerData._name);
            // The world best is the lowest time, 42.25, not the most recent one.
            Assert.Equal(42.25f, GlobalPlayerData.worldBestPlayerData._score);
            Assert.NotNull(GlobalPlayerData.worldBestPlayerData._avatar);

            LogIn(slow, slow + "@example.com");
            RunCoroutine(WebManagement.ie_GetBestPlayerScore(race));
            // A player's best counts only that player's own runs, so slow gets 47.5 even though
            // 42.25 is lower.
            Assert.Equal(47.5f, GlobalPlayerData.currentSceneBestScore);
        }

        [Fact]
        public void LevelCallsReadTheServersLevels()
        {
            StartGame();
            RunCoroutine(WebManagement.ie_GetAllLevelsToCreate());
            Assert.Equal(Result.JobDone, WebManagement.loginAccessResult);

            RunCoroutine(WebManagement.ie_GetDinamicRaceData("Harbour"));
            Assert.Equal(Result.JobDone, WebManagement.loginAccessResult);
            GlobalPlayerData.ToCreateDinamicallyRaceLevelData level = GlobalPlayerData.toCreateDinamicallyRaceLevelData;
            Assert.Equal("RaceScene", level.scenename);
            // The Harbour level comes back with raceIdx 3, its end buoy at z = 120, list entry 1
            // at z = 80 and list entry 2 as Vector3.zero.
            Assert.Equal(3, level.raceIdx);
            Assert.Equal(new Vector3(0f, 0f, 120f), level.end_buoy_pos);
            Assert.Equal(new Vector3(0f, 0f, 80f), level.buoyListV3[1]);
            Assert.Equal(Vector3.zero, level.buoyListV3[2]);

            RunCoroutine(WebManagement.ie_GetDinamicRaceData("NoSuchLevel"));
            // An unknown level name gives JobFail and not JobDone.
            Assert.Equal(Result.JobFail, WebManagement.loginAccessResult);
        }

        [Fact]
        public void UploadedImageDownloadsAndIsSaved()
        {
            StartGame();
            string name = NewName("picture") + ".png";
            Texture2D picture = new Texture2D(3, 2);
            // A 3 × 2 all-red texture makes the size and pixel checks after the download easy to
            // verify.
            for (int x = 0; x < 3; x++) for (int y = 0; y < 2; y++) picture.SetPixel(x, y, Color.red);
            picture.Apply();
            string local = Path.Combine(DataDir, "toUpload.png");
            CommonStaticDataAndFunctions.saveTexture(picture, local);

            RunCoroutine(CommonStaticDataAndFunctions.UploadImage(local, name));
            Assert.Equal("OK", CommonStaticDataAndFunctions.executedRequestResponce);

            RunCoroutine(CommonStaticDataAndFunctions.DownloadThenSaveImage(name));
            Texture2D saved = CommonStaticDataAndFunctions.getTextureFromFile(name);
            Assert.Equal(3, saved.width);
            Assert.Equal(2, saved.height);
            // Pixel (2, 1) is the far corner, so the whole image came through.
            Assert.Equal(Color.red, saved.GetPixel(2, 1));

            // An image the server lacks leaves the one saved before as it was.
            File.Copy(local, Path.Combine(DataDir, "missing.png"));
            RunCoroutine(CommonStaticDataAndFunctions.DownloadThenSaveImage("missing.png"));
            Assert.Equal(3, CommonStaticDataAndFunctions.getTextureFromFile("missing.png").width);
        }

        [Fact]
        public void PlayerNickIsKeptOnceSet()
        {
            StartGame();
            Assert.Equal("Skipper", CommonStaticDataAndFunctions.setGetPlayerNick("Skipper"));
            // The first nick that is set is kept; a later value is ignored and the stored nick is
            // returned.
            Assert.Equal("Skipper", CommonStaticDataAndFunctions.setGetPlayerNick("Other"));

            PlayerPrefs.DeleteKey("PLAYER_NICK");
            // With the key deleted, a call with no argument makes a nick from Player_ and digits
            // and stores it under PLAYER_NICK.
            string random = CommonStaticDataAndFunctions.setGetPlayerNick();
            Assert.Matches("^Player_[0-9]+$", random);
            Assert.Equal(random, PlayerPrefs.GetString("PLAYER_NICK"));
        }
    }
}
