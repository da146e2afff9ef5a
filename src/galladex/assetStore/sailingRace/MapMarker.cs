using UnityEngine;
using UnityEngine.UI;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// Minimap marker of a buoy: shows markerSprite on its Canvas/Image when it wakes.
    /// </summary>
    public class MapMarker : MonoBehaviour
    {
        public Sprite markerSprite;
        public Sprite[] spriteListForDynamicBuoy;

        void Awake()
        {
            transform.Find("Canvas/Image").GetComponent<Image>().sprite = markerSprite;
        }
    }
}
