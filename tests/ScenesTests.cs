/*
 * Checks the learning scene, reached from the menu, and the fake game scene, loaded directly. Both
 * scenes spawn the dinghy and cycle three cameras, of which exactly one is enabled at a time.
 * EnabledCamera asserts that one enabled camera and returns its index, so the tests can follow the
 * cycle. The learning test also walks through the guide toggles, the minimap zoom and the exit
 * back to MainMenu.
 */
using galladex.assetStore.sailingRace;
using UnityEngine;
using Xunit;

namespace SailingRaceTests
{
    /// <summary>The learning scene and the fake game scene.</summary>
    public class ScenesTests : GameTest
    {
        static Camera[] Cameras(MonoBehaviour controller)
        {
            return controller is LearningController learning ? learning.cameraList : ((FakeGameController)controller).cameraList;
        }

        static int EnabledCamera(Camera[] cameras)
        {
            // Fails unless exactly one camera is enabled; FindIndex then returns that camera's
            // position in the list.
            Assert.Single(cameras, c => c.enabled);
            return System.Array.FindIndex(cameras, c => c.enabled);
        }

        [Fact]
        public void LearningSceneFromTheMenu()
        {
            StartGame();
            Do("click ButtonLoginAsGuest");
            Assert.True(Until(() => Find("ButtonEnterGameLocal") != null));
            Do("click Buttonlearning", "wait 0.5");
            Assert.Equal("LearningScene", ActiveScene());
            Assert.NotNull(Find("PlayerBoat_SailingDinghy(Clone)"));

            NewSmoothFollow follow = Camera.main.GetComponent<NewSmoothFollow>();
            // Right after loading, the follow camera has no target; within 2 seconds it is set to
            // the spawned boat.
            Assert.Null(follow.target);
            Do("wait 2");
            Assert.Equal("PlayerBoat_SailingDinghy(Clone)", follow.target.name);

            // Camera change: main, the boat's two cameras, then back to main.
            LearningController learning = Object.FindObjectOfType<LearningController>();
            Camera[] cameras = learning.cameraList;
            Assert.Equal(3, cameras.Length);
            Assert.Equal(Camera.main, cameras[0]);
            // One click moves from main (index 0) to index 1; two more clicks pass index 2 and
            // wrap back to 0.
            Do("click ButtonCameraChange");
            Assert.Equal(1, EnabledCamera(cameras));
            Do("click ButtonCameraChange", "click ButtonCameraChange");
            Assert.Equal(0, EnabledCamera(cameras));

            // Guides toggle each other and hide the boat canvas.
            Do("click ButtonGuide_1");
            Assert.True(learning.imageGuide_1.activeSelf);
            Assert.False(learning.CanvasBoat.activeSelf);
            Do("click ButtonGuide_2");
            Assert.False(learning.imageGuide_1.activeSelf);
            Assert.True(learning.imageGuide_2.activeSelf);
            Do("click ButtonGuide_2");
            Assert.False(learning.imageGuide_2.activeSelf);
            Assert.True(learning.CanvasBoat.activeSelf);

            // Minimap zoom goes to the zoomed anchor and back to its saved place.
            Vector3 home = learning.miniMapPositionDefault.position;
            Do("click ButtonZoomMiniMap");
            // When zoomed, the default anchor takes the zoomed anchor's position and a scale of
            // 1.5; the second click restores the saved position at a scale of 0.8.
            Assert.Equal(learning.miniMapPositionZoomed.position, learning.miniMapPositionDefault.position);
            Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), learning.miniMapPositionDefault.localScale);
            Do("click ButtonZoomMiniMap");
            Assert.Equal(home, learning.miniMapPositionDefault.position);
            Assert.Equal(new Vector3(0.8f, 0.8f, 0.8f), learning.miniMapPositionDefault.localScale);

            Do("click ButtonEXITGAME", "wait 0.2");
            Assert.Equal("MainMenu", CommonStaticDataAndFunctions.sceneToLoad);
            // A short wait is enough here for MainMenu to become the active scene.
            Assert.Equal("MainMenu", ActiveScene());
        }

        [Fact]
        public void FakeGameSceneSpawnsBoatAndCyclesCameras()
        {
            StartGame();
            Do("load FakeGameScene", "wait 0.2");
            FakeGameController fake = Object.FindObjectOfType<FakeGameController>();
            Assert.Equal("PlayerBoat_SailingDinghy(Clone)", fake.PlayerBoat.name);
            Assert.Equal(3, fake.cameraList.Length);

            // Two clicks reach the last camera (index 2); the third wraps back to main.
            Do("click ButtonCameraChange", "click ButtonCameraChange");
            Assert.Equal(2, EnabledCamera(fake.cameraList));
            Do("click ButtonCameraChange");
            Assert.Equal(0, EnabledCamera(fake.cameraList));

            Do("click ButtonCameraGoToView", "wait 1");
            Assert.Equal(fake.PlayerBoat.transform, Camera.main.GetComponent<NewSmoothFollow>().target);
            // Within a second the main camera follows the boat and is less than 20 units away from
            // it.
            Assert.True(Vector3.Distance(Camera.main.transform.position, fake.PlayerBoat.transform.position) < 20f);
        }
    }
}
