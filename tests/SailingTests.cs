/*
 * Drives the sailing dinghy in FakeGameScene through the game host's button, key and wait
 * commands, and checks its heading, speed, sail states and UI against fixed numbers. Each test
 * starts a fresh game through SailInFakeGame, which stores the scene's SailingControlFinal in
 * boat; Trim and Heading then work on that boat. Trim writes the transforms directly and steps
 * frames with StandIn.Frame, so the boat's own update classifies the new pose before the asserts
 * read shipDataInfo, spinnekerData, speed or moveForce. The expected numbers rest on a wind of 25
 * unless a test changes the WindZone.
 */
using galladex.assetStore.sailingRace;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static galladex.assetStore.sailingRace.SailingControlFinal;

namespace SailingRaceTests
{
    /// <summary>Sailing the boat, and the rules SailingControlFinal rests on.</summary>
    public class SailingTests : GameTest
    {
        /// <summary>
        /// Null until SailInFakeGame runs; every test calls it first.
        /// </summary>
        SailingControlFinal boat;

        void SailInFakeGame(bool sailsUnassigned = false)
        {
            StartGame();
            // A sail array left unassigned in the inspector is saved as an empty array.
            if (sailsUnassigned) ((GameObject)Resources.Load("PlayerBoat_SailingDinghy")).GetComponent<SailingControlFinal>().MainSailTransform = new Transform[0];
            Do("load FakeGameScene", "wait 0.5");
            boat = Object.FindObjectOfType<SailingControlFinal>();
        }

        /// <summary>Puts heading, boom and spinnaker where a test wants them and runs two steps
        /// (the state is taken from the heading of the step before).</summary>
        void Trim(float heading, float boomY, float spiY, bool spiUp = true)
        {
            // Only the yaw is set, so any pitch or roll is reset to zero on each trim.
            boat.transform.rotation = Quaternion.Euler(0f, heading, 0f);
            // Element 0 is read as the boom: its local yaw is what gets bucketed into
            // BoomPositionAngle.
            boat.MainSailTransform[0].localEulerAngles = new Vector3(0f, boomY, 0f);
            boat.spinnekerData.spi.localEulerAngles = new Vector3(0f, spiY, 0f);
            // Setting isSpiUp directly skips the lowering and raising that the toggle button goes
            // through.
            boat.spinnekerData.isSpiUp = spiUp;
            StandIn.Frame();
            StandIn.Frame();
        }

        float Heading()
        {
            // eulerAngles.y reads in 0..360, so a turn to the left from 0 reads near 360 rather
            // than below zero.
            return boat.transform.eulerAngles.y;
        }

        [Fact]
        public void BoatSailsAndSteersFromItsButtons()
        {
            // With an empty MainSailTransform the boat must still sail forward and steer.
            SailInFakeGame(sailsUnassigned: true);
            float z = boat.transform.position.z;
            Do("wait 1");
            // One second of sailing carries it more than a metre along +z.
            Assert.True(boat.transform.position.z > z + 1f);
            Assert.True(boat.speedMSec > 0f);

            Do("press ButtonGoDX", "wait 2", "release ButtonGoDX");
            float turned = Heading();
            // Two seconds on the DX button turn it right, to a heading between 1 and 90.
            Assert.InRange(turned, 1f, 90f);

            Do("click ButtonKeepRudderPos", "wait 1");
            Assert.Equal(Color.green, Find("ImageKeepRudder").GetComponent<Image>().color);
            // With keep rudder on, another second of sailing leaves the heading within half a
            // degree.
            Assert.Equal(turned, Heading(), 0.5);
            // Pressing either rudder button turns keep rudder off and its image back to red.
            Do("press ButtonGoSX");
            Assert.False(boat.keepRudder);
            Assert.Equal(Color.red, Find("ImageKeepRudder").GetComponent<Image>().color);
            Do("release ButtonGoSX");

            Do("click ButtonGoStartMove");
            // After the start only the Y position and the rotation stay frozen, and the start
            // button is disabled.
            Assert.Equal(RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation, boat.GetComponent<Rigidbody>().constraints);
            Assert.False(Find("ButtonGoStartMove").GetComponent<Button>().interactable);
        }

