using UnityEngine;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// Camera follow: after gotCameraGoToView the camera eases to a point behind and above the
    /// object tagged Player and looks at it.
    /// </summary>
    public class NewSmoothFollow : MonoBehaviour
    {
        public Transform target;
        public float distance = 12f;
        public float height = 5f;
        public float damping = 3f;

        public void gotCameraGoToView()
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player)
            {
                target = player.transform;
            }
        }

        void LateUpdate()
        {
            if (!target) return;

            Vector3 wantedPosition = target.position - target.forward * distance + Vector3.up * height;
            transform.position = Vector3.Lerp(transform.position, wantedPosition, damping * Time.deltaTime);
            transform.LookAt(target);
        }
    }
}
