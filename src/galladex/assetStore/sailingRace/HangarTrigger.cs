/*
 * While a collider stays in this trigger, reports this object to the hangar controller on every
 * physics step.
 */
using UnityEngine;

namespace galladex.assetStore.sailingRace{
public class HangarTrigger : MonoBehaviour {
	public HangarGetBoatController hangarGetHeliController;


	void OnTriggerStay(Collider other){
		
		hangarGetHeliController.camTrigger(this.gameObject);
		
	}

}
}