        [Fact]
        public void KeyboardSteersOnlyWhenChosenInSettings()
        {
            SailInFakeGame();
            // With USE_KEYBOARD unset, the Horizontal axis is ignored and the heading stays at 0.
            Do("key Horizontal -1", "wait 1");
            Assert.Equal(0f, Heading(), 0.5);

            PlayerPrefs.SetInt("USE_KEYBOARD", 1);
            Do("wait 1");
            // Once it is set, the -1 already on the axis turns the boat left, so the heading wraps
            // from 0 into 270..359.5.
            Assert.InRange(Heading(), 270f, 359.5f);
        }

        [Fact]
        public void SpinnakerButtonLowersAndRaisesIt()
        {
            SailInFakeGame();
            Transform spi = boat.spinnekerData.spi;
            Vector3 startPosition = spi.localPosition;

            // The button stays disabled while the spinnaker is lowering.
            Do("click ButtonToggleSpinneker");
            Assert.False(Find("ButtonToggleSpinneker").GetComponent<Button>().interactable);
            Do("wait 3");
            Assert.False(boat.spinnekerData.isSpiUp);
            Assert.False(spi.gameObject.activeSelf);
            // Lowered, it is hidden at zero scale and its trim slider is gone.
            Assert.Equal(Vector3.zero, spi.localScale);
            Assert.Null(Find("SliderSpiControll"));

            Do("click ButtonToggleSpinneker", "wait 5");
            Assert.True(boat.spinnekerData.isSpiUp);
            Assert.True(spi.gameObject.activeSelf);
            Assert.Equal(Vector3.one, spi.localScale);
            // Raised again, it returns to full scale at its start position, with the slider back
            // at 180 and its cloth wind enabled.
            Assert.Equal(startPosition, spi.localPosition);
            Assert.Equal(180f, Find("SliderSpiControll").GetComponent<Slider>().value);
            Assert.True(Find("ButtonToggleSpinneker").GetComponent<Button>().interactable);
            Assert.True(spi.GetComponentInChildren<ClothOnWind>().enabled);
        }

        [Fact]
        public void PowerSpeedAndHeelFollowHeadingBoomAndSpinnaker()
        {
            SailInFakeGame();
            // Running with the wind from DX, boom _0 (7) and spinnaker _155 (+4): the doc's 11.
            Trim(10f, 0f, 160f);
            Assert.Equal(ShipStateOnWindDirection.Poppa_DX, boat.shipDataInfo.shipStateOnWindDirection);
            Assert.Equal(11f, boat.shipDataInfo.moveForce);
            Assert.Equal(boat.tiltData.A_DX_Value, boat.shipDataInfo.tiltValue);
            // Wind 25 counts two whole tens, the dinghy adds 1.0.
            Assert.Equal(11f * 2 + 1f, boat.speed);

            Trim(10f, 0f, 160f, false);
            // With the spinnaker down, only boom _0's 7 is left.
            Assert.Equal(7f, boat.shipDataInfo.moveForce);

            // Lower beam reach: a raised spinnaker always subtracts.
            Trim(100f, 60f, 160f);
            Assert.Equal(ShipStateOnWindDirection.Traverso_DX_to_SX_DOWN, boat.shipDataInfo.shipStateOnWindDirection);
            Assert.Equal(6f - 3f, boat.shipDataInfo.moveForce);
        }

        [Fact]
        public void TooLittlePowerPushesTheBoatBackwards()
        {
            SailInFakeGame();
            // Close to the wind with boom _0 and the spinnaker up: -4 - 5 = -9.
            Trim(150f, 0f, 160f);
            Assert.Equal(ShipStateOnWindDirection.Bolina_DX, boat.shipDataInfo.shipStateOnWindDirection);
            Assert.Equal(-9f, boat.shipDataInfo.moveForce);
            Rigidbody body = boat.GetComponent<Rigidbody>();
            // Velocity is zeroed so that one frame shows the direction of the force alone.
            body.velocity = Vector3.zero;
            StandIn.Frame();
            // A negative moveForce drives the boat backwards along its own forward.
            Assert.True(Vector3.Dot(body.velocity, boat.transform.forward) < 0f);

            // Below ten of wind the wind term is 0: speed is the boat factor alone, too low to sail.
            Object.FindObjectOfType<WindZone>().windMain = 5f;
            Trim(10f, 0f, 160f);
            // Wind 5 has no whole tens, so speed is 11 * 0 + 1 = 1.
            Assert.Equal(1f, boat.speed);
            body.velocity = Vector3.zero;
            StandIn.Frame();
            Assert.True(Vector3.Dot(body.velocity, boat.transform.forward) < 0f);
        }

