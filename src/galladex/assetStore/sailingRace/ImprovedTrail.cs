using UnityEngine;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// Keeps the trail's colour alpha at alpha (ShipTrail sets it from the boat's speed).
    /// </summary>
    [RequireComponent(typeof(TrailRenderer))]
    public class ImprovedTrail : MonoBehaviour
    {
        public float alpha = 1f;
        private TrailRenderer mTrail;

        void Start()
        {
            mTrail = GetComponent<TrailRenderer>();
        }

        void Update()
        {
            Color trailColor = mTrail.startColor;
            trailColor.a = alpha;
            mTrail.startColor = trailColor;
        }
    }
}
