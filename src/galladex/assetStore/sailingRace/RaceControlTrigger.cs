/*
 * Turns a course line or buoy into a trigger that reacts when an object tagged Player enters it.
 * The start line records the start time and raises RaceStarted, a buoy turns its entry in
 * buoyImgList green and sets its flag in buoyDoneList, and the end line clears isRaceStarted and
 * raises RaceEnds. In multiplayer the start, end and buoy events go to
 * MultiplayerControllerOnScene along with the PhotonView owner of the entering object's root; in
 * single player the start and end go to RaceGameController. After its first Player entry each
 * trigger destroys its own GameObject, so it fires at most once.
 */
using UnityEngine;
using galladex.assetStore.sailingRace;


namespace galladex.assetStore.sailingRace
{
    public class RaceControlTrigger : MonoBehaviour
    {

        public enum CheckControllType
        {
            StartLine,
            EndLine,
            BuoyLine
        }
        public CheckControllType checkControllType;
        /// <summary>
        /// For buoys, this is the index into buoyImgList and buoyDoneList and the number sent with
        /// RaceBuoyPassed; the start and end lines send 0 instead.
        /// </summary>
        public int checkControllNumber;



        RaceGameController raceGameController;

        MultiplayerControllerOnScene multiplayerControllerOnScene;

        /// <summary>
        /// Set right after instantiation for multiplayer courses; both controllers are looked up in
        /// Start whatever its value.
        /// </summary>
        public bool isMultiplayer = false;
        // Use this for initialization
        void Start()
        {
            // Both components are read from the same object tagged GameController, and buoys use
            // raceGameController even in multiplayer.
            raceGameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<RaceGameController>();
            multiplayerControllerOnScene = GameObject.FindGameObjectWithTag("GameController").GetComponent<MultiplayerControllerOnScene>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnTriggerEnter(Collider other)
        {

            switch (checkControllType)
            {
                case CheckControllType.StartLine:
                    // Only colliders on objects tagged Player count; in multiplayer the PhotonView
                    // is read from the collider's root object.
                    if (other.gameObject.tag == "Player")
                    {

                        if (isMultiplayer)
                        {
                            multiplayerControllerOnScene.startTime = Time.time;
                            multiplayerControllerOnScene.isRaceStarted = true;

                            multiplayerControllerOnScene
                                  .gotRaceEvent(RaceGameController.GameEvents.RaceStarted
                                  , other.transform.root.gameObject.GetComponent<PhotonView>().owner, 0);




                            // Destroying the whole object removes the trigger after its first use,
                            // so later entries cannot reset the start time.
                            Destroy(this.gameObject);

                        }
                        else
                        {

                            raceGameController.startTime = Time.time;
                            raceGameController.isRaceStarted = true;

                            raceGameController
                                  .gotRaceEvent(RaceGameController.GameEvents.RaceStarted);




                            Destroy(this.gameObject);

                        }

                    }
                    break;

                case CheckControllType.BuoyLine:
                    if (other.gameObject.tag == "Player")
                    {
                        if (isMultiplayer)
                        {

                            multiplayerControllerOnScene.gotRaceEvent
                                         (RaceGameController.GameEvents.RaceBuoyPassed,
                                         other.transform.root.gameObject
                                         .GetComponent<PhotonView>().owner,
                                         checkControllNumber);

                            // Buoy progress is marked on the local RaceGameController in both
                            // modes.
                            raceGameController.buoyImgList[checkControllNumber].color = Color.green;
                            raceGameController.buoyDoneList[checkControllNumber] = true;

                            Destroy(this.gameObject);
                        }
                        else
                        {

                            raceGameController.buoyImgList[checkControllNumber].color = Color.green;
                            raceGameController.buoyDoneList[checkControllNumber] = true;

                            Destroy(this.gameObject);
                        }

                    }

                    break;
                case CheckControllType.EndLine:
                    if (other.gameObject.tag == "Player")
                    {
                        if (isMultiplayer)
                        {
                            // The end event carries 0 as its number, as the start event does.
                            multiplayerControllerOnScene.isRaceStarted = false;

                            multiplayerControllerOnScene.gotRaceEvent
                                       (RaceGameController.GameEvents.RaceEnds,
                                       other.transform.root.gameObject
                                       .GetComponent<PhotonView>().owner, 0);

                            Destroy(this.gameObject);
                        }
                        else
                        {

                            raceGameController.isRaceStarted = false;

                            raceGameController.gotRaceEvent
                                       (RaceGameController.GameEvents.RaceEnds);

                            Destroy(this.gameObject);
                        }


                    }
                    break;
            }

        }
    }
}
