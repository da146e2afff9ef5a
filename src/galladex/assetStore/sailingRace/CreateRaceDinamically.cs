/*
 * Builds a race course at scene start from saved level data. It picks the level code from the room
 * properties in multiplayer, or otherwise from the shared static value, then finds the saved level
 * file whose "IDX_" code equals it and hands that file's lines to a WebManagement coroutine. Once
 * WebManagement.loginAccessResult leaves OnWorking and reads JobDone, it spawns the start line,
 * the end line and up to eleven buoys from GlobalPlayerData.toCreateDinamicallyRaceLevelData. It
 * then gives the buoy transforms to the RaceGameController on the same object and enables the
 * scripts listed for single player or multiplayer. Any other result, or any mode other than
 * CreateFromFile, leaves the course unbuilt and no scripts enabled.
 */
using System.Collections.Generic;
using galladex.assetStore.sailingRace;
using UnityEngine;

using System.Collections;

using UnityEngine.UI;

namespace galladex.assetStore.sailingRace
{
    public class CreateRaceDinamically : MonoBehaviour
    {
        public bool isMultiplayer = false;
        /// <summary>
        /// Static, so a value set before the scene loads is what single player reads here; in
        /// multiplayer Start overwrites it with the room's level code.
        /// </summary>
        public static int raceLevelCode = 1;

        /// <summary>
        /// Only CreateFromFile builds anything; CreateFromDataBase and every other mode end Start
        /// at once.
        /// </summary>
        public CommonStaticDataAndFunctions.RaceLevelCreationMode raceLevelCreationMode;


        /// <summary>
        /// These are enabled only after the course is spawned and raceBuoyList is set;
        /// scriptsToEnableOnCreatedMultiplayer is used in place of this array when isMultiplayer is
        /// true.
        /// </summary>
        public MonoBehaviour[] scriptsToEnableOnCreated;
        public MonoBehaviour[] scriptsToEnableOnCreatedMultiplayer;

        public GameObject startingLinePrefab;
        public GameObject endLinePrefab;
        public GameObject buoyPrefab;
        public List<Transform> buoyWhereInstantiateList;


        //클라이언트가 room접속을 완료했을 때 불리는 콜백
        void OnJoinedRoom()
        {
            print("***** Joined room *** CreateRaceDinamically ****"
                                                + "room [MPInSceneController] : " + PhotonNetwork.room +
                                                " masterClient.NickName : " + PhotonNetwork.masterClient.NickName +
                                                " isMasterClient : " + PhotonNetwork.isMasterClient +
                                                " name : " + PhotonNetwork.player.NickName +
                                                "\n coutry : " + GlobalPlayerData.playerCountry +
                                                "\n platformCode : " + GlobalPlayerData.platformCode +
                                                "\n avatar : " + GlobalPlayerData.playerAvatar);

    
        }



        IEnumerator Start()
        {

            BBAdMobController.newBannerInstace(true);

            if (isMultiplayer)
            {

                // The RaceGameController on this object is given the same code, so both hold one
                // value.
                raceLevelCode = PhotonCustomProperties.getCurrentRaceLevelCode();
                this.GetComponent<RaceGameController>().raceLevelCode = raceLevelCode;

            }
            else
            {
                this.GetComponent<RaceGameController>().raceLevelCode = raceLevelCode;
            }


            switch (raceLevelCreationMode)
            {

                case CommonStaticDataAndFunctions.RaceLevelCreationMode.CreateFromDataBase:
                    yield break;

                case CommonStaticDataAndFunctions.RaceLevelCreationMode.CreateFromFile:

                    string levelFile = string.Empty;
                    string[] allSavedFiles = CommonStaticDataAndFunctions.getAllSavedCreateRaceLevelFiles("RaceLeveldata");

                    foreach (string item in allSavedFiles)
                    {
                        // The text TextFollowing returns for "IDX_" is parsed as an integer, so it
                        // must be numeric or int.Parse throws. The first file whose number equals
                        // raceLevelCode is taken, and when none matches, levelFile stays empty and
                        // is passed on as is.
                        string textCreateLevelCode = CommonStaticDataAndFunctions.TextFollowing(item, "IDX_");
                        if(int.Parse(textCreateLevelCode) == raceLevelCode)
                        {
                            levelFile = item;
                            break;
                        }
                    }
                    Debug.Log("**************************************************>>>>>> levelFile : " + levelFile + " levelCode : "+raceLevelCode );

                    List<string> levelData = CommonStaticDataAndFunctions.getStringList(levelFile, false);

             
                    // Set to OnWorking before the coroutine starts, so the WaitUntil below cannot
                    // pass on a result left over from an earlier job.
                    WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;
                    yield return StartCoroutine( WebManagement.ie_GetDinamicRaceDataFromFile(levelData));

                    break;

                default:
                    yield break;
            }


            // Waits further if the state is still OnWorking after the coroutine returns; a state
            // that never leaves OnWorking keeps this coroutine suspended.
            yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);


