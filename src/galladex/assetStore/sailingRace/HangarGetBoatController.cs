/*
 * Drives the boat shop: arrow buttons pan the camera along X, trigger boxes named Cube_0 to Cube_4
 * report which boat is in view, and the panel shows that boat's name and price and whether to buy
 * or select it. Buying a boat, choosing one and adding coins each set WebManagement's shared
 * result to OnWorking, run a WebManagement coroutine, and wait for the result to change before
 * reacting. A successful purchase or boat change disables every button, waits six seconds and
 * reloads scene 0 with the player marked logged out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace galladex.assetStore.sailingRace{

public class HangarGetBoatController : MonoBehaviour {
		
	public GameObject PanelMainView;
	public GameObject PanelGetCoins;

	public enum MoveTo{
		Stop,
		DX,
		SX
	}
	
	public GameObject[] ToHideOnPaidVersion;

	public GameObject[] toHideOnNotInAppPurchase;
	public GameObject[] toShowOnUseAdMob;

	public Transform cam;
	MoveTo moveTo;
	float posX;

	public Text buttGetIt, textObjectPrice;
	public Image currentInUse;
	
	public Text TextPlayerCoins;
	public Text TextPlayerCoinsOnGetCoinPanel;
	public Text TextMessageOnGetCoinsPanel;
	public Text TextMessageOnMainPanel;

	/// <summary>
	/// Starts at 1, but Start resets it to 0. It indexes objectToGetName, objectPrice and
	/// objectPriceValue, so those arrays need an entry for each trigger index from 0 to 4.
	/// </summary>
	int objectSelected =1;

	/// <summary>
	/// x is the left limit and y the right limit for the camera's X position.
	/// </summary>
	public Vector2 minMaxCamXPos;
	
	public string[] objectToGetName;
	public string[] objectPrice;
	public float[] objectPriceValue;

	public GameObject buttonBuy;
	public GameObject buttonSelectToUse;


	public void gotButtonOnMainPanel(GameObject _go){

		switch(_go.name){
			case "ButtonGetCoins":
				PanelGetCoins.SetActive(true);
				PanelMainView.SetActive(false);
				
				TextPlayerCoinsOnGetCoinPanel.text = CommonStaticDataAndFunctions.getCashValueFromFloat(GlobalPlayerData.playerCoins);
				break;
			case "ButtonExitOnMainPanel":
				SceneManager.LoadScene(0);
				break;
			case "ButtonBuyBoat":
				// Checks only the local balance. For example, 1500 coins against a 2000 price
				// shows the message and sends nothing.
				if(GlobalPlayerData.playerCoins >= objectPriceValue[objectSelected]){
					// Disabled first so that a second tap can't start another purchase while the
					// request runs.
					_go.GetComponent<Button>().interactable = false;

					StartCoroutine(BuyBoat(objectSelected,objectPriceValue[objectSelected]));
				}
				else
					TextMessageOnMainPanel.text = "Hops! Not Enough Coins To Buy This Boat...";
			
				break;
	
		}

	}

	/// <summary>
	/// Awake runs before Start, so these objects are shown or hidden before the first frame,
	/// whatever their state in the scene.
	/// </summary>
	void Awake(){
		for(int i=0;i<toShowOnUseAdMob.Length;i++){
			toShowOnUseAdMob[i].SetActive(true);
		}

		for(int i=0;i<toHideOnNotInAppPurchase.Length;i++){
			toHideOnNotInAppPurchase[i].SetActive(false);
		}
	}

	void Start () {
		posX  = cam.position.x;

		TextPlayerCoins.text = CommonStaticDataAndFunctions.getCashValueFromFloat(GlobalPlayerData.playerCoins);
			
		buttGetIt.text = objectToGetName[0];
		textObjectPrice.text = objectPrice[0];
		// Boat 0 stays selected until a trigger reports another one.
		objectSelected = 0;
		setButtonBuy(0);
		setImageInUse(0);
	}
	
	void Update () {

		switch(moveTo){
			case MoveTo.Stop:

				break;
			case MoveTo.DX:
				// Moves 0.25 per frame, so the speed depends on frame rate. The limit is checked
				// before the step, so with a limit of 10 and posX at 9.9, the camera stops at
				// 10.15.
				if(posX < minMaxCamXPos.y){ 

				posX += 0.25f;
				}
				break;
			case MoveTo.SX:
				if(posX > minMaxCamXPos.x){ 

				posX -= 0.25f;
				}
				break;
		}
		// The position is written every frame, even when stopped, which holds the camera at posX.
		cam.position = new Vector3(posX,cam.position.y,cam.position.z);
	}

	public void gotBoatChoice(){
		StartCoroutine(ie_gotBoatChoice(objectSelected));
	}

	IEnumerator ie_gotBoatChoice(int boatIdx){
		// Set before the request starts so the WaitUntil below can't pass on a result left over
		// from an earlier request.
		WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;

		yield return StartCoroutine(WebManagement.ie_updateBoatInUse(boatIdx));
		
		yield return new WaitUntil(()=> WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);
		
		if(WebManagement.loginAccessResult == WebManagement.LoginAccessResult.JobDone){
			
			TextMessageOnMainPanel.text = "Set Your Boat SUCCESS! Reloading Please Wait...";
			
			Button [] allButt = FindObjectsOfType<Button>();
			foreach(Button  a in allButt){
				a.interactable = false;
			}
			yield return new WaitForSeconds(6f);
			GlobalPlayerData.loggedIn = false;
			SceneManager.LoadScene(0);

		}
		else{
			TextMessageOnMainPanel.text = "Hops! Set Boat FAIL!";
		}


	}
	
	public void gotStopButtonDown(){
		moveTo = MoveTo.Stop;
	}

	public void gotDXButtonDown(){
		moveTo = MoveTo.DX;
	}

	public void gotSXButtonDown(){
		moveTo = MoveTo.SX;
	}

	/// <summary>
	/// Names other than Cube_0 to Cube_4 are ignored and leave the current selection unchanged.
	/// </summary>
	public void camTrigger(GameObject _go){
		switch(_go.name){
			case "Cube_0":
				buttGetIt.text = objectToGetName[0];
				textObjectPrice.text = objectPrice[0];
				objectSelected =0;
				setButtonBuy(0);
				setImageInUse(0);
				break;
			case "Cube_1":
				buttGetIt.text = objectToGetName[1];
				textObjectPrice.text = objectPrice[1];
				objectSelected =1;
				setButtonBuy(1);
				setImageInUse(1);
				break;
			case "Cube_2":
				buttGetIt.text = objectToGetName[2];
				textObjectPrice.text = objectPrice[2];
				objectSelected =2;
				setButtonBuy(2);
				setImageInUse(2);
				break;
			case "Cube_3":
				buttGetIt.text = objectToGetName[3];
				textObjectPrice.text = objectPrice[3];
				objectSelected =3;
				setButtonBuy(3);
				setImageInUse(3);
				break;

			case "Cube_4":
				buttGetIt.text = objectToGetName[4];
				textObjectPrice.text = objectPrice[4];
				objectSelected =4;
				setButtonBuy(4);
				setImageInUse(4);
				break;
			

		}
	}

	void setImageInUse(int idx){
		if(GlobalPlayerData.currentBoatInUse == idx){
			currentInUse.color = Color.green;
		}
		else{
			currentInUse.color = Color.red;
		}

	}
	void setButtonBuy(int idx){

		// An entry of 1 means the boat can be selected rather than bought; any other value shows
		// the buy button.
		if(GlobalPlayerData.boatCodeList[idx] == 1){
			buttonBuy.SetActive(false);
			buttonSelectToUse.SetActive(true);
		}
		else{
			buttonBuy.SetActive(true);
			buttonSelectToUse.SetActive(false);
		}
	}

	IEnumerator BuyBoat(int boatCode, float price){
		// The new balance is computed here and sent to the server; playerCoins is not changed
		// locally before the reload.
		float newVal = GlobalPlayerData.playerCoins - price;

		WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;

		yield return StartCoroutine(WebManagement.ie_executePlayerBoughtBoat(boatCode,newVal));
		
		yield return new WaitUntil(()=> WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);
		
		if(WebManagement.loginAccessResult == WebManagement.LoginAccessResult.JobDone){
			
			TextMessageOnMainPanel.text = "Bought Boat SUCCESS! Reloading Please Wait...";
			
			Button [] allButt = FindObjectsOfType<Button>();
			foreach(Button  a in allButt){
				a.interactable = false;
			}
			yield return new WaitForSeconds(6f);
			GlobalPlayerData.loggedIn = false;
			SceneManager.LoadScene(0);

		}
		else{
			TextMessageOnMainPanel.text = "Hops! Bought Boat FAIL!";
		}

	}

	public void gotButtonOnGetCoinsPanel(GameObject _go){
		switch(_go.name){
			case "ButtonGetCoinsForFree":
				// Adds a fixed 20000 coins through addCoins.
				StartCoroutine(addCoins(20000f));

				break;
			case "ButtonExit":
				PanelGetCoins.SetActive(false);
				PanelMainView.SetActive(true);
				break;
			case "ButtonGetCoinsByRewardedVideo":
				StartCoroutine(_addCoins(_go));
			break;

		}
	}

	

	IEnumerator _addCoins(GameObject _go){
		float coinsBeforeVideo = GlobalPlayerData.playerCoins;
		yield return StartCoroutine(FindObjectOfType<BBAdMobController>().showRewardesVideoNotStatic(_go.GetComponent<Button>()));
		// Success is inferred only from the balance changing while the ad coroutine ran; unchanged
		// coins count as failure.
		if(coinsBeforeVideo == GlobalPlayerData.playerCoins){
			GameObject.Find("TextMessageOnGetCoinsPanel").GetComponent<Text>().text = "Hops! Some Problem Adding Coins...";
		}
		else{
				GameObject.Find("TextMessageOnGetCoinsPanel").GetComponent<Text>().text = "Your Current Coins : "+CommonStaticDataAndFunctions.getCashValueFromFloat(GlobalPlayerData.playerCoins);
				GameObject.Find("TextCurrentPlayerCoins").GetComponent<Text>().text = CommonStaticDataAndFunctions.getCashValueFromFloat(GlobalPlayerData.playerCoins);
				TextPlayerCoins.text = CommonStaticDataAndFunctions.getCashValueFromFloat(GlobalPlayerData.playerCoins);
	
		}

	}
		
		
	IEnumerator addCoins(float val){
		// For example, 5000 coins plus 20000 sends 25000 as the new total, not the amount added.
		float newVal = GlobalPlayerData.playerCoins + val;

		WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;

		yield return StartCoroutine(WebManagement.ie_addCoins(newVal));
		
		yield return new WaitUntil(()=> WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);
		
		if(WebManagement.loginAccessResult == WebManagement.LoginAccessResult.JobDone){
			
			TextMessageOnGetCoinsPanel.text = "Added Coins SUCCESS!";
			// Local coins change only after the server reports JobDone, so a failed request leaves
			// playerCoins as it was.
			GlobalPlayerData.playerCoins = newVal;
		}
		else{
			TextMessageOnGetCoinsPanel.text = "Hops! Added Coins FAIL!";
		}
		yield return new WaitForEndOfFrame();
	}



	

}
}
