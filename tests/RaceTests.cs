/*
 * Plays whole races on level 1 through the game's own buttons, then checks scene objects, the
 * controller's fields, the saved record file and the server's answers. Each test begins with
 * GuestEntersLevelOne or PlayerOpensLevelList. Tests that need a missed buoy, a very short run or
 * a lost distance then move the boat with Teleport. The record file RaceScene_<uniqueID>_1 in
 * DataDir ties the steps together: a finished run writes it, the server's best score must match
 * that run's currentTime, and a later guest sees the run replayed as a ghost. The helpers look
 * objects up by name or tag on every call, so they always see the scene loaded at that moment.
 */
using System.IO;
using System.Linq;
using galladex.assetStore.sailingRace;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SailingRaceTests
{
    /// <summary>
    /// Single player races on seed level 1 (RaceScene): start line z=0, buoys in slots 0, 2 and 5
    /// at z=40, 80, 120, end line z=160; the boat spawns at z=-20 and sails +Z on its own.
    /// </summary>
    public class RaceTests : GameTest
    {
        /// <summary>
        /// Looks the controller up again on every call, so after a reload it returns the one in the
        /// new RaceScene and not one left from an earlier load.
        /// </summary>
        static RaceGameController Race()
        {
            return Find("GameController").GetComponent<RaceGameController>();
        }

        /// <summary>
        /// Compares the whole colour with Color.green, so any other tint counts as false, including
        /// that of a buoy not yet passed.
        /// </summary>
        static bool Green(string image)
        {
            return Find(image).GetComponent<Image>().color == Color.green;
        }

        /// <summary>A first start: a guest registers and opens level 1 from the level list.</summary>
        void GuestEntersLevelOne(bool decimalComma = false)
        {
            StartGame();
            // Switches to the decimal comma before any level is read, so the course checks also
            // cover number parsing under that setting.
            if (decimalComma) UseDecimalComma();
            // The 2-second wait between guest login and the local entry button gives the menu time
            // to show that button.
            Do("click ButtonLoginAsGuest", "wait 2", "click ButtonEnterGameLocal", "click RaceScene_1");
            Assert.True(Until(() => ActiveScene() == "RaceScene"));
            // Half a second lets the course objects spawn before callers look them up by name.
            Wait(0.5f);
        }

        /// <summary>A registered player remembered on this device: the main menu, logged in.</summary>
        void PlayerOpensLevelList()
        {
            StartGame();
            // The same name is used for registering and for remembering, so that reloading
            // MainMenu finds this player already logged in.
            string name = NewName("Racer");
            Register(name, name + "@example.com");
            Remember(name, name + "@example.com");
            Do("load MainMenu", "wait 2", "click ButtonEnterGameLocal");
            // Finding RaceScene_1 shows that the level list opened for this player.
            Assert.NotNull(Find("RaceScene_1"));
        }

        /// <summary>
        /// Keeps the boat's height, puts it at x = 0 on the given z, and waits one short tick so
        /// the triggers see the new position. For example, Teleport(45) from near z = 0 jumps past
        /// the buoy at z = 40 without touching it.
        /// </summary>
        static void Teleport(float z)
        {
            GameObject boat = GameObject.FindGameObjectWithTag("Player");
            boat.transform.position = new Vector3(0f, boat.transform.position.y, z);
            Wait(0.02f);
        }

        [Fact]
        public void CourseIsBuiltFromTheSavedLevelFile()
        {
            GuestEntersLevelOne(decimalComma: true);

            Assert.Equal(0f, Find("StartLine(Clone)").transform.position.z);
            Assert.Equal(160f, Find("EndLine(Clone)").transform.position.z);
            RaceGameController race = Race();
            Assert.True(race.enabled);
            // Buoys are named by slot and not by list order: the i-th buoy lies at 40 × (i + 1),
            // so slot 5 sits at z = 120.
            int[] slots = { 0, 2, 5 };
            Assert.Equal(slots.Select(s => "Buoy" + s), race.raceBuoyList.Select(b => b.name));
            for (int i = 0; i < slots.Length; i++)
            {
                Transform buoy = race.raceBuoyList[i];
                Assert.Equal(40f * (i + 1), buoy.position.z);
                // The trigger's number and the sprite name buoy_<n> both carry the slot number,
                // not the list index.
                Assert.Equal(slots[i], buoy.GetComponent<RaceControlTrigger>().checkControllNumber);
                Assert.Equal("buoy_" + slots[i], buoy.Find("Canvas/Image").GetComponent<Image>().sprite.texture.name);
            }
            // Slot 1 is empty in this level, so no Buoy1 object may exist.
            Assert.Null(Find("Buoy1"));
        }

        [Fact]
        public void FullRaceIsSavedEnteredAndUnlocksTheNextLevel()
        {
            PlayerOpensLevelList();
            // Level 2 stays locked until level 1 is done, which the last lines of this test check
            // again.
            Assert.False(Find("RaceScene_2").GetComponent<Button>().interactable);
            Do("click RaceScene_1");
            Assert.True(Until(() => ActiveScene() == "RaceScene"));
            Wait(0.5f);

            GameObject boat = Find("PlayerBoat_SailingDinghy(Clone)");
            Assert.Same(boat.transform, Camera.main.GetComponent<NewSmoothFollow>().target);
            RaceGameController race = Race();
            Assert.True(Until(() => race.isRaceStarted));
            // When the race starts the boat is already past z = -5, well ahead of its spawn at z =
            // -20.
            Assert.True(boat.transform.position.z > -5f);
            // No input is given; the boat sails the whole course on its own.
            Assert.True(Until(() => Find("PanelMessage") != null, 30));
            Assert.Equal("Good Job, Race Successfully Completed...", TextOf("TextMessage"));
            Assert.True(Green("ImageBuoy_0") && Green("ImageBuoy_2") && Green("ImageBuoy_5"));
            // ImageBuoy_1 belongs to the empty slot, so it must stay uncoloured.
            Assert.False(Green("ImageBuoy_1"));
            string shown = TextOf("TextCurrentTime");
            Wait(1);
            // The time display freezes at the finish: one second later it shows the same text.
            Assert.Equal(shown, TextOf("TextCurrentTime"));
            Assert.Equal(CommonStaticDataAndFunctions.formatTimeRaceType(race.currentTime), shown);
            // The first field is 00 and the second is the whole seconds, which holds while a run
            // lasts under a minute. For example, currentTime 37.4 gives a text starting with
            // 00:37:.
            Assert.StartsWith("00:" + ((int)race.currentTime).ToString("00") + ":", shown);

            string file = Path.Combine(DataDir, "RaceScene_" + GlobalPlayerData.uniqueID + "_1");
            // More than 100 lines are needed, because runs of 100 lines or fewer are not saved
            // (see the next test).
            Assert.True(File.ReadAllLines(file).Length > 100);
            RunCoroutine(WebManagement.ie_GetBestPlayerScore(1));
            // The server's best for level 1 must equal this run's time to 2 decimals.
            Assert.Equal(race.currentTime, GlobalPlayerData.currentSceneBestScore, 2);

            Do("click ButtonEXITGAME");
            // sceneToLoad is set to MainMenu as soon as the exit button is clicked, before the
            // menu has loaded.
            Assert.Equal("MainMenu", CommonStaticDataAndFunctions.sceneToLoad);
            Assert.True(Until(() => Find("CanvasMainMenu") != null));
            Assert.Equal("MainMenu", ActiveScene());
            Do("click ButtonEnterGameLocal");
            // Back in the level list, level 1 shows as done and level 2 is unlocked.
            Assert.True(Green("RaceScene_1/ImageRaceDone"));
            Assert.True(Find("RaceScene_2").GetComponent<Button>().interactable);
        }

        [Fact]
        public void MissedBuoyAndShortRunAreNotSaved()
        {
            PlayerOpensLevelList();

            // Moved past the first buoy: the race ends, but is not valid.
            Do("click RaceScene_1");
            // Teleport is only used once the race has started, so the jump counts as part of the
            // run.
            Assert.True(Until(() => ActiveScene() == "RaceScene" && Race().isRaceStarted));
            // z = 45 skips the buoy at 40; the boat then sails on through the buoys in slots 2 and
            // 5.
            Teleport(45f);
            Assert.True(Until(() => Find("PanelMessage") != null, 30));
            Assert.Equal("Hops! You Missed A Buoy, Race Not Valid...", TextOf("TextMessage"));
            Assert.False(Green("ImageBuoy_0"));
            Assert.True(Green("ImageBuoy_2"));

            // Every buoy passed, in a few ticks: 100 lines or fewer are dropped without a word.
            Do("click ButtonEXITGAME");
            Assert.True(Until(() => Find("ButtonEnterGameLocal") != null));
            Do("click ButtonEnterGameLocal", "click RaceScene_1");
            Assert.True(Until(() => ActiveScene() == "RaceScene" && Race().isRaceStarted));
            // Each jump hits one buoy or the end line, with only a tick between them, so the run
            // records very few lines.
            foreach (float z in new[] { 40f, 80f, 120f, 160f }) Teleport(z);
            // Crossing the end line stops the race.
            Assert.False(Race().isRaceStarted);
            Assert.True(Green("ImageBuoy_5"));
            Wait(3);
            // Even after 3 seconds no message panel appears for the short run.
            Assert.Null(Find("PanelMessage"));

            // Neither run left a record file, not the missed-buoy run and not the short run.
            Assert.Empty(Directory.GetFiles(DataDir, "RaceScene_*"));
            RunCoroutine(WebManagement.ie_GetBestPlayerScore(1));
            // -1 is the server's answer when the player has no score on record.
            Assert.Equal(-1f, GlobalPlayerData.currentSceneBestScore);
            Assert.False(CommonStaticDataAndFunctions.isRaceDone(1));
        }

        /// <summary>
        /// Returns null until a ghost whose name label matches has spawned, which lets it serve as
        /// an Until condition.
        /// </summary>
        static Transform GhostOf(string name)
        {
            GameObject ghost = GameObject.FindGameObjectsWithTag("Ghost").FirstOrDefault(g =>
                g.transform.Find("Canvas/ImageBG/TextPlayerName").GetComponent<Text>().text == name);
            return ghost == null ? null : ghost.transform;
        }

        static Vector3 PositionOf(string line)
        {
            // A record line holds fields split by '#'; the first field is the position as a vector
            // string.
            return CommonStaticDataAndFunctions.StringToVector3(line.Split('#')[0]);
        }

        /// <summary>Each data folder is a device: its runs go to a file of its own on the server.</summary>
        [Fact]
        public void EachDevicesRunIsReplayedAsItsOwnGhost()
        {
            GuestEntersLevelOne();
            string first = GlobalPlayerData.playerNick;
            Assert.True(Until(() => Find("PanelMessage") != null, 30));
            float firstTime = Race().currentTime;
            // The file name depends on the uniqueID in effect at this moment; it is read before
            // the next guest replaces it.
            string firstFile = "RaceScene_" + GlobalPlayerData.uniqueID + "_1";
            string[] firstLines = File.ReadAllLines(Path.Combine(DataDir, firstFile));

            // Another device: the first run comes from the server.
            GuestEntersLevelOne();
            string second = GlobalPlayerData.playerNick;
            Assert.NotEqual(first, second);
            Transform ghost = null;
            // The lambda stores the ghost it finds, so the lines below can use it.
            Assert.True(Until(() => (ghost = GhostOf(first)) != null));
            Transform tag = ghost.Find("Canvas/ImageBG");
            Assert.Equal(CommonStaticDataAndFunctions.formatTimeRaceType(firstTime), tag.Find("TextPlayeScore").GetComponent<Text>().text);
            // A guest's run shows the NULL country texture and the platformUnknown texture.
            Assert.Equal("NULL", tag.Find("RawImageCountry").GetComponent<RawImage>().texture.name);
            Assert.Equal("platformUnknown", tag.Find("RawImagePlatform").GetComponent<RawImage>().texture.name);
            Assert.NotNull(tag.Find("ImagePlayer").GetComponent<Image>().sprite);

            RunCoroutine(WebManagement.ie_GetWorldBestPlayerScore(1));
            Assert.Equal(GlobalPlayerData.worldBestPlayerData._name, TextOf("PanelWorldBest/TextWorldBestName"));
            Assert.Equal(GlobalPlayerData.worldBestPlayerData._name, TextOf("GhostData_0/TextPlayerName"));
            // The first ghost-data row shows the world-best name together with the rank text "1)".
            Assert.Equal("1)", TextOf("GhostData_0/TextPlayerName (1)"));

            // The record lines, read back by the ghost parser, are replayed from the start line.
            Vector3 waiting = ghost.position;
            Assert.True(Until(() => Race().isRaceStarted));
            // Before the start the ghost does not move; one tick after the start it sits at the
            // first recorded position.
            Assert.Equal(waiting, ghost.position);
            Wait(0.02f);
            Assert.Equal(PositionOf(firstLines[0]), ghost.position);

            // This run loses a few metres once, so its lines differ from the first's.
            Transform boat = GameObject.FindGameObjectWithTag("Player").transform;
            Assert.True(Until(() => boat.position.z > 10f));
            // Waits until the boat passes z = 10, then pulls it back 5.3 m once, so this run's
            // positions differ from the first run's.
            Teleport(boat.position.z - 5.3f);
            Assert.True(Until(() => Find("PanelMessage") != null, 30));
            string last = firstLines[firstLines.Length - 1];
            Assert.Equal(PositionOf(last), ghost.position);
            // At the finish the ghost is at the last recorded position, and spiRoor is shown as
            // field 3 of the last line says, after the trailing '@' is trimmed off.
            Assert.Equal(bool.Parse(last.TrimEnd('@').Split('#')[3]), ghost.Find("spiRoor").gameObject.activeSelf);
            string secondFile = "RaceScene_" + GlobalPlayerData.uniqueID + "_1";
            // The new uniqueID gives this run a file of its own.
            Assert.NotEqual(firstFile, secondFile);
            string[] secondLines = File.ReadAllLines(Path.Combine(DataDir, secondFile));
            Vector3 firstEnd = PositionOf(last), secondEnd = PositionOf(secondLines[secondLines.Length - 1]);
            Assert.NotEqual(firstEnd, secondEnd);

            // A third device replays both runs, each from its own file.
            GuestEntersLevelOne();
            Transform one = null, two = null;
            Assert.True(Until(() => (one = GhostOf(first)) != null && (two = GhostOf(second)) != null));
            // The third guest sees both ghosts, and each ends at its own file's last position; the
            // wait limit is larger because both must finish.
            Assert.True(Until(() => one.position == firstEnd && two.position == secondEnd, 40));
        }
    }
}
