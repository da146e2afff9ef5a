using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// Single player race: enabled by CreateRaceDinamically once the course exists. Spawns the boat
    /// in use, loads the ghosts, runs the clock and saves the run when every buoy was passed.
    /// </summary>
    public class RaceGameController : MonoBehaviour
    {
        public enum GameEvents
        {
            RaceStarted,
            RaceBuoyPassed,
            RaceEnds
        }

        public int raceLevelCode;
        public Transform[] raceBuoyList;

        public float currentTime;
        public float startTime;
        public bool isRaceStarted = false;

        /// <summary>
        /// Indexed by buoy slot, 0 to 10.
        /// </summary>
        public Image[] buoyImgList;
        /// <summary>
        /// There are eleven slots, as in buoyImgList. RaceEnds compares the count of true entries
        /// with raceBuoyList.Length, so with these 11 slots a course of more buoys can never count
        /// as complete.
        /// </summary>
        public bool[] buoyDoneList = new bool[11];

        public Transform worldBestPlayerDataRoot;

        public Transform toInstatiatePlayerPosition;
        public GameObject PlayerBoat;

        public Text TextCurrentTime;
        public GameObject PanelMessage;
        public Text TextMessage;

        private bool gotGhosts = false;

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, so the ghost download spans frames. If
        /// RaceStarted comes first, gotGhosts is still false and no ghosts replay in that race.
        /// </summary>
        IEnumerator Start()
        {
            PlayerBoat = CommonStaticDataAndFunctions.instatiatePlayerBoat((CommonStaticDataAndFunctions.BoatListType)GlobalPlayerData.currentBoatInUse, toInstatiatePlayerPosition.position, toInstatiatePlayerPosition.rotation);
            Camera.main.GetComponent<NewSmoothFollow>().gotCameraGoToView();

            BBRecordingController recordingController = GetComponent<BBRecordingController>();
            if (recordingController.wantExecuteGhosts)
            {
                // This is set before the request so the wait below cannot end on a result left
                // from an earlier one.
                WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;
                yield return StartCoroutine(WebManagement.ie_GetGhostList(raceLevelCode));
                yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

                if (WebManagement.loginAccessResult == WebManagement.LoginAccessResult.JobDone)
                {
                    yield return StartCoroutine(recordingController.ie_popolateGhostData());
                    gotGhosts = true;
                }
            }
        }

        void Update()
        {
            if (isRaceStarted)
            {
                // This gives the seconds since startTime: startTime 12.5 and Time.time 73.0 show
                // 60.5.
                currentTime = Time.time - startTime;
                TextCurrentTime.text = CommonStaticDataAndFunctions.formatTimeRaceType(currentTime);
            }
        }

        public void gotRaceEvent(GameEvents _event)
        {
            Debug.Log("gotRaceEvent : " + _event + " time : " + currentTime);
            BBRecordingController recordingController = GetComponent<BBRecordingController>();

            switch (_event)
            {
                case GameEvents.RaceStarted:
                    recordingController.executeRecorData = recordingController.wantRecordData;
                    // Ghosts replay only once ie_popolateGhostData has filled their data.
                    recordingController.executeGhostData = recordingController.wantExecuteGhosts && gotGhosts;
                    break;

                case GameEvents.RaceEnds:
                    int buoysPassed = 0;
                    foreach (bool done in buoyDoneList)
                    {
                        if (done) buoysPassed++;
                    }

                    // Only a run with every buoy passed is saved; otherwise recording stops and
                    // nothing is saved.
                    if (buoysPassed == raceBuoyList.Length)
                    {
                        recordingController.executeSaveRecordedData();
                    }
                    else
                    {
                        recordingController.executeRecorData = false;
                        showGenericMessage("Hops! You Missed A Buoy, Race Not Valid...");
                    }
                    break;
            }
        }

        public void showGenericMessage(string _message)
        {
            PanelMessage.SetActive(true);
            TextMessage.text = _message;
        }

        void ButtonClickControll(GameObject _go)
        {
            // Buttons are matched on their GameObject name, so a renamed button does nothing here.
            switch (_go.name)
            {
                case "ButtonEXITGAME":
                    CommonStaticDataAndFunctions.sceneToLoad = "MainMenu";
                    SceneManager.LoadSceneAsync("Loading");
                    break;
            }
        }
    }
}
