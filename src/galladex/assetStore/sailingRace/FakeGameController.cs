/*
 * Spawns the chosen player boat at a marker on start. On the first frame the boat exists, it
 * builds a camera list with the main camera first and the boat's child cameras after it. Two
 * private handlers taking a GameObject either cycle which camera in that list is enabled or tell
 * the main camera's NewSmoothFollow to go to its view.
 */
using UnityEngine;
using galladex.assetStore.sailingRace;

namespace galladex.assetStore.sailingRace 
{
public class FakeGameController : MonoBehaviour 
	{
		public Camera[] cameraList;

		private bool gotCamera  = false;

		public CommonStaticDataAndFunctions.BoatListType playerBoatToInstatiate;
		public Transform toInstatiatePlayerPosition;

		public GameObject PlayerBoat;

		void Start () 
		{
			PlayerBoat = CommonStaticDataAndFunctions.instatiatePlayerBoat(playerBoatToInstatiate, toInstatiatePlayerPosition.position, toInstatiatePlayerPosition.rotation);
		}

		void Update () 
		{
			// Runs once: after the list is built gotCamera stays true, so cameras added to the
			// boat later are not picked up.
			if(!gotCamera)
			{
				if(PlayerBoat)
				{
					Camera mainCamera = Camera.main;
					Camera[] playerBoatCameras = PlayerBoat.GetComponentsInChildren<Camera>();
					int pos = 0;
					cameraList = new Camera[playerBoatCameras.Length +1];
					for(int i = 0; i < cameraList.Length; i++)
					{
						if(i == 0){
							cameraList[i] = mainCamera;
						}else{
							cameraList[i] = playerBoatCameras[pos];
							pos ++;
						}

					}
				
					gotCamera = true;
				}
			}

		}


		private void gotCameraGoToView(GameObject _go)
		{
			cameraList[0].gameObject.GetComponent<NewSmoothFollow>().gotCameraGoToView();
		}

		/// <summary>
		/// Finds the last enabled camera, enables the next one and disables the rest, wrapping from
		/// the last back to the main camera. Example: with three cameras and index 1 enabled, index
		/// 2 becomes the only enabled one.
		/// </summary>
		private void gotCameraChange(GameObject _go)
		{
			int activeCamera = 0;
			for(int i = 0; i < cameraList.Length; i++)
			{
				if(cameraList[i].enabled)
				{
					activeCamera = i;
				}
			}

			if(activeCamera == (cameraList.Length -1))
			{
				for(int i = 0; i < cameraList.Length; i++)
				{
					if(i == 0)
					{
						cameraList[0].enabled = true;
					}
					else
					{
						cameraList[i].enabled = false;
					}
				}
			}
			else
			{
				activeCamera ++;
				cameraList[activeCamera].enabled = true;
				for(int i = 0; i < cameraList.Length; i++)
				{
					if(activeCamera != i)
					{
						cameraList[i].enabled = false;
					}
				}
			}
		}
		
	}
}
