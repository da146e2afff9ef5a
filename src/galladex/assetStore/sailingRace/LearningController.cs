/*
 * Runs a practice scene. Awake spawns the player's current boat at a set spot, Update then gathers
 * the cameras once the boat exists, and the UI handlers switch between those cameras, toggle two
 * guide images, zoom the minimap and leave for the main menu through the Loading scene. Start
 * shows a banner, saves the minimap's default position for the zoom to restore, and after two
 * seconds asks the main camera's NewSmoothFollow to move into view. The camera list is built only
 * once, guarded by gotCamera, with Camera.main first and the boat's child cameras after it.
 */
using System.Collections;
using galladex.assetStore.sailingRace;
using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.UI;

namespace galladex.assetStore.sailingRace
{
    public class LearningController : MonoBehaviour
    {
        public Transform toInstatiatePlayerPosition;
        public GameObject PlayerBoat;
        public CommonStaticDataAndFunctions.BoatListType playerBoatToInstatiate = CommonStaticDataAndFunctions.BoatListType.SailingDinghy;


        public Camera[] cameraList;
        /// <summary>
        /// Set once the camera list has been built, so Update stops rebuilding it.
        /// </summary>
        private bool gotCamera = false;



        public RectTransform miniMapPositionDefault;
        public RectTransform miniMapPositionZoomed;

        private bool isMiniMapZoomed = false;

        /// <summary>
        /// Captured in Start, before any zoom, so gotZoomButton can put the minimap back where it
        /// was.
        /// </summary>
        private Vector3 miniMapPositionDefaultSaved;



        public GameObject CanvasBoat;



        public GameObject imageGuide_1;
        public GameObject imageGuide_2;
        /// <summary>
        /// Choosing a guide's button shows only that guide and hides CanvasBoat; choosing it again
        /// while it is shown closes both guides and brings CanvasBoat back. Any other object name
        /// is ignored.
        /// </summary>
        public void gotViewGuide(GameObject _go)
        {


            switch (_go.name)
            {

                case "ButtonGuide_1":
                    if (imageGuide_1.activeSelf)
                    {
                        imageGuide_1.SetActive(false);
                        imageGuide_2.SetActive(false);
                        CanvasBoat.SetActive (true);
                    }
                    else
                    {
                        imageGuide_1.SetActive(true);
                        imageGuide_2.SetActive(false);
                        CanvasBoat.SetActive(false);
                    }
                    break;


                case "ButtonGuide_2":
                    if (imageGuide_2.activeSelf)
                    {
                        imageGuide_1.SetActive(false);
                        imageGuide_2.SetActive(false);
                        CanvasBoat.SetActive (true);
                    }
                    else
                    {
                        imageGuide_1.SetActive(false);
                        imageGuide_2.SetActive(true);
                        CanvasBoat.SetActive(false);
                    }
                    break;


            }

        }




        void ButtonClickControll(GameObject _go)
        {

            switch (_go.name)
            {

                case "ButtonEXITGAME":
                    CommonStaticDataAndFunctions.sceneToLoad = "MainMenu";
                    SceneManager.LoadSceneAsync("Loading");
                    break;


            }
        }





        protected void Awake()
        {
           // The stored boat number is cast straight to BoatListType, so its numbering must follow
           // the order of that enum.
           playerBoatToInstatiate = (CommonStaticDataAndFunctions.BoatListType)GlobalPlayerData.currentBoatInUse;

            // Awake runs before Start and Update, so PlayerBoat is assigned before Update tries to
            // build the camera list.
            PlayerBoat = CommonStaticDataAndFunctions.instatiatePlayerBoat(playerBoatToInstatiate, toInstatiatePlayerPosition.position, toInstatiatePlayerPosition.rotation);

        }


        // Use this for initialization
        IEnumerator Start()
        {
            BBAdMobController.newBannerInstace(true);


            miniMapPositionDefaultSaved = miniMapPositionDefault.position;


            // Update keeps running during this wait, which gives it frames to fill cameraList
            // before cameraList[0] is used.
            yield return new WaitForSeconds(2);

            gotCameraGoToView();
        }




        // Update is called once per frame
        void Update()
        {
            if (!gotCamera)
            {
                if (PlayerBoat)
                {
                    Camera cameraMain = Camera.main;
                    Camera[] tempCameraList = PlayerBoat.GetComponentsInChildren<Camera>();

                    int boatCameraIndex = 0;

                    // One extra slot holds Camera.main at index 0. For example, a boat with two
                    // child cameras gives a list of three: the main camera, then the two boat
                    // cameras in GetComponentsInChildren order.
                    cameraList = new Camera[tempCameraList.Length + 1];

                    for (int i = 0; i < cameraList.Length; i++)
                    {

                        if (i == 0)
                        {
                            cameraList[i] = cameraMain;
                        }
                        else
                        {
                            cameraList[i] = tempCameraList[boatCameraIndex];
                            boatCameraIndex++;
                        }


                    }



                    gotCamera = true;
                }
            }


        }


        void gotCameraGoToView(GameObject _go = null)
        {
            // cameraList[0] must carry a NewSmoothFollow; once Update has built the list, that
            // entry is Camera.main.
            cameraList[0].gameObject.GetComponent<NewSmoothFollow>().gotCameraGoToView();
        }

        void gotCameraChange(GameObject _go)
        {
            // The last enabled camera in the list counts as current, and the index stays 0 if none
            // is enabled.
            int currentCameraIndex = 0;
            for (int i = 0; i < cameraList.Length; i++)
            {

                if (cameraList[i].enabled)
                {
                    currentCameraIndex = i;
                }

            }

            // Cycles forward and wraps around. With three cameras and index 1 on, index 2 is
            // enabled and the others disabled; from index 2, only the main camera at index 0 is
            // left on.
            if (currentCameraIndex == (cameraList.Length - 1))
            {
                for (int i = 0; i < cameraList.Length; i++)
                {
                    if (i == 0)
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

                currentCameraIndex++;

                cameraList[currentCameraIndex].enabled = true;
                for (int i = 0; i < cameraList.Length; i++)
                {
                    if (currentCameraIndex != i)
                    {
                        cameraList[i].enabled = false;
                    }


                }


            }

        }



        void gotZoomButton(GameObject _go)
        {
            if (isMiniMapZoomed)
            {

                miniMapPositionDefault.position = miniMapPositionDefaultSaved;
                // Only the position comes from the value saved in Start; the unzoomed scale is
                // always set to 0.8.
                miniMapPositionDefault.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                isMiniMapZoomed = false;
            }
            else
            {

                miniMapPositionDefault.position = miniMapPositionZoomed.position;
                miniMapPositionDefault.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                isMiniMapZoomed = true;
            }
        }
    }
}