        [Fact]
        public void BoomAndSpinnakerBucketEdges()
        {
            SailInFakeGame();
            // Each band's upper edge is inclusive: boom 20 stays _0 and spinnaker 155 stays _140.
            Trim(10f, 20f, 155f);
            Assert.Equal(BoomPositionAngle._0, boat.shipDataInfo.boomPositionAngle);
            Assert.Equal(SpinnekerPositionAngle._140, boat.spinnekerData.spinnekerPositionAngle);

            // One degree more moves each of them into the next band.
            Trim(10f, 21f, 156f);
            Assert.Equal(BoomPositionAngle._20, boat.shipDataInfo.boomPositionAngle);
            Assert.Equal(SpinnekerPositionAngle._155, boat.spinnekerData.spinnekerPositionAngle);

            // Boom 150 falls in _135 and spinnaker 215 in _180.
            Trim(10f, 150f, 215f);
            Assert.Equal(BoomPositionAngle._135, boat.shipDataInfo.boomPositionAngle);
            Assert.Equal(SpinnekerPositionAngle._180, boat.spinnekerData.spinnekerPositionAngle);

            // A boom swung past 180 matches no band and counts as _90; a spinnaker outside
            // 140..230 counts as _180.
            Trim(10f, 350f, 100f);
            Assert.Equal(BoomPositionAngle._90, boat.shipDataInfo.boomPositionAngle);
            Assert.Equal(SpinnekerPositionAngle._180, boat.spinnekerData.spinnekerPositionAngle);

            // A fractional heading between two bands keeps the previous state.
            Trim(45.5f, 0f, 160f);
            Assert.Equal(ShipStateOnWindDirection.Poppa_DX, boat.shipDataInfo.shipStateOnWindDirection);
        }

        [Fact]
        public void RudderWrapsAndKeepRudderHoldsTheHeading()
        {
            SailInFakeGame();
            // Just under 180, a single press step carries the rudder past 180, and it wraps to
            // -180.
            boat.rudder = 179.99f;
            Do("press ButtonGoDX");
            Assert.Equal(-180f, boat.rudder);
            Do("release ButtonGoDX");

            // keepRudder set directly holds the heading, even against keyboard input once the
            // keyboard is enabled.
            boat.keepRudder = true;
            float heading = Heading();
            Do("key Horizontal 1");
            PlayerPrefs.SetInt("USE_KEYBOARD", 1);
            Do("wait 1");
            Assert.Equal(heading, Heading(), 0.5);
        }

        [Fact]
        public void BoomJibesOncePerWindSideFlip()
        {
            SailInFakeGame();
            Trim(10f, 90f, 160f);
            // The wind stays on DX, so the boom stays where Trim put it.
            Assert.Equal(90f, boat.MainSailTransform[0].localEulerAngles.y, 0.5);

            // The wind comes from SX now: the boom swings once to 180...
            Trim(200f, 90f, 160f);
            Assert.Equal(180f, boat.MainSailTransform[0].localEulerAngles.y, 0.5);
            // ...and stays where it is put while the side stays the same.
            Trim(200f, 90f, 160f);
            // Trim put the boom back at 90 and the wind side did not change, so there is no second
            // jibe.
            Assert.Equal(90f, boat.MainSailTransform[0].localEulerAngles.y, 0.5);

            // A boat that may not jibe keeps its boom.
            boat.canStarmbate = false;
            // The wind side flips back to DX here, yet the boom stays at 90 because canStarmbate
            // is false.
            Trim(10f, 90f, 160f);
            Assert.Equal(90f, boat.MainSailTransform[0].localEulerAngles.y, 0.5);
        }
    }
}
