/*
 * Holds Inspector-set references to sail transforms, a canvas root and UI elements for a player's
 * name, score, avatar, country and platform.
 */
using UnityEngine;

using UnityEngine.UI;

namespace galladex.assetStore.sailingRace{
public class BBGhostController : MonoBehaviour {

	public Transform [] mainSail;
	public Transform spi;
	
	public Text playername;
	public Text score;
	public Image playerAvatar;
	public RawImage playerCountry;
	public RawImage playerPlatform;

	public GameObject canvasRoot;
	
		

}
}
