using System;
using System.Collections;
using System.Globalization;
using System.IO;
using galladex.assetStore.sailingRace;
using SailingRaceHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SailingRaceTests
{
    /// <summary>
    /// Each test starts the game as a player does: the host's scenes, scene 0, a new data folder
    /// (a first run), against the one server stand-in of the test run. The game keeps static
    /// state, so tests run one at a time and the statics a start would find empty are reset.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "sailing-tests", Guid.NewGuid().ToString("N"));
        static int runs;
        protected string DataDir;

        /// <summary>prepare runs with the new data folder in place, before the game starts.</summary>
        protected void StartGame(bool develop = false, Action prepare = null)
        {
            GlobalPlayerData.loggedIn = false;
            GlobalPlayerData.isGuest = false;
            GlobalPlayerData.playerCoins = 0;
            GlobalPlayerData.currentBoatInUse = 0;
            GlobalPlayerData.boatCodeList = new int[11];
            GlobalPlayerData.dynamicLevelsUIData.Clear();
            GlobalPlayerData.ghostDataList.Clear();
            GlobalPlayerData.currentLevelToPlay = 1;
            CreateRaceDinamically.raceLevelCode = 1;
            CommonStaticDataAndFunctions.sceneToLoad = string.Empty;
            WebManagement.loginAccessResult = WebManagement.LoginAccessResult.None;
            Environment.SetEnvironmentVariable("FACEBOOK_PROFILE_NAME", null);
            Environment.SetEnvironmentVariable("FACEBOOK_PROFILE_EMAIL", null);
            if (PhotonNetwork.connected) PhotonNetwork.Disconnect();

            string dir = Path.Combine(root, (++runs).ToString());
            DataDir = Path.Combine(dir, "game");
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("SAILING_DATA_DIR", DataDir);
            if (prepare != null) prepare();
            GameHost.Start(dir, develop);
            Wait(1);
        }

        /// <summary>A device whose locale writes a decimal comma (and a point between thousands).</summary>
        protected static void UseDecimalComma()
        {
            CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = culture;
        }

        public void Dispose()
        {
            Assert.Empty(StandIn.Exceptions);
        }

        protected static void Do(params string[] commands)
        {
            foreach (string command in commands) GameHost.Command(command);
        }

        protected static void Wait(float seconds)
        {
            StandIn.Wait(seconds);
        }

        protected static bool Until(Func<bool> condition, float seconds = 20)
        {
            return StandIn.WaitUntil(condition, seconds);
        }

        protected static GameObject Find(string name)
        {
            return GameObject.Find(name);
        }

        protected static string TextOf(string name)
        {
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        protected static string ActiveScene()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        }

        /// <summary>Runs one of the game's coroutines (a WebManagement call, say) to its end.</summary>
        protected static void RunCoroutine(IEnumerator routine)
        {
            CommonStaticDataAndFunctions runner = new GameObject("TestRunner").AddComponent<CommonStaticDataAndFunctions>();
            bool done = false;
            runner.StartCoroutine(Then(routine, () => done = true));
            Assert.True(Until(() => done, 30));
            UnityEngine.Object.Destroy(runner.gameObject);
        }

        static IEnumerator Then(IEnumerator routine, Action after)
        {
            yield return routine;
            after();
        }

        static int names;

        /// <summary>A name no other test of this run uses (more than five characters).</summary>
        protected static string NewName(string prefix)
        {
            return prefix + (++names) + "x" + Environment.ProcessId;
        }

        /// <summary>Registers a player on the server through the game's own call.</summary>
        protected static void Register(string name, string email, float coins = 5000f)
        {
            string avatar = CommonStaticDataAndFunctions.getStringByteFromTexture(Ui.Blank("avatar"));
            RunCoroutine(WebManagement.ie_executeRegisterPlayer(name, email, "uid" + name, avatar, "pw", coins));
            Assert.Equal(WebManagement.LoginAccessResult.RegisterSuccess, WebManagement.loginAccessResult);
        }

        /// <summary>Makes the next start find a remembered login of that player.</summary>
        protected static void Remember(string name, string email)
        {
            PlayerPrefs.SetString("GOT_PLAYER_INFO_DATA", "YES");
            PlayerPrefs.SetString("PLAYER_NICKNAME", name);
            PlayerPrefs.SetString("PLAYER_EMAIL", email);
        }
    }
}
