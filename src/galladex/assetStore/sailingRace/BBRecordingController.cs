/*
 * Records the player's boat every physics step as text lines, saves and uploads them when a race
 * ends, and replays downloaded recordings as ghost boats. FixedUpdate first waits for an object
 * tagged Player and then does two independent jobs: while executeRecorData is set it appends one
 * line per step to recordedData, and while executeGhostData is set it advances every ghost by one
 * stored line. ie_popolateGhostData must run to completion before ghost playback starts, because
 * it is the only place that fills ghostDataList. executeSaveRecordedData ends recording, writes
 * the lines to a file, uploads it and registers the race result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace galladex.assetStore.sailingRace
{
    public class BBRecordingController : MonoBehaviour
    {
        /// <summary>
        /// Stays null until ie_popolateGhostData runs; holds one entry per element of
        /// GlobalPlayerData.ghostDataList, in the same order.
        /// </summary>
        GhostData[] ghostDataList;
        /// <summary>
        /// Indexed by ghost position in the list, so it needs at least as many entries as there are
        /// ghosts to load.
        /// </summary>
        public Transform[] ghostsDataOnScreenCanvas;
        /// <summary>
        /// Ghost x is spawned at ghostsStartingPoint[x], so this array also needs one entry per
        /// ghost.
        /// </summary>
        public Transform[] ghostsStartingPoint;
        [HideInInspector] public bool executeGhostData = false;
        /// <summary>
        /// Recordings with more lines than this are not saved. For example, a limit of 12000 still
        /// saves 12000 lines but rejects 12001.
        /// </summary>
        public int currentRaceMaxLineToRecord = 12000;
        /// <summary>
        /// A ghost's _boatCode is used directly as the index into this array, so prefab n must
        /// belong to boat code n.
        /// </summary>
        [HeaderAttribute("Must Be In Boat Code Order")]
        public GameObject[] ghostPlayerPrefabOrderedByCode;

        /// <summary>
        /// Each entry has the form position#rotation#boomLocalRotation#spinnakerFlag@, built with
        /// Unity's ToString formats and read back by ie_popolateGhostData.
        /// </summary>
        [HideInInspector] public List<string> recordedData = new List<string>();
        public Transform playerToRecord;
        [HideInInspector] public bool executeRecorData = false;
        int frameCounterRecord = 0;
        Vector3[] _tempPlayerPOS;
        Quaternion[] _tempPlayerROT;
        float boomROT;
        bool isSpiOn = false;
        public SailingControlFinal sailingControlFinal;

        public bool wantRecordData;
        public bool wantExecuteGhosts;


        public Slider SliderLoadingGhosts;


        IEnumerator Start()
        {

            yield break;
        }



        void FixedUpdate()
        {
            // Until a Player-tagged object exists, each step only searches for it and returns, so
            // nothing is recorded or replayed on the step where it is found.
            if (playerToRecord == null)
            {
                GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
                if (playerObj)
                {
                    playerToRecord = playerObj.transform;
                    sailingControlFinal = playerObj.GetComponent<SailingControlFinal>();
                }
                return;
            }

            if (executeRecorData)
            {
                // The '#' and '@' separators must match what ie_popolateGhostData trims and splits
                // on. The four fields are read back by index in this order.
                string _tempLine = playerToRecord.position.ToString() + "#" + playerToRecord.rotation.ToString() + "#" +
                    sailingControlFinal.MainSailTransform[0].localRotation.ToString() + "#" + sailingControlFinal.spinnekerData.isSpiUp.ToString() + "@";

                recordedData.Add(_tempLine);

            }
            if (executeGhostData)
            {
                // Throws if executeGhostData is set before ie_popolateGhostData has assigned
                // ghostDataList.
                foreach (GhostData _item in ghostDataList)
                {
                    // A finished ghost is no longer updated, so it keeps the last pose it reached.
                    if (_item.doneLines < _item.totalLines)
                    {
                        // Position jumps straight to the recorded sample, because one line was
                        // captured per fixed step.
                        _item.instantiatedGhost.transform.position = _item.ghostPOS[_item.doneLines];
                        // Rotation only moves part of the way toward the sample each step, using
                        // Time.deltaTime as the Slerp fraction, so the ghost turns more smoothly
                        // than the recording.
                        _item.instantiatedGhost.transform.rotation = Quaternion.Slerp(_item.instantiatedGhost.transform.rotation, _item.ghostROT[_item.doneLines], Time.deltaTime);
                        _item.MainSailTop.localRotation = Quaternion.Slerp(_item.MainSailTop.localRotation, _item.boomROT[_item.doneLines], Time.deltaTime);
                        _item.SpinnekerTop.gameObject.SetActive(_item.spiUp[_item.doneLines]);
                        _item.doneLines++;
                    }
                }

            }

        }


        public void executeSaveRecordedData()
        {
            // Recording stops before the save coroutine starts, so the list cannot grow while it
            // is checked and written.
            executeRecorData = false;
            // The race's current time is passed as the score, and the arrival order is always 1
            // from this call.
            StartCoroutine(ie_executeSaveRecordedData(GetComponent<RaceGameController>().currentTime, 1));
        }

        IEnumerator ie_executeSaveRecordedData(float score,int arrivaOrder)
        {

            Debug.Log("------->> ie_executeSaveRecordedData recordedData : " + recordedData.Count);
            // Oversized recordings end the coroutine here, before the file is written, the upload
            // runs or the race is marked done.
            if (recordedData.Count > currentRaceMaxLineToRecord)
            {
                yield break;
            }
            string _fileName = SceneManager.GetActiveScene().name + "_" + GlobalPlayerData.uniqueID + "_" + GetComponent<RaceGameController>().raceLevelCode;

            // The recording must have more than 100 lines: 100 lines is discarded, 101 lines is
            // saved.
            if (recordedData.Count > 100)
            {
                CommonStaticDataAndFunctions.saveStringList(recordedData, _fileName);
            }
            else
            {
                yield break;
            }
            
            yield return new WaitForSeconds(1f);

            Debug.Log("----1--->> ie_executeSaveRecordedData recordedData : " + recordedData.Count);

            // Uploads the file stored under persistentDataPath with the same name that was passed
            // to saveStringList.
            yield return StartCoroutine(CommonStaticDataAndFunctions.UploadFile(Application.persistentDataPath + "/" + _fileName, _fileName));
            Debug.Log("----2--->> ie_executeSaveRecordedData recordedData : " + recordedData.Count);
            //--SET UP WEB
            WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;
            
            // The result is set to OnWorking just before this call, so the WaitUntil below does
            // not end early on a value left over from an earlier request.
            yield return StartCoroutine(WebManagement.ie_InsertRace(GetComponent<RaceGameController>().raceLevelCode,score,arrivaOrder,_fileName, SceneManager.GetActiveScene().name,GlobalPlayerData.currentBoatInUse));

            Debug.Log("----3--->> ie_executeSaveRecordedData recordedData : " + recordedData.Count);

            // Blocks until loginAccessResult leaves OnWorking. If nothing changes it, the success
            // message never appears and the race is never marked done.
            yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

            Debug.Log("----4--->> ie_executeSaveRecordedData recordedData : " + recordedData.Count);


            GetComponent<RaceGameController>().showGenericMessage("Good Job, Race Successfully Completed...");
            // This is only reached after a save, an upload and a race insert, so races rejected by
            // the line checks are not marked done.
            CommonStaticDataAndFunctions.setRaceDone(GetComponent<RaceGameController>().raceLevelCode);



        }




        /// <summary>
        /// The ghosts are loaded one at a time, and each loaded ghost spawns its boat and fills its
        /// labels before the next download starts.
        /// </summary>
        public IEnumerator ie_popolateGhostData()
        {
            bool gotBest = false;
            ghostDataList = new GhostData[GlobalPlayerData.ghostDataList.Count];
            SliderLoadingGhosts.minValue = 0;
            SliderLoadingGhosts.maxValue = GlobalPlayerData.ghostDataList.Count;
            for (int x = 0; x < GlobalPlayerData.ghostDataList.Count; x++)
            {
                // The slider is set before each load, so during the loop it only reaches count
                // minus one. It is hidden one second after the loop ends.
                SliderLoadingGhosts.value = x;
                Debug.Log("------->> ghostDataList : " + GlobalPlayerData.ghostDataList[x]._name);
                // The flag is cleared before the request so the WaitUntil below waits for this
                // download and not a previous one.
                CommonStaticDataAndFunctions.executedRequest = false;
                yield return StartCoroutine(CommonStaticDataAndFunctions.getPlayerData(GlobalPlayerData.ghostDataList[x]._fileName));
                yield return new WaitUntil(() => CommonStaticDataAndFunctions.executedRequest == true);
                List<string> _gostDataL = CommonStaticDataAndFunctions.getStringList(GlobalPlayerData.ghostDataList[x]._fileName,true);
                GhostData _tempGD = new GhostData();

                _tempGD.totalLines = _gostDataL.Count;
                _tempGD.ghostPOS = new Vector3[_tempGD.totalLines];
                _tempGD.ghostROT = new Quaternion[_tempGD.totalLines];
                _tempGD.boomROT = new Quaternion[_tempGD.totalLines];
                _tempGD.spiUp = new bool[_tempGD.totalLines];
                for (int i = 0; i < _tempGD.totalLines; i++)
                {
                    // Lines shorter than five characters are skipped, and their samples keep the
                    // arrays' default values.
                    if(_gostDataL[i].Length < 5)
                    {
                        continue;
                    }
                    _gostDataL[i] = _gostDataL[i].TrimEnd('@');
                    string[] _tempL = _gostDataL[i].Split('#');
                    _tempGD.ghostPOS[i] = CommonStaticDataAndFunctions.StringToVector3(_tempL[0]);
                    _tempGD.ghostROT[i] = CommonStaticDataAndFunctions.StringToQuaternion(_tempL[1]);
                    _tempGD.boomROT[i] = CommonStaticDataAndFunctions.StringToQuaternion(_tempL[2]);
                    // bool.Parse accepts the "True" and "False" text that bool.ToString wrote
                    // during recording.
                    _tempGD.spiUp[i] = bool.Parse(_tempL[3]);
                }
                _tempGD.instantiatedGhost = Instantiate(ghostPlayerPrefabOrderedByCode[GlobalPlayerData.ghostDataList[x]._boatCode], ghostsStartingPoint[x].position, ghostsStartingPoint[x].rotation);
                _tempGD.MainSailTop = _tempGD.instantiatedGhost.transform.Find("mainSail");
                _tempGD.SpinnekerTop = _tempGD.instantiatedGhost.transform.Find("spiRoor");
                _tempGD.instantiatedGhost.transform.Find("Canvas/ImageBG/ImagePlayer").GetComponent<Image>().sprite = GlobalPlayerData.ghostDataList[x]._avatar;
                _tempGD.instantiatedGhost.transform.Find("Canvas/ImageBG/RawImageCountry").GetComponent<RawImage>().texture = GlobalPlayerData.ghostDataList[x]._country;
                _tempGD.instantiatedGhost.transform.Find("Canvas/ImageBG/TextPlayerName").GetComponent<Text>().text = GlobalPlayerData.ghostDataList[x]._name;

                _tempGD.instantiatedGhost.transform.Find("Canvas/ImageBG/TextPlayeScore").GetComponent<Text>().text = CommonStaticDataAndFunctions.formatTimeRaceType(GlobalPlayerData.ghostDataList[x]._score);
                _tempGD.instantiatedGhost.transform.Find("Canvas/ImageBG/RawImagePlatform").GetComponent<RawImage>().texture = CommonStaticDataAndFunctions.getPlatfomImage(GlobalPlayerData.ghostDataList[x]._platformCode);

                ghostsDataOnScreenCanvas[x].gameObject.SetActive(true);
                ghostsDataOnScreenCanvas[x].Find("PlayerImage").GetComponent<Image>().sprite = GlobalPlayerData.ghostDataList[x]._avatar;
                ghostsDataOnScreenCanvas[x].Find("RawImageCountry").GetComponent<RawImage>().texture = GlobalPlayerData.ghostDataList[x]._country;
                ghostsDataOnScreenCanvas[x].Find("RawImagePlatform").GetComponent<RawImage>().texture = CommonStaticDataAndFunctions.getPlatfomImage(GlobalPlayerData.ghostDataList[x]._platformCode);
                ghostsDataOnScreenCanvas[x].Find("TextPlayerName").GetComponent<Text>().text = GlobalPlayerData.ghostDataList[x]._name;
                ghostsDataOnScreenCanvas[x].Find("TextPlayerName (1)").GetComponent<Text>().text = (x+1).ToString() + ")";

                ghostDataList[x] = _tempGD;
                // The first entry fills the world-best panel, so the list is expected to arrive
                // ordered best first.
                if (x == 0)
                {
                    gotBest = true;
                    GetComponent<RaceGameController>().worldBestPlayerDataRoot.Find("ImageWorldBestCountry").GetComponent<RawImage>().texture = GlobalPlayerData.ghostDataList[x]._country;
                    GetComponent<RaceGameController>().worldBestPlayerDataRoot.Find("ImageWorldBestPlayer").GetComponent<Image>().sprite = GlobalPlayerData.ghostDataList[x]._avatar;
                    GetComponent<RaceGameController>().worldBestPlayerDataRoot.Find("TextCurrentPlayerBestTime").GetComponent<Text>().text = CommonStaticDataAndFunctions.formatTimeRaceType(GlobalPlayerData.ghostDataList[x]._score);
                    GetComponent<RaceGameController>().worldBestPlayerDataRoot.Find("TextWorldBestName").GetComponent<Text>().text = GlobalPlayerData.ghostDataList[x]._name;
                }

            }
            // This is false only when the ghost list is empty, in which case the world-best panel
            // is hidden.
            if(gotBest == false)
            {
                GetComponent<RaceGameController>().worldBestPlayerDataRoot.gameObject.SetActive( false);
            }
            yield return new WaitForSeconds(1);
            SliderLoadingGhosts.gameObject.SetActive(false);
            yield break;
        }







        /// <summary>
        /// Holds one ghost's parsed recording along with its spawned objects. doneLines is the
        /// playback cursor into the parallel arrays, which are all totalLines long.
        /// </summary>
        public class GhostData
        {
            public Vector3[] ghostPOS;
            public Quaternion[] ghostROT;
            public Quaternion[] boomROT;
            public bool[] spiUp;
            public int totalLines = 0;
            /// <summary>
            /// FixedUpdate advances this by one per step until it equals totalLines.
            /// </summary>
            public int doneLines = 0;
            public GameObject instantiatedGhost;
            public Transform MainSailTop;
            public Transform SpinnekerTop;
        }



    }

}
