using galladex.assetStore.sailingRace;
using UnityEngine;
using Xunit;

namespace SailingRaceTests
{
    /// <summary>Trail, cloth and particle wind effects in a sailing scene.</summary>
    public class EffectsTests : GameTest
    {
        [Fact]
        public void TrailClothAndParticleWindFollowBoatAndWind()
        {
            StartGame();
            Do("load FakeGameScene", "wait 2");
            SailingControlFinal boat = Object.FindObjectOfType<SailingControlFinal>();

            // The trail's alpha is the speed in m/s, unclamped.
            TrailRenderer trail = boat.GetComponentInChildren<TrailRenderer>();
            Assert.True(boat.speedMSec > 1f);
            Assert.Equal(boat.speedMSec, trail.startColor.a, 0.5);

            // The wind zone pushes the cloth horizontally away from it: windMain 25 * 200.
            WindZone wind = Object.FindObjectOfType<WindZone>();
            Cloth cloth = boat.GetComponentInChildren<Cloth>();
            Vector3 away = cloth.transform.position - wind.transform.position;
            Vector3 push = cloth.externalAcceleration;
            Assert.Equal(0f, push.y);
            Assert.Equal(25f * 200f * new Vector3(away.x, 0f, away.z).magnitude / away.magnitude, push.magnitude, 1.0);
            Assert.True(Vector3.Dot(push, away) > 0f);

            // The particle carries the wind to the floating body, which drifts downwind.
            Rigidbody body = Find("WindBody").GetComponent<Rigidbody>();
            Assert.True(Vector3.Dot(body.velocity, wind.transform.forward) > 0f);
            Assert.True(body.position.z > 0f);
        }
    }
}