            // Only JobDone builds the course; any other result ends Start with nothing spawned and
            // no scripts enabled.
            if(WebManagement.loginAccessResult == WebManagement.LoginAccessResult.JobDone)
            {
                List<Transform> buoyListTransform = new List<Transform>();

                if (isMultiplayer)
                {
                    // Start and end line triggers are flagged so that RaceControlTrigger sends
                    // their events to the multiplayer controller.
                    GameObject startingBuoy = Instantiate(startingLinePrefab, GlobalPlayerData.toCreateDinamicallyRaceLevelData.starting_buoy_pos, GlobalPlayerData.toCreateDinamicallyRaceLevelData.starting_buoy_rot);
                    startingBuoy.GetComponentInChildren<RaceControlTrigger>().isMultiplayer = true;

                    GameObject endBuoy = Instantiate(endLinePrefab, GlobalPlayerData.toCreateDinamicallyRaceLevelData.end_buoy_pos, GlobalPlayerData.toCreateDinamicallyRaceLevelData.end_buoy_rot);
                    endBuoy.GetComponentInChildren<RaceControlTrigger>().isMultiplayer = true;
                }
                else
                {
                   Instantiate(startingLinePrefab, GlobalPlayerData.toCreateDinamicallyRaceLevelData.starting_buoy_pos, GlobalPlayerData.toCreateDinamicallyRaceLevelData.starting_buoy_rot);

                    Instantiate(endLinePrefab, GlobalPlayerData.toCreateDinamicallyRaceLevelData.end_buoy_pos, GlobalPlayerData.toCreateDinamicallyRaceLevelData.end_buoy_rot);

                }


                // Buoy data is read as eleven slots, so both arrays need at least that many
                // entries, and a slot at Vector3.zero means no buoy. For example, with slots 0, 1
                // and 3 set, buoys named buoyPrefab.name plus 0, 1 and 3 spawn with check numbers
                // 0, 1 and 3, and they land in raceBuoyList at indexes 0 to 2.
                for (int i = 0; i < 11; i++)
                {
                    if(GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[i] != Vector3.zero)
                    {
                        GameObject buoyInstantiateTemp = Instantiate(buoyPrefab, GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[i], GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[i]);
                        buoyInstantiateTemp.name = buoyPrefab.name + i;
                        // The slot index also picks the buoy's minimap sprite, and
                        // RaceControlTrigger uses this check number to index buoyImgList and
                        // buoyDoneList.
                        buoyInstantiateTemp.GetComponentInChildren<RaceControlTrigger>().checkControllNumber = i;
                        buoyInstantiateTemp.GetComponentInChildren<MapMarker>().markerSprite = 
                            buoyInstantiateTemp.GetComponentInChildren<MapMarker>().spriteListForDynamicBuoy[i];

                        // The prefab's MapMarker needs a child at Canvas/Image that has an Image
                        // component; otherwise Find returns null and this line throws.
                        buoyInstantiateTemp.GetComponentInChildren<MapMarker>().transform.Find("Canvas/Image")
                            .GetComponent<Image>().sprite = 
                            buoyInstantiateTemp.GetComponentInChildren<MapMarker>().spriteListForDynamicBuoy[i];

                        if (isMultiplayer)
                        {
                            buoyInstantiateTemp.GetComponentInChildren<RaceControlTrigger>().isMultiplayer = true;
                        }
                                

                        buoyListTransform.Add(buoyInstantiateTemp.transform);

                    }
                   
                }

                
                // Buoys are passed in slot order, with empty slots left out.
                this.GetComponent<RaceGameController>().raceBuoyList = buoyListTransform.ToArray();

                if (isMultiplayer)
                {
                                       
                    foreach (MonoBehaviour item in scriptsToEnableOnCreatedMultiplayer)
                    {
                        item.enabled = true;
                    }
                }
                else
                {
                    foreach (MonoBehaviour item in scriptsToEnableOnCreated)
                    {
                        item.enabled = true;
                    }
                }

            }

            
            yield break;

        }


        void Update()
        {

        }


    }
}
