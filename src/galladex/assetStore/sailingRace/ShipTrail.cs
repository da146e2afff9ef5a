/*
 * Each frame, copies the speed from the root object's SailingControlFinal directly into the
 * attached trail's alpha.
 */
namespace galladex.assetStore.sailingRace
{
using UnityEngine;

[RequireComponent(typeof(ImprovedTrail))]
public class ShipTrail : MonoBehaviour {
	private SailingControlFinal control;
	private ImprovedTrail mTrail;
	
	private void Start() {
		mTrail = GetComponent<ImprovedTrail>();
		control = transform.root.GetComponent<SailingControlFinal>();
	}
	
	private void Update() {
		// If the root has no SailingControlFinal, the trail's alpha is never changed.
		if ( control != null ) {
			mTrail.alpha = control.speedMSec;
		}
	}
	
}
}
