using UnityEngine;
using UnityEngine.UI;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// Online race: enabled by CreateRaceDinamically once the course exists. Spawns the local
    /// player's networked boat, runs the clock and, at the end line, shows the player's time and
    /// arrival order, kept in the room so the next finisher gets the next place.
    /// </summary>
    public class MultiplayerControllerOnScene : Photon.PunBehaviour
    {
        public float startTime;
        public bool isRaceStarted = false;
        public float currentTime;

        [HeaderAttribute("Must Be In Boat Code Order")]
        public GameObject[] playerPrefabOrderedByCode;
        public Transform toInstatiatePlayerPosition;
        public GameObject PlayerBoat;

        public Text TextCurrentTime;

        void Start()
        {
            PlayerBoat = PhotonNetwork.Instantiate(playerPrefabOrderedByCode[GlobalPlayerData.currentBoatInUse].name, toInstatiatePlayerPosition.position, toInstatiatePlayerPosition.rotation, 0);
            Camera.main.GetComponent<NewSmoothFollow>().gotCameraGoToView();
        }

        void Update()
        {
            if (isRaceStarted)
            {
                currentTime = Time.time - startTime;
                TextCurrentTime.text = CommonStaticDataAndFunctions.formatTimeRaceType(currentTime);
            }
        }

        public void gotRaceEvent(RaceGameController.GameEvents _event, PhotonPlayer _player, int _buoyNumber)
        {
            Debug.Log("gotRaceEvent : " + _event + " player : " + _player.NickName + " buoy : " + _buoyNumber);

            switch (_event)
            {
                case RaceGameController.GameEvents.RaceEnds:
                    object lastArrival = PhotonNetwork.room.CustomProperties[PhotonCustomProperties.ArrivalOrder];
                    int arrivalOrder = (lastArrival == null) ? 1 : (int)lastArrival + 1;
                    PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { PhotonCustomProperties.ArrivalOrder, arrivalOrder } });

                    GetComponent<RaceGameController>().showGenericMessage(_player.NickName + " Your Time : " + CommonStaticDataAndFunctions.formatTimeRaceType(currentTime) + " Arrival Order : " + arrivalOrder);
                    break;
            }
        }
    }
}
