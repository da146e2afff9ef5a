/*
 * Drives one sailing boat, which is either the locally steered boat or a Photon network copy of
 * another player's boat. On the owner, FixedUpdate sorts the heading and the main sail angle into
 * bands and reads a power value from serialized tables. It scales that value by wind strength,
 * adds a boat-type bonus and pushes the Rigidbody, while button or keyboard input turns the hull
 * and a tilt target heels it. OnPhotonSerializeView streams the pose, the sail and spi rotations
 * and the spi flag, and remote copies only lerp toward those values. Awake sets photonView and the
 * per-side components before Start resolves the sails, spi and buttons that later calls rely on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using GallaDexHeliproject;
namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// Expects a Rigidbody on the same object and, in multiplayer, a PhotonView. The fields below
    /// mix Inspector tuning with state shared by FixedUpdate, the network callback and the button
    /// handlers.
    /// </summary>
    public class SailingControlFinal : Photon.PunBehaviour
    {
        /// <summary>
        /// Assigned only in Awake when isMultiplayer is set, so single-player runs leave it null.
        /// Every use of it in Start and FixedUpdate sits behind the same isMultiplayer check.
        /// </summary>
        [HideInInspector]
        public PhotonView photonView; // reference the photon view
        /// <summary>
        /// Holds the last spi flag received from the owner. FixedUpdate on a remote copy shows or
        /// hides the spi GameObject to match it.
        /// </summary>
        bool correctPlayerSpiIsUp;  // check if the player spi is up or down

        /// <summary>
        /// In Awake the loops over the remote-side lists do not skip null entries, unlike the loop
        /// over the local list. Every slot here and in the two remote lists below must therefore be
        /// filled.
        /// </summary>
        public MonoBehaviour[] listToDeactivateOnRemotePlayer;// this scripts we deactivate when remote player are coming into room

        /// <summary>
        /// Null entries are skipped when these are disabled on the owning client.
        /// </summary>
        public MonoBehaviour[] listToDeactivateOnLocal; // these scripts we deactivate on the local player
        public MonoBehaviour[] listToActivateOnRemote; // this script we activate whem player do not have photon view...
        public GameObject[] listToDeactivateOnRemote; // these objects we deactivate on the remote player

        public Cloth[] listOfClothToDisable;

        /// <summary>
        /// Gates all Photon work. With it false, Awake does nothing, Start skips the name-tag UI,
        /// the stream callback sends nothing and FixedUpdate always runs the local physics.
        /// </summary>
        public bool isMultiplayer;
        /// <summary>
        /// Selects which CommonStaticDataAndFunctions constant Start copies into
        /// powerFactorBasedOnBoatType. A type not listed in that switch leaves the bonus at 0.
        /// </summary>
        public CommonStaticDataAndFunctions.BoatListType playerBoatType;

        /// <summary>
        /// Holds one or two sail transforms, filled by Start from children named mainSail and
        /// mainSailTwo when left empty. Only the first element decides the boom band. The length
        /// decides how many rotations the network stream carries, so the owner and its copies must
        /// have the same count.
        /// </summary>
        public Transform[] MainSailTransform;
        /// <summary>
        /// Start overwrites this with the first WindZone found in the scene. FixedUpdate reads its
        /// windMain to scale thrust, so a locally driven boat needs one in the scene.
        /// </summary>
        public WindZone wind;
        [HideInInspector]
        public float heading;     // rotation y angle of the ship
        /// <summary>
        /// Kept within [-1, 1]. It only moves while input is non-zero and otherwise holds its
        /// value, so releasing a button leaves the boat turning at the last target.
        /// </summary>
        float mTargetSteering = 0.0f;  // rotation of the rudder,no wheel
        /// <summary>
        /// Smoothed value that chases mTargetSteering and sets the yaw applied on each step.
        /// </summary>
        float mSteering = 0.0f;  // rotation of the rudder,no wheel




        //jibing
        [HideInInspector]
        public float rudder;  // rotation of the rudder
        /// <summary>
        /// Reported speed. It is the Rigidbody's velocity magnitude when thrust is above 1, and
        /// otherwise the thrust divided by the integer wind multiplier.
        /// </summary>
        [HideInInspector]
        public float speedMSec;
        /// <summary>
        /// Played at the boat's position by Jibing each time the sails swing to the new side.
        /// </summary>
        public AudioClip strambata;

        /// <summary>
        /// Holds the spi references and tuning. When spi is not assigned, Start looks for a child
        /// named spiRoor; without one, the spi band is never updated.
        /// </summary>
        public SpinnekerData spinnekerData;


        /// <summary>
        /// Heel targets in degrees about the local Z axis. The DX values lean one way by 10 to 30
        /// degrees, and the SX values, 330 to 350, lean the other way by the same amounts.
        /// </summary>
        public TiltData tiltData;




        /// <summary>
        /// Per-step output of setShipState: the heading state, the boom band, the derived moveForce
        /// and tiltValue, and the wind side used to detect a jibe.
        /// </summary>
        public ShipDataInfo shipDataInfo;




        /// <summary>
        /// When true, FixedUpdate skips the yaw rotation while the steering values keep updating.
        /// GotKeepRudderPress toggles it and goMobileButtonDown clears it.
        /// </summary>
        public bool keepRudder;

        /// <summary>
        /// Power tables keyed by boom band, one chosen per heading state in getPowerValue. They are
        /// serialized, so Inspector values replace the defaults below.
        /// </summary>
        public PowerFactorBasedOnBoomAngle powerFactorBasedOnBoomAngle;

        /// <summary>
        /// Flat bonus added to thrust after wind scaling. Start sets it once from playerBoatType.
        /// </summary>
        float powerFactorBasedOnBoatType;


         /// <summary>
         /// Start finds these by name and leaves a field null when its object is absent.
         /// goMobileButtonDown recolours a child of ButtonKeepRudderPos without a check, so that
         /// button must exist when a direction button is pressed.
         /// </summary>
         private  GameObject ButtonKeepRudderPos;
            private GameObject ButtonGoStartMove;
              private GameObject ButtonToggleSpinneker;

        [System.Serializable]
        public class SpinnekerData
        {
            public SpinnekerPositionAngle spinnekerPositionAngle;

            public PowerFactorBasedOnSpiAngle powerFactorBasedOnSpiAngle;

            public Transform spi;
            /// <summary>
            /// Captured in Start from the spi's local rotation and restored at the end of every
            /// completed raise, so the spi comes up in the same orientation each time.
            /// </summary>
            [HideInInspector]
            public Quaternion startingRot;
            /// <summary>
            /// Local position captured in Start. A completed raise snaps back to it, which undoes
            /// the vertical offset that lowering added.
            /// </summary>
            [HideInInspector]
            public Vector3 startingPos;
            /// <summary>
            /// Shown while the spi is up and hidden when lowering. FixedUpdate looks for an object
            /// named SliderSpiControll while this is unset, and a completed raise sets its child
            /// Slider to 180.
            /// </summary>
            public GameObject sliderSpinneker;
            /// <summary>
            /// Seconds waited between the animation steps of a raise or a lower.
            /// </summary>
            public float activateDeactivateSpeed = 0.1f;
            /// <summary>
            /// World-space Y distance moved per animation step. At 0.5, a lowering of about 20
            /// steps drops the spi roughly 10 units.
            /// </summary>
            public float moveStepsValue = 0.5f;

            /// <summary>
            /// getPowerValue reads this to add or subtract spi power, and it is sent to remote
            /// copies. It flips only when a raise or lower animation completes.
            /// </summary>
            public bool isSpiUp = true;
            /// <summary>
            /// Spi adjustments used by getPowerValue. The ANGLE_ values are added when the spi band
            /// suits the heading state, ANGLE_NOTGOOD is added when it does not, and ANGLE_NEGATIVE
            /// is subtracted on the two DOWN states.
            /// </summary>
            [System.Serializable]
            public class PowerFactorBasedOnSpiAngle
            {
                public BasePowerOnBroadreachFromDX basePowerOnBroadreachFromDX;
                public BasePowerOnBroadreachFromSX basePowerOnBroadreachFromSX;

                [System.Serializable]
                public class BasePowerOnBroadreachFromDX
                {
                    public float ANGLE_140 = 3f;
                    public float ANGLE_155 = 4f;
                    public float ANGLE_NOTGOOD = 2f;
                    public float ANGLE_NEGATIVE = 3f;
                }

                [System.Serializable]
                public class BasePowerOnBroadreachFromSX
                {
                    public float ANGLE_215 = 3f;
                    public float ANGLE_180 = 4f;
                    public float ANGLE_NOTGOOD = 2f;
                    public float ANGLE_NEGATIVE = 3f;
                }

            }
        }

        /// <summary>
        /// Stored by setPowerAndTilt next to every power lookup, per heading state and boom band.
        /// </summary>
        public enum BomaPosRespectWind
        {
            InFavorWind,WindOpsite
        }

        /// <summary>
        /// Each member is named by the lower bound of the local Y range that setBoomPositionAngle
        /// maps into it. _90 also serves as the fallback for angles above 180.
        /// </summary>
        public enum BoomPositionAngle
        {
            _0,_20,_50,_90,_100,_115,_135,_180
        }

        /// <summary>
        /// Bands produced by setSpinnekerPositionAngle. _180 also serves as the fallback for angles
        /// outside 140 to 230 degrees.
        /// </summary>
        public enum SpinnekerPositionAngle
        {
            _140,_155,_215,_180
        }

        /// <summary>
        /// Six power tables keyed by boom band. getPowerValue uses basePowerOnPoppa for both Poppa
        /// states and basePowerOnLuffing for both Bolina states. It uses the Beamreach tables for
        /// the DOWN states and the Broadreach tables for the UP states, taking the FromDX or FromSX
        /// table by side.
        /// </summary>
        [System.Serializable]
        public class PowerFactorBasedOnBoomAngle
        {
            public BasePowerOnRunnning basePowerOnPoppa;
            public BasePowerOnBroadreachFromSX basePowerOnBroadreachFromSX;
            public BasePowerOnBroadreachFromDX basePowerOnBroadreachFromDX;
            public BasePowerOnBeamreachFromDX basePowerOnBeamreachFromDX;
            public BasePowerOnBeamreachFromSX basePowerOnBeamreachFromSX;
        public BasePowerOnLuffing basePowerOnLuffing;


        /// <summary>
        /// Read through basePowerOnPoppa. With these defaults the boom at either extreme gives 7,
        /// and the _90 band gives 3.
        /// </summary>
        [System.Serializable]
        public class BasePowerOnRunnning
        {
            public float ANGLE_0 = 7f;
            public float ANGLE_20 = 5f;
            public float ANGLE_50 = 4f;
            public float ANGLE_90 = 3f;
            public float ANGLE_100 = 4f;
            public float ANGLE_115 = 5f;
            public float ANGLE_135 = 6f;
            public float ANGLE_180 = 7f;
        }

                [System.Serializable]
                public class BasePowerOnBroadreachFromSX
                {
                    public float ANGLE_0 = 4f;
                    public float ANGLE_20 = 7f;
                    public float ANGLE_50 = 8f;
                    public float ANGLE_90 = 4f;
                    public float ANGLE_100 = 3f;
                    public float ANGLE_115 = 2f;
                    public float ANGLE_135 = 1f;
                    public float ANGLE_180 = 1f;
                }

                [System.Serializable]
                public class BasePowerOnBroadreachFromDX
                {
                    public float ANGLE_0 = 1f;
                    public float ANGLE_20 = 2f;
                    public float ANGLE_50 = 3f;
                    public float ANGLE_90 = 4f;
                    public float ANGLE_100 = 6f;
                    public float ANGLE_115 = 8f;
                    public float ANGLE_135 = 7f;
                    public float ANGLE_180 = 4f;
                }

                [System.Serializable]
                public class BasePowerOnBeamreachFromSX
                {
                    public float ANGLE_0 = 1f;
                    public float ANGLE_20 = 8f;
                    public float ANGLE_50 = 7f;
                    public float ANGLE_90 = 4f;
                    public float ANGLE_100 = 5f;
                    public float ANGLE_115 = 6f;
                    public float ANGLE_135 = 2f;
                    public float ANGLE_180 = 1f;
                }

                [System.Serializable]
                public class BasePowerOnBeamreachFromDX
                {
                    public float ANGLE_0 = 1f;
                    public float ANGLE_20 = 4f;
                    public float ANGLE_50 = 6f;
                    public float ANGLE_90 = 4f;
                    public float ANGLE_100 = 6f;
                    public float ANGLE_115 = 8f;
                    public float ANGLE_135 = 7f;
                    public float ANGLE_180 = 2f;
                }

                /// <summary>
                /// Used for both Bolina states. With these defaults the extremes are negative, so
                /// moveForce can be negative there; when thrust then stays at or below 1,
                /// FixedUpdate pushes the hull backward.
                /// </summary>
                [System.Serializable]
                public class BasePowerOnLuffing
                {
                    public float ANGLE_0 = -4f;
                    public float ANGLE_20 = -3f;
                    public float ANGLE_50 = 1f;
                    public float ANGLE_90 = 2f;
                    public float ANGLE_100 = 1f;
                    public float ANGLE_115 = -3f;
                    public float ANGLE_135 = -3f;
                    public float ANGLE_180 = -4f;
                }
        }

        /// <summary>
        /// setShipState assigns these from eight fixed heading ranges. Each state picks a power
        /// table in getPowerValue and a tilt set in setPowerAndTilt.
        /// </summary>
        public enum ShipStateOnWindDirection
        {
            Poppa_SX,
            Poppa_DX,
            Traverso_DX_to_SX_UP,
            Traverso_DX_to_SX_DOWN,
            Bolina_SX,
            Bolina_DX,
            Traverso_SX_to_DX_UP,
            Traverso_SX_to_DX_DOWN
        }

        [System.Serializable]
        public class TiltData
        {
           public float _0_Value;
            public float A_SX_Value = 350f;
            public float B_SX_Value = 345f;
            public float C_SX_Value = 340f;
            public float D_SX_Value = 330f;
            public float A_DX_Value = 10f;
            public float B_DX_Value = 15f;
            public float C_DX_Value = 20f;
            public float D_DX_Value = 30f;
        }


        [System.Serializable]
        public class ShipDataInfo
        {
            public float tiltValue;
            public float moveForce;

            public BomaPosRespectWind bomaPosRespectWind;

            public ShipStateOnWindDirection shipStateOnWindDirection;
            public BoomPositionAngle boomPositionAngle;

            public WindFrom windFrom;
                /// <summary>
                /// Side seen on the previous step; setShipState compares it with windFrom to detect
                /// a crossing, then copies windFrom into it. Unless set in the Inspector it starts
                /// as Front, which setShipState never assigns, so the first classified step
                /// triggers a jibe.
                /// </summary>
                public WindFrom currentWindFrom;
        }
        /// <summary>
        /// setShipState assigns DX for headings up to 179 and SX for headings of 180 and above.
        /// Front is never assigned in this class.
        /// </summary>
        public enum WindFrom
        {
            Front,

            DX,

            SX
        }//wind come

        // INPUT controll now -  this is different now
        public bool controlledByInput = true;
        /// <summary>
        /// Horizontal steering input in [-1, 1], written by the mobile buttons and, when keyboard
        /// use is on, by Update every frame. FixedUpdate reads only its x value.
        /// </summary>
        private Vector2 mInput = Vector2.zero;
        /// <summary>
        /// Only x is used, as the rate at which input moves the steering target.
        /// </summary>
        public Vector2 mSensitivity = new Vector2(6f, 1f);

        /// <summary>
        /// Degrees per second of yaw at full steering. The per-step rotation is mSteering × step
        /// time × turningSpeed.
        /// </summary>
        public float turningSpeed = 6;   // turning speed multiplier
        /// <summary>
        /// The rudder moves by input × 2 per second.
        /// </summary>
        private float rudderDelta = 2; // rotation delta of the rudder
        /// <summary>
        /// When the rudder passes ±180, it jumps to the opposite limit instead of stopping there.
        /// </summary>
        private float maxRudder = 180; // maximum rudder angle
        /// <summary>
        /// Recomputed every FixedUpdate from moveForce, so an Inspector value matters only before
        /// the first step.
        /// </summary>
        public float speed = 1;       // speed of the ship
        /// <summary>
        /// When false, Jibing returns at once. The wind side is still recorded, so that crossing
        /// passes without a sail swing.
        /// </summary>
        [HideInInspector]
        public bool canStarmbate = true;  // if the ship can jibe


        /// <summary>
        /// These four targets are filled by OnPhotonSerializeView and read only by remote copies in
        /// FixedUpdate.
        /// </summary>
        private Vector3 correctPlayerPos = Vector3.zero; // We lerp towards this
        private Quaternion correctPlayerRot = Quaternion.identity; // We lerp towards this
        private Quaternion correctPlayerBoomRot = Quaternion.identity; // We lerp towards this
        private Quaternion correctPlayerSpiRot = Quaternion.identity; // We lerp towards this
        #region Photon Messages
        /// <summary>
        /// Photon calls this with the owner writing and the other clients reading. Values are read
        /// back strictly in the order written: position, rotation, one or two sail rotations, spi
        /// rotation, spi flag. Any change on one side must be mirrored on the other, and both sides
        /// must agree on the sail count. spinnekerData.spi must be set on the owner, since its
        /// rotation is always sent.
        /// </summary>
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (isMultiplayer)
            {
                if (stream.isWriting)
                {
                    // We own this character: send the others our data
                    stream.SendNext(transform.position);
                    stream.SendNext(transform.rotation);
                    if (MainSailTransform.Length == 1)
                    {
                        stream.SendNext(MainSailTransform[0].localRotation);

                    }
                    else
                    {
                        stream.SendNext(MainSailTransform[0].localRotation);
                        stream.SendNext(MainSailTransform[1].localRotation);
                    }
                    stream.SendNext(spinnekerData.spi.localRotation);
                    stream.SendNext(spinnekerData.isSpiUp);

                }
                else
                {
                    // Network player, receive data
                    this.correctPlayerPos = (Vector3)stream.ReceiveNext();
                    this.correctPlayerRot = (Quaternion)stream.ReceiveNext();
                    if (MainSailTransform.Length == 1)
                    {
                        this.correctPlayerBoomRot = (Quaternion)stream.ReceiveNext();

                    }
                    else
                    {
                        // Both sail rotations are read to keep the stream in step. The field keeps
                        // the second value, and FixedUpdate lerps both sails toward it.
                        this.correctPlayerBoomRot = (Quaternion)stream.ReceiveNext();
                        this.correctPlayerBoomRot = (Quaternion)stream.ReceiveNext();

                    }
                    this.correctPlayerSpiRot = (Quaternion)stream.ReceiveNext();
                    correctPlayerSpiIsUp = (bool)stream.ReceiveNext();


                }
            }
        }
        #endregion



        /// <summary>
        /// Any press first releases the rudder hold and paints its indicator red. The pressed
        /// object is then matched by name: ButtonGoDX sets input to 1, ButtonGoSX sets it to -1,
        /// and any other name only releases the hold.
        /// </summary>
        private void goMobileButtonDown(GameObject _go)
        {
                keepRudder = false;
                ButtonKeepRudderPos.transform.Find("ImageKeepRudder").GetComponent<Image>().color = Color.red;
            switch (_go.name)
            {

                case "ButtonGoDX":
                    mInput.x = 1f;
                    break;
                case "ButtonGoSX":
                    mInput.x = -1f;
                    break;

            }
        }
        /// <summary>
        /// Clears input when either direction button is released; other names leave it unchanged.
        /// The steering target then stops moving but keeps its current value.
        /// </summary>
        private void goMobileButtonUP(GameObject _go)
        {
            switch (_go.name)
            {

                case "ButtonGoDX":
                    mInput.x = 0f;
                    break;
                case "ButtonGoSX":
                    mInput.x = 0f;
                    break;
            }
        }

        /// <summary>
        /// Runs before Start, so components meant for one side only are switched off before they
        /// begin. Copies owned by another player get a kinematic, gravity-free Rigidbody, which
        /// only FixedUpdate's lerp moves, and the tag remote. The owner instead disables its own
        /// list and publishes its stored country code as a Photon player property.
        /// </summary>
        void Awake()
        {
            if (isMultiplayer)
            {
                photonView = GetComponent<PhotonView>();
                if (!photonView.isMine)
                {

                    foreach(var a in listToDeactivateOnRemotePlayer)
                    {
                        a.enabled = false;
                    }

                    foreach (var g in listToDeactivateOnRemote)
                    {
                        g.SetActive(false);
                    }

                    foreach (var g in listToActivateOnRemote)
                    {
                        g.enabled=true;
                    }
                    
                    GetComponent<Rigidbody>().useGravity = false;
                    GetComponent<Rigidbody>().isKinematic = true;
                    gameObject.tag = "remote";

                }
                else
                {
                    foreach (var a in listToDeactivateOnLocal)
                    {
                        if (a != null)
                        {
                            a.enabled = false;
                        }
                    }
                    ExitGames.Client.Photon.Hashtable setPlayerBoat = new ExitGames.Client.Photon.Hashtable()
                    {
                        {"CountryCode",PlayerPrefs.GetString("countryCode")}
                    };

                    // SetCustomProperties sends this single key for the local player.
                    PhotonNetwork.player.SetCustomProperties(setPlayerBoat);

                }
            }
        }

        // Use this for initialization
        void Start()
        {
            // Fills the name tag under Canvas/ImageBG from the owner's Photon properties, on the
            // owner and on every copy. The platform code must parse as an int; otherwise int.Parse
            // throws and the rest of Start is skipped.
            if (isMultiplayer)
            {
                this.transform.Find("Canvas/ImageBG/ImagePlayer").GetComponent<Image>().sprite = CommonStaticDataAndFunctions.getSpriteFromBytes(PhotonCustomProperties.getAvatarImage(photonView.owner));
                this.transform.Find("Canvas/ImageBG/RawImageCountry").GetComponent<RawImage>().texture = CommonStaticDataAndFunctions.getImageFromCountryCode(PhotonCustomProperties.getCountryCode(photonView.owner));
                this.transform.Find("Canvas/ImageBG/RawImagePlatform").GetComponent<RawImage>().texture = CommonStaticDataAndFunctions.getPlatfomImage(int.Parse(PhotonCustomProperties.getPlatformCode(photonView.owner)));
                this.transform.Find("Canvas/ImageBG/TextPlayerName").GetComponent<Text>().text = photonView.owner.NickName;
                this.transform.Find("Canvas/ImageBG/TextPlayeScore").GetComponent<Text>().text = PhotonCustomProperties.getSkillCode(photonView.owner).ToString();
                // Repeats the remote setup from Awake. It also renames the object after the owner,
                // stops input handling and clears all Rigidbody constraints.
                if (!photonView.isMine)
                {
                     gameObject.tag = "remote";

                    //Set the player name as object name
                    gameObject.name = photonView.owner.NickName;
                    //do not control it by input..
                    controlledByInput = false;
                    //Disable the rigidbody on non-local heroes
                    GetComponent<Rigidbody>().isKinematic = true;
                    GetComponent<Rigidbody>().useGravity = false;
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

                }
            }


            // These buttons are looked up by name across the whole scene, not under the boat. An
            // absent one leaves its field null.
            var buttonKeepRudder = GameObject.Find("ButtonKeepRudderPos");
            if (buttonKeepRudder)
            {
                ButtonKeepRudderPos = buttonKeepRudder;
            }

            var buttonGoStartMove = GameObject.Find("ButtonGoStartMove");
            if (buttonGoStartMove)
            {
                ButtonGoStartMove = buttonGoStartMove;
            }

            var buttonToggleSpinneker = GameObject.Find("ButtonToggleSpinneker");
            if (buttonToggleSpinneker)
            {
                ButtonToggleSpinneker = buttonToggleSpinneker;
            }



            // first there is a base power for the type of boat
            switch (playerBoatType)
            {
                case CommonStaticDataAndFunctions.BoatListType.Eliot6M:
                    powerFactorBasedOnBoatType = CommonStaticDataAndFunctions.PowerFactorBasedOnBoat_Eliot6M;
                    break;
                case CommonStaticDataAndFunctions.BoatListType.InternationalOneDesignWood:
                    powerFactorBasedOnBoatType = CommonStaticDataAndFunctions.PowerFactorBasedOnBoat_InternationalOneDesignWood;
                    break;
                case CommonStaticDataAndFunctions.BoatListType.SailingDinghy:
                    powerFactorBasedOnBoatType = CommonStaticDataAndFunctions.PowerFactorBasedOnBoat_SailingDinghy;
                    break;
                case CommonStaticDataAndFunctions.BoatListType.SailYacthF14Steel:
                    powerFactorBasedOnBoatType = CommonStaticDataAndFunctions.PowerFactorBasedOnBoat_SailYacthF14Steel;
                    break;
                case CommonStaticDataAndFunctions.BoatListType.TP52Yacth:
                    powerFactorBasedOnBoatType = CommonStaticDataAndFunctions.PowerFactorBasedOnBoat_TP52Yacth;
                    break;

            }


            wind = (WindZone)FindObjectOfType(typeof(WindZone));


            // for boat we have 180 of swing for the boom ~ 90 on left 90 on right of mid position



            if (MainSailTransform == null || MainSailTransform.Length == 0)
            {
                // Falls back to lookup by child name. If mainSailTwo exists both sails are used,
                // otherwise only mainSail, whose slot stays null if that child is absent too.
                var mainSail = transform.Find("mainSail");

                var mainSailTwo = transform.Find("mainSailTwo");
                if (mainSailTwo)
                {
                    MainSailTransform = new Transform[2];
                    MainSailTransform[0] = mainSail;
                    MainSailTransform[1] = mainSailTwo;
                }
                else
                {
                    MainSailTransform = new Transform[1];
                    MainSailTransform[0] = mainSail;
                }

            }




            // Looks for a child named spiRoor when the spi is unassigned. Without one, startingRot
            // and startingPos keep their defaults.
            if (spinnekerData.spi == null)
            {
                var sp = transform.Find("spiRoor");
                if (sp)
                {
                    spinnekerData.spi = sp;
                }
            }

            if (spinnekerData.spi)
            {
                spinnekerData.startingRot = spinnekerData.spi.localRotation;

            }

            if (spinnekerData.spi)
            {
                spinnekerData.startingPos = spinnekerData.spi.localPosition;

            }

        }

        // Update is called once per frame
        void Update()
        {
            // Keyboard steering, when chosen in the settings, drives the input as the buttons do.
            if (controlledByInput && PlayerPrefs.GetInt("USE_KEYBOARD") == 1)
            {
                // GetAxis returns smoothed values in [-1, 1], so the keyboard ramps the input,
                // while the buttons set it to exactly ±1 or 0.
                mInput.x = Input.GetAxis("Horizontal");
            }
        }
        /// <summary>
        /// Remote copies only ease toward the last received pose and return. The owner classifies
        /// its heading, turns the computed power into a force, and then applies steering yaw and
        /// heel.
        /// </summary>
        void FixedUpdate()
        {
            if (isMultiplayer)
            {
                if (!photonView.isMine)
                {
                    // Inside FixedUpdate, Time.deltaTime is the fixed step. With a 0.02 s step,
                    // each step covers 10 percent of the remaining gap to the received value.
                    transform.position = Vector3.Lerp(this.transform.position, this.correctPlayerPos, Time.deltaTime * 5);
                    transform.rotation = Quaternion.Lerp(this.transform.rotation, this.correctPlayerRot, Time.deltaTime * 5);
                    if (MainSailTransform.Length == 1)
                    {
                        MainSailTransform[0].localRotation = Quaternion.Lerp(MainSailTransform[0].localRotation, this.correctPlayerBoomRot, Time.deltaTime * 5);

                    }
                    else
                    {
                        MainSailTransform[0].localRotation = Quaternion.Lerp(MainSailTransform[0].localRotation, this.correctPlayerBoomRot, Time.deltaTime * 5);
                        MainSailTransform[1].localRotation = Quaternion.Lerp(MainSailTransform[1].localRotation, this.correctPlayerBoomRot, Time.deltaTime * 5);

                    }
                    spinnekerData.spi.localRotation = Quaternion.Lerp(spinnekerData.spi.localRotation, this.correctPlayerSpiRot, Time.deltaTime * 5);
                    // Shows or hides the spi to match the owner, without the raise or lower
                    // animation.
                    spinnekerData.spi.gameObject.SetActive(correctPlayerSpiIsUp);
                    return;
                }
            }



            // Looked up by name on every step while still unset.
            if (spinnekerData.sliderSpinneker == null)
            {
                var goSliderSpin = GameObject.Find("SliderSpiControll");
                if (goSliderSpin)
                {
                    spinnekerData.sliderSpinneker = goSliderSpin;
                }
            }


            // Must run first, because it leaves this step's moveForce and tiltValue in
            // shipDataInfo and may swing the sails in a jibe.
            setShipState();
            speed = shipDataInfo.moveForce;
            // Zero power gives speed 1, which falls to the else branch below. Otherwise moveForce
            // 7 with windMain 25 gives 7 × (int)2.5 = 14, plus the boat bonus; a windMain below 10
            // truncates the multiplier to 0 and leaves only the bonus.
            if (speed == 0)
                speed = 1;
            else
            {
                speed = speed * (int)(wind.windMain / 10);
                // add boat power factor
                speed += powerFactorBasedOnBoatType;
            }

            // Only thrust above 1 pushes forward. Any lower value, including 1 from zero power,
            // gives a constant unit push backward and reports speed over the wind multiplier: 1 /
            // 3 ≈ 0.33 at windMain 30.
            if (speed > 1)
            {
                GetComponent<Rigidbody>().AddForce(transform.forward * speed);
                speedMSec = GetComponent<Rigidbody>().velocity.magnitude;

            }
            else
            {
                GetComponent<Rigidbody>().AddForce(-transform.forward);
                speedMSec = speed / (int)(wind.windMain / 10);
            }
            //Find the heading between 0 and 360 degrees

            heading = transform.eulerAngles.y % 360;


            //Wrap the rudder between +-maxRudder
            rudder += mInput.x * rudderDelta * Time.deltaTime;
            // With input 1 the rudder gains 2 per second, so once a gain carries it past 180 it is
            // set to -180.
            if (rudder > maxRudder)
            {
                rudder = -maxRudder;
            }
            else if (rudder < -maxRudder)
            {
                rudder = maxRudder;
            }
            //Let smooth value on ship
            float smoothing = Time.deltaTime;
            // The target grows by step × sensitivity × input × (0.1 + 0.9 × speed). At a 0.02 s
            // step, input 1 and speed 1 that is 0.12 per step, reaching the clamp of 1 in about 9
            // steps; higher speed steers in faster.
            mTargetSteering = Mathf.Clamp(mTargetSteering + smoothing * mSensitivity.x * mInput.x *
                                          (.1f + .9f * speed), -1.0f, 1.0f);
            // Lerping by 5 × step (0.1 at 0.02 s) closes a tenth of the gap on each step, so the
            // hull eases into and out of turns.
            mSteering = Mathf.Lerp(mSteering, mTargetSteering, smoothing * 5f);

            // Holding the rudder skips only the yaw. The steering values keep changing and take
            // effect as soon as the hold is released.
            if (!keepRudder)
            {
                // At full steering, a 0.02 s step and turningSpeed 6, this yaws 0.12 degrees per
                // step, which is 6 degrees per second.
                transform.rotation = transform.rotation * Quaternion.Euler(0, mSteering * smoothing * turningSpeed, 0.0f);
            }


            // Heels toward tiltValue about Z, keeping the current Y and zeroing X. Slerping by
            // step / 2 moves 1 percent of the way per 0.02 s step, so the heel changes slowly.
            Quaternion target = Quaternion.Euler(0, transform.eulerAngles.y, shipDataInfo.tiltValue);
            transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime / 2);

        }



        /// <summary>
        /// Maps the heading to one of eight states in fixed ranges; headings below 180 give wind
        /// side DX and 180 or more give SX. The ranges have whole-number bounds, so a fractional
        /// heading such as 314.5 or 45.5 matches none and keeps the previous state. It then
        /// refreshes the boom and spi bands, sets power and tilt from them, and jibes when the side
        /// has changed.
        /// </summary>
        void setShipState()
        {
            if (IsWithin(heading, 315, 360))
            {

                shipDataInfo.shipStateOnWindDirection = ShipStateOnWindDirection.Poppa_SX;
                shipDataInfo.windFrom = WindFrom.SX;
            }
            else if (IsWithin(heading, 270, 314))
            {
                shipDataInfo.shipStateOnWindDirection = ShipStateOnWindDirection.Traverso_SX_to_DX_UP;
                shipDataInfo.windFrom = WindFrom.SX;
            }
            else if (IsWithin(heading, 225, 269))
            {
                shipDataInfo.shipStateOnWindDirection = ShipStateOnWindDirection.Traverso_SX_to_DX_DOWN;
                shipDataInfo.windFrom = WindFrom.SX;
            }
            else if (IsWithin(heading, 180, 224))
            {
                shipDataInfo.shipStateOnWindDirection = ShipStateOnWindDirection.Bolina_SX;
                shipDataInfo.windFrom = WindFrom.SX;
            }
            else if (IsWithin(heading, 135, 179))
            {
                shipDataInfo.shipStateOnWindDirection = ShipStateOnWindDirection.Bolina_DX;
                shipDataInfo.windFrom = WindFrom.DX;
            }
            else if (IsWithin(heading, 90, 134))
            {
                shipDataInfo.shipStateOnWindDirection = ShipStateOnWindDirection.Traverso_DX_to_SX_DOWN;
                shipDataInfo.windFrom = WindFrom.DX;
            }
            else if (IsWithin(heading, 46, 89))
            {
                shipDataInfo.shipStateOnWindDirection = ShipStateOnWindDirection.Traverso_DX_to_SX_UP;
                shipDataInfo.windFrom = WindFrom.DX;
            }
            else if (IsWithin(heading, 0, 45))
            {
                shipDataInfo.shipStateOnWindDirection = ShipStateOnWindDirection.Poppa_DX;
                shipDataInfo.windFrom = WindFrom.DX;
            }


            // Both band updates must come before setPowerAndTilt, which reads them through
            // getPowerValue.
            setBoomPositionAngle();

            // Without a spi, the previous spi band stays in place.
            if (spinnekerData.spi)
            {
                setSpinnekerPositionAngle();
            }
            setPowerAndTilt();



            // A change to SX swings the sails to local Y 180, and a change to DX swings them to 0.
            // On the next step, setBoomPositionAngle reads these angles as the bands _180 and _0.
            if (shipDataInfo.currentWindFrom != shipDataInfo.windFrom)
            {
                switch (shipDataInfo.windFrom)
                {
                    case WindFrom.DX:
                        Jibing(0);
                        break;
                    case WindFrom.SX:
                        Jibing(180);
                        break;
                }
            }
            // Recorded even when Jibing declines, so each crossing is handled only once.
            shipDataInfo.currentWindFrom = shipDataInfo.windFrom;

            return;
        }



        /// <summary>
        /// Stores moveForce from getPowerValue, the boom's relation to the wind and a heel target
        /// for the current heading state and boom band. Poppa_DX, Bolina_DX and both
        /// Traverso_DX_to_SX states take DX tilt values, and the other four take SX values. With
        /// defaults, Traverso_DX_to_SX_DOWN in band _20 gives power 4, minus 3 when the spi is up,
        /// and heel C_DX_Value 20.
        /// </summary>
        void setPowerAndTilt()
        {

            
            switch (shipDataInfo.shipStateOnWindDirection)
            {
                case ShipStateOnWindDirection.Poppa_DX:
                    // all in favor of wind
                    switch (shipDataInfo.boomPositionAngle)
                    {
                        case BoomPositionAngle._0:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._0);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.A_DX_Value;
                            break;
                        case BoomPositionAngle._20:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._20);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.B_DX_Value;

                            break;
                        case BoomPositionAngle._50:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._50);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                        case BoomPositionAngle._90:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._90);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.A_DX_Value;

                            break;
                        case BoomPositionAngle._100:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._100);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.A_DX_Value;

                            break;
                        case BoomPositionAngle._115:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._115);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;

                            shipDataInfo.tiltValue = tiltData.B_DX_Value;


                            break;
                        case BoomPositionAngle._135:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._135);
                             shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite; 

                             shipDataInfo.tiltValue = tiltData.A_DX_Value;

                            break;
                        case BoomPositionAngle._180:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._180);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.B_DX_Value;

                            break;
                    }
                    break;
                case ShipStateOnWindDirection.Poppa_SX:
                    // all in favor of wind

                    switch (shipDataInfo.boomPositionAngle)
                    {
                          case BoomPositionAngle._0:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._0);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.B_SX_Value;
                            break;
                        case BoomPositionAngle._20:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._20);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.B_SX_Value;

                            break;
                        case BoomPositionAngle._50:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._50);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                        case BoomPositionAngle._90:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._90);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.C_SX_Value;

                            break;
                        case BoomPositionAngle._100:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._100);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.B_SX_Value;

                            break;
                        case BoomPositionAngle._115:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._115);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;

                            shipDataInfo.tiltValue = tiltData.A_SX_Value;


                            break;
                        case BoomPositionAngle._135:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._135);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite; 

                             shipDataInfo.tiltValue = tiltData.B_SX_Value;

                            break;
                        case BoomPositionAngle._180:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._180);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                    }
                    break;
                case ShipStateOnWindDirection.Traverso_DX_to_SX_UP:
                    // all in favor of wind
                    switch (shipDataInfo.boomPositionAngle)
                    {
                        case BoomPositionAngle._0:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._0);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.B_DX_Value;

                            break;
                        case BoomPositionAngle._20:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._20);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.B_DX_Value;

                            break;
                        case BoomPositionAngle._50:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._50);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.D_DX_Value;

                            break;
                        case BoomPositionAngle._90:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._90);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                        case BoomPositionAngle._100:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._100);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.B_DX_Value;

                            break;
                        case BoomPositionAngle._115:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._115);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.A_DX_Value;


                            break;
                        case BoomPositionAngle._135:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._135);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind; 

                             shipDataInfo.tiltValue = tiltData.B_DX_Value;

                            break;
                        case BoomPositionAngle._180:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._180);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                             shipDataInfo.tiltValue = tiltData.A_DX_Value;

                            break;
                    }
                    break;
                case ShipStateOnWindDirection.Traverso_DX_to_SX_DOWN:
                    // all in favor of wind

                    switch (shipDataInfo.boomPositionAngle)
                    {
                        case BoomPositionAngle._0:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._0);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.D_DX_Value;

                            break;
                        case BoomPositionAngle._20:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._20);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                        case BoomPositionAngle._50:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._50);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.B_DX_Value;

                            break;
                        case BoomPositionAngle._90:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._90);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                        case BoomPositionAngle._100:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._100);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.B_DX_Value;

                            break;
                        case BoomPositionAngle._115:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._115);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.A_DX_Value;


                            break;
                        case BoomPositionAngle._135:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._135);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind; 

                             shipDataInfo.tiltValue = tiltData.B_DX_Value;

                            break;
                        case BoomPositionAngle._180:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._180);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                             shipDataInfo.tiltValue = tiltData.A_DX_Value;

                            break;
                    }
                    break;
                // Both Bolina states draw power from basePowerOnLuffing. With defaults, bands _0
                // and _180 give -4, and a raised spi takes off 5 more, for -9.
                case ShipStateOnWindDirection.Bolina_SX:
                    // not all on favor - luffing sometimes
                    switch (shipDataInfo.boomPositionAngle)
                    {
                        case BoomPositionAngle._0:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._0);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                        case BoomPositionAngle._20:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._20);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                        case BoomPositionAngle._50:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._50);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.D_SX_Value;

                            break;
                        case BoomPositionAngle._90:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._90);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.C_SX_Value;

                            break;
                        case BoomPositionAngle._100:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._100);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                        case BoomPositionAngle._115:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._115);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.A_SX_Value;


                            break;
                        case BoomPositionAngle._135:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._135);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind; 

                             shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                        case BoomPositionAngle._180:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._180);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                             shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                    }
                    break;
                case ShipStateOnWindDirection.Bolina_DX:
                    // not all on favor - luffing sometimes
                    switch (shipDataInfo.boomPositionAngle)
                    {
                        case BoomPositionAngle._0:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._0);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                        case BoomPositionAngle._20:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._20);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                        case BoomPositionAngle._50:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._50);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.D_DX_Value;

                            break;
                        case BoomPositionAngle._90:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._90);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                        case BoomPositionAngle._100:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._100);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                        case BoomPositionAngle._115:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._115);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;


                            break;
                        case BoomPositionAngle._135:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._135);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind; 

                             shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                        case BoomPositionAngle._180:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._180);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.C_DX_Value;

                            break;
                    }
                    break;
                case ShipStateOnWindDirection.Traverso_SX_to_DX_UP:
                    // not all on favor - luffing sometimes
                    switch (shipDataInfo.boomPositionAngle)
                    {
                        case BoomPositionAngle._0:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._0);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.B_SX_Value;


                            break;
                        case BoomPositionAngle._20:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._20);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.B_SX_Value;

                            break;
                        case BoomPositionAngle._50:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._50);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.D_SX_Value;

                            break;
                        case BoomPositionAngle._90:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._90);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.C_SX_Value;

                            break;
                        case BoomPositionAngle._100:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._100);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                             shipDataInfo.tiltValue = tiltData.B_SX_Value;

                            break;
                        case BoomPositionAngle._115:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._115);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.A_SX_Value;


                            break;
                        case BoomPositionAngle._135:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._135);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind; 

                             shipDataInfo.tiltValue = tiltData.B_SX_Value;

                            break;
                        case BoomPositionAngle._180:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._180);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                             shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                    }
                    break;
                case ShipStateOnWindDirection.Traverso_SX_to_DX_DOWN:
                    // not all on favor - luffing sometimes
                    switch (shipDataInfo.boomPositionAngle)
                    {
                        case BoomPositionAngle._0:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._0);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                        case BoomPositionAngle._20:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._20);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.C_SX_Value;

                            break;
                        case BoomPositionAngle._50:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._50);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.WindOpsite;
                            shipDataInfo.tiltValue = tiltData.B_SX_Value;

                            break;
                        case BoomPositionAngle._90:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._90);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.C_SX_Value;

                            break;
                        case BoomPositionAngle._100:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._100);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.B_SX_Value;

                            break;
                        case BoomPositionAngle._115:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._115);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                            shipDataInfo.tiltValue = tiltData.A_SX_Value;


                            break;
                        case BoomPositionAngle._135:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._135);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind; 

                             shipDataInfo.tiltValue = tiltData.B_SX_Value;

                            break;
                        case BoomPositionAngle._180:
                            shipDataInfo.moveForce = getPowerValue(BoomPositionAngle._180);
                            shipDataInfo.bomaPosRespectWind = BomaPosRespectWind.InFavorWind;
                             shipDataInfo.tiltValue = tiltData.A_SX_Value;

                            break;
                    }
                    break;
            }

        }



        /// <summary>
        /// Reads only the first sail's local Y, which Unity reports in [0, 360). The bounds are
        /// inclusive and shared, so the first match wins: 20 gives _0 and 50 gives _20. Angles
        /// above 180, such as 300, match no range and keep the default _90.
        /// </summary>
        void setBoomPositionAngle()
        {
            // the boom can turn 90 degree left and right
            BoomPositionAngle setAngle = BoomPositionAngle._90;
            if (IsWithin(MainSailTransform[0].localEulerAngles.y, 0 , 20))
            {
                setAngle = BoomPositionAngle._0;
            }
            else if (IsWithin(MainSailTransform[0].localEulerAngles.y,20, 50))
            {
                setAngle = BoomPositionAngle._20;
            }
            else if (IsWithin(MainSailTransform[0].localEulerAngles.y,50, 78))
            {
                setAngle = BoomPositionAngle._50;
            }
            else if (IsWithin(MainSailTransform[0].localEulerAngles.y, 78, 100))
            {
                setAngle = BoomPositionAngle._90;
            }
            else if (IsWithin(MainSailTransform[0].localEulerAngles.y, 100, 115))
            {
                setAngle = BoomPositionAngle._100;
            }
            else if (IsWithin(MainSailTransform[0].localEulerAngles.y,115 ,135))
            {
                setAngle = BoomPositionAngle._115;
            }
            else if (IsWithin(MainSailTransform[0].localEulerAngles.y, 135, 150))
            {
                setAngle = BoomPositionAngle._135;
            }

            else if (IsWithin(MainSailTransform[0].localEulerAngles.y, 150, 180))
            {
                setAngle = BoomPositionAngle._180;
            }

            shipDataInfo.boomPositionAngle = setAngle;
        }


        /// <summary>
        /// Bands the spi's local Y the same way: 150 gives _140 and 160 gives _155. Anything
        /// outside 140 to 230, such as 100, keeps the default _180.
        /// </summary>
        void setSpinnekerPositionAngle()
        {
            SpinnekerPositionAngle setAngle = SpinnekerPositionAngle._180;
            if (IsWithin(spinnekerData.spi.localEulerAngles.y, 140, 155))
            {
                setAngle = SpinnekerPositionAngle._140; 
            }
            else if (IsWithin(spinnekerData.spi.localEulerAngles.y, 155, 180))
            {
                setAngle = SpinnekerPositionAngle._155;
            }
            else if (IsWithin(spinnekerData.spi.localEulerAngles.y, 180, 215))
            {
                setAngle = SpinnekerPositionAngle._180;
            }
            else if (IsWithin(spinnekerData.spi.localEulerAngles.y, 215, 230))
            {
                setAngle = SpinnekerPositionAngle._215;
            }

            spinnekerData.spinnekerPositionAngle = setAngle;
        }

        /// <summary>
        /// Inclusive at both ends, so callers rely on the order of their checks to settle shared
        /// bounds.
        /// </summary>
        bool IsWithin(float val, float minimum, float maximum)
        {
            return val >= minimum && val <= maximum;
        }

        /// <summary>
        /// Reads the base power for a boom band from the table chosen by the heading state, then
        /// adjusts it for the spi when the spi is up; each of the eight states has its own branch.
        /// With defaults, Poppa_DX with band _0 and spi band _155 gives 7 + 4 = 11. Poppa_SX with
        /// band _90 and spi band _140 gives 3 + 2 = 5.
        /// </summary>
        float getPowerValue(BoomPositionAngle boomAgle)
        {


            float returnVal = 0;
            switch (shipDataInfo.shipStateOnWindDirection)
            {
                case ShipStateOnWindDirection.Poppa_SX:
                case ShipStateOnWindDirection.Poppa_DX:
                    switch (boomAgle)
                    {
                        case BoomPositionAngle._0:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnPoppa.ANGLE_0;
                            break;
                        case BoomPositionAngle._20:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnPoppa.ANGLE_20;
                            break;
                        case BoomPositionAngle._50:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnPoppa.ANGLE_50;
                            break;
                        case BoomPositionAngle._90:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnPoppa.ANGLE_90;
                            break;
                        case BoomPositionAngle._100:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnPoppa.ANGLE_100;
                            break;
                        case BoomPositionAngle._115:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnPoppa.ANGLE_115;
                            break;
                        case BoomPositionAngle._135:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnPoppa.ANGLE_135;
                            break;
                        case BoomPositionAngle._180:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnPoppa.ANGLE_180;
                            break;

                    }
              

                    // apply spi factor

                    if (spinnekerData.isSpiUp)
                    {
                        // change factor

                    switch (spinnekerData.spinnekerPositionAngle)
                    {
                        // In the Poppa states, spi bands 140 and 155 earn their full bonus only on
                        // Poppa_DX, and bands 180 and 215 only on Poppa_SX. The other side adds
                        // ANGLE_NOTGOOD instead, which is still a positive 2 with defaults.
                        case SpinnekerPositionAngle._140:
                                if (shipDataInfo.shipStateOnWindDirection == ShipStateOnWindDirection.Poppa_DX)
                                {
                                    returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromDX.ANGLE_140;
                                }
                                else
                                {
                                    returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromDX.ANGLE_NOTGOOD;                                  
                                }
                            break;
                        case SpinnekerPositionAngle._155:
                                if (shipDataInfo.shipStateOnWindDirection == ShipStateOnWindDirection.Poppa_DX)
                                {
                                    returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromDX.ANGLE_155;
                                }
                                else
                                {
                                    returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromDX.ANGLE_NOTGOOD;
                                }
                                break;
                        case SpinnekerPositionAngle._180:
                                if (shipDataInfo.shipStateOnWindDirection == ShipStateOnWindDirection.Poppa_SX)
                                {
                                    returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromSX.ANGLE_180;
                                }
                                else
                                {
                                    returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromSX.ANGLE_NOTGOOD;
                                }
                                break;
                        case SpinnekerPositionAngle._215:
                                if (shipDataInfo.shipStateOnWindDirection == ShipStateOnWindDirection.Poppa_SX)
                                {
                                    returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromSX.ANGLE_215;
                                }
                                else
                                {
                                    returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromSX.ANGLE_NOTGOOD;
                                }
                                break;


                    }

                    }


                   break;
                case ShipStateOnWindDirection.Traverso_DX_to_SX_DOWN:
                    switch (boomAgle)
                    {
                        case BoomPositionAngle._0:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromDX.ANGLE_0;
                            break;
                        case BoomPositionAngle._20:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromDX.ANGLE_20;
                            break;
                        case BoomPositionAngle._50:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromDX.ANGLE_50;
                            break;
                        case BoomPositionAngle._90:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromDX.ANGLE_90;
                            break;
                        case BoomPositionAngle._100:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromDX.ANGLE_100;
                            break;
                        case BoomPositionAngle._115:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromDX.ANGLE_115;
                            break;
                        case BoomPositionAngle._135:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromDX.ANGLE_135;
                            break;
                        case BoomPositionAngle._180:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromDX.ANGLE_180;
                            break;

                    }

                   

                    // On both DOWN states a raised spi always costs ANGLE_NEGATIVE, 3 by default,
                    // whatever its band.
                    if (spinnekerData.isSpiUp)
                    {
                        returnVal -= spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromDX.ANGLE_NEGATIVE;
                    }

                    break;
                case ShipStateOnWindDirection.Traverso_SX_to_DX_DOWN:
                    switch (boomAgle)
                    {
                        case BoomPositionAngle._0:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromSX.ANGLE_0;
                            break;
                        case BoomPositionAngle._20:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromSX.ANGLE_20;
                            break;
                        case BoomPositionAngle._50:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromSX.ANGLE_50;
                            break;
                        case BoomPositionAngle._90:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromSX.ANGLE_90;
                            break;
                        case BoomPositionAngle._100:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromSX.ANGLE_100;
                            break;
                        case BoomPositionAngle._115:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromSX.ANGLE_115;
                            break;
                        case BoomPositionAngle._135:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromSX.ANGLE_135;
                            break;
                        case BoomPositionAngle._180:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBeamreachFromSX.ANGLE_180;
                            break;

                    }

                 

                    if (spinnekerData.isSpiUp)
                    {

                        returnVal -= spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromSX.ANGLE_NEGATIVE;

                    }

                   break;
                case ShipStateOnWindDirection.Traverso_SX_to_DX_UP:
                    switch (boomAgle)
                    {
                        case BoomPositionAngle._0:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromSX.ANGLE_0;
                            break;
                        case BoomPositionAngle._20:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromSX.ANGLE_20;
                            break;
                        case BoomPositionAngle._50:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromSX.ANGLE_50;
                            break;
                        case BoomPositionAngle._90:
                            returnVal =powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromSX.ANGLE_90;
                            break;
                        case BoomPositionAngle._100:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromSX.ANGLE_100;
                            break;
                        case BoomPositionAngle._115:
                            returnVal =powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromSX.ANGLE_115;
                            break;
                        case BoomPositionAngle._135:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromSX.ANGLE_135;
                            break;
                        case BoomPositionAngle._180:
                            returnVal =powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromSX.ANGLE_180;
                            break;

                    }


                    if (spinnekerData.isSpiUp)
                    {

                        // change factor

                        switch (spinnekerData.spinnekerPositionAngle)
                        {
                            // Traverso_SX_to_DX_UP rewards spi bands 180 and 215; bands 140 and
                            // 155 add only ANGLE_NOTGOOD.
                            case SpinnekerPositionAngle._140:
                                returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromSX.ANGLE_NOTGOOD;

                                break;
                            case SpinnekerPositionAngle._155:
                                returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromSX.ANGLE_NOTGOOD;
                                break;
                            case SpinnekerPositionAngle._180:
                                returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromSX.ANGLE_180;

                                break;
                            case SpinnekerPositionAngle._215:
                                returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromSX.ANGLE_215;

                                break;


                        }

                    }

                    break;
                case ShipStateOnWindDirection.Traverso_DX_to_SX_UP:
                    switch (boomAgle)
                    {
                        case BoomPositionAngle._0:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromDX.ANGLE_0;
                            break;
                        case BoomPositionAngle._20:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromDX.ANGLE_20;
                            break;
                        case BoomPositionAngle._50:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromDX.ANGLE_50;
                            break;
                        case BoomPositionAngle._90:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromDX.ANGLE_90;
                            break;
                        case BoomPositionAngle._100:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromDX.ANGLE_100;
                            break;
                        case BoomPositionAngle._115:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromDX.ANGLE_115;
                            break;
                        case BoomPositionAngle._135:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromDX.ANGLE_135;
                            break;
                        case BoomPositionAngle._180:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnBroadreachFromDX.ANGLE_180;
                            break;

                    }


                    if (spinnekerData.isSpiUp)
                    {
                        // change factor

                        switch (spinnekerData.spinnekerPositionAngle)
                        {
                            // Traverso_DX_to_SX_UP mirrors this: bands 140 and 155 earn their
                            // values, while 180 and 215 add only ANGLE_NOTGOOD.
                            case SpinnekerPositionAngle._140:
                                returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromDX.ANGLE_140;

                                break;
                            case SpinnekerPositionAngle._155:
                                returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromDX.ANGLE_155;

                                break;
                            case SpinnekerPositionAngle._180:
                                returnVal += 
                                    spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromDX.ANGLE_NOTGOOD;

                                break;
                            case SpinnekerPositionAngle._215:
                                returnVal += spinnekerData.powerFactorBasedOnSpiAngle.basePowerOnBroadreachFromDX.ANGLE_NOTGOOD;

                                break;


                        }

                    }
                    break;
                case ShipStateOnWindDirection.Bolina_SX:
                case ShipStateOnWindDirection.Bolina_DX:
                    switch (boomAgle)
                    {
                        case BoomPositionAngle._0:
                            returnVal =powerFactorBasedOnBoomAngle.basePowerOnLuffing.ANGLE_0;
                            break;
                        case BoomPositionAngle._20:
                            returnVal =powerFactorBasedOnBoomAngle.basePowerOnLuffing.ANGLE_20;
                            break;
                        case BoomPositionAngle._50:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnLuffing.ANGLE_50;
                            break;
                        case BoomPositionAngle._90:
                            returnVal =powerFactorBasedOnBoomAngle.basePowerOnLuffing.ANGLE_90;
                            break;
                        case BoomPositionAngle._100:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnLuffing.ANGLE_100;
                            break;
                        case BoomPositionAngle._115:
                            returnVal =powerFactorBasedOnBoomAngle.basePowerOnLuffing.ANGLE_115;
                            break;
                        case BoomPositionAngle._135:
                            returnVal =powerFactorBasedOnBoomAngle.basePowerOnLuffing.ANGLE_135;
                            break;
                        case BoomPositionAngle._180:
                            returnVal = powerFactorBasedOnBoomAngle.basePowerOnLuffing.ANGLE_180;
                            break;

                    }


                    if (spinnekerData.isSpiUp)
                    {

                        returnVal += -5; // because its luffing we have a negative effect
               

                    }
                    break;
            }

            return returnVal;

        }

        /// <summary>
        /// Swings the main sail(s) to local Y val (0 with the wind from DX, 180 from SX) and plays
        /// the jibe sound, when the boat may jibe.
        /// </summary>
        void Jibing(float val)
        {
            if (!canStarmbate)
            {
                return;
            }
            foreach (Transform sail in MainSailTransform)
            {
                // Only Y changes, so any X or Z angle of the sails is kept, and every sail gets
                // the same Y.
                sail.localEulerAngles = new Vector3(sail.localEulerAngles.x, val, sail.localEulerAngles.z);
            }
            // Plays on a temporary audio source at the boat's position, independent of any
            // AudioSource on the boat.
            AudioSource.PlayClipAtPoint(strambata, transform.position);
        }



       
        /// <summary>
        /// Toggles the yaw hold and shows its state on the pressed object's ImageKeepRudder child:
        /// green while held, red when free. The red matches what goMobileButtonDown sets.
        /// </summary>
        void GotKeepRudderPress(GameObject _go)
        {
            if (keepRudder)
            {
                keepRudder = false;

                _go.transform.Find("ImageKeepRudder").GetComponent<Image>().color = Color.red;
            }
            else
            {
                keepRudder = true;
                _go.transform.Find("ImageKeepRudder").GetComponent<Image>().color = Color.green;
            }
        }

        // spinniker stuff

        void GotToggleSpiPress( GameObject _go)
        {
            // The button and its message component stay disabled until executeToggleSpi completes,
            // so a second toggle cannot start while an animation runs. The direction is always the
            // opposite of the current isSpiUp.
            _go.GetComponent<Button>().interactable = false;
            _go.GetComponent<BBUIButtonMessageForUUI>().enabled = false;
            if (spinnekerData.isSpiUp)
            {
                StartCoroutine(executeToggleSpi(false, _go));
            }
            else
            {
                StartCoroutine(executeToggleSpi(true, _go));
            }

        }

        /// <summary>
        /// Moves the spi on world Y by moveStepsValue per step, waiting activateDeactivateSpeed
        /// between steps, for at most 100 steps. Only on completion does it re-enable the button
        /// and flip isSpiUp. If the limit is reached first, for example when raising from world Y
        /// -60 at 0.5 per step, the loop ends with neither done.
        /// </summary>
        IEnumerator executeToggleSpi(bool wantGoUp, GameObject butt)
        {
            Vector3 scaleVal = Vector3.one;
            if (wantGoUp)
            {
                // The spi is activated before it moves, so every step is visible.
                spinnekerData.sliderSpinneker.SetActive(true);
                float newYVal = spinnekerData.spi.position.y;
                spinnekerData.spi.gameObject.SetActive(true);
                for (var x = 0; x < 100; x++)
                {
                    newYVal += spinnekerData.moveStepsValue;
                    spinnekerData.spi.position = new Vector3(spinnekerData.spi.position.x, newYVal, spinnekerData.spi.position.z);

                    yield return new WaitForSeconds(spinnekerData.activateDeactivateSpeed);
                    // A raise completes at world Y 0 or above. From -10 at 0.5 per step that takes
                    // 20 steps, or 2 seconds at 0.1 s each.
                    if (newYVal >= 0) //fin
                    {
                        butt.GetComponent<Button>().interactable = true;

                        butt.GetComponent<BBUIButtonMessageForUUI>().enabled = true;
                        spinnekerData.isSpiUp = true;
                        scaleVal = Vector3.one;


                        // Completion resets the scale and restores the local rotation and position
                        // captured in Start, so the final pose does not depend on where the steps
                        // ended. The slider is then set to 180 to match.
                        spinnekerData.spi.localScale = scaleVal;

                        spinnekerData.spi.localRotation = spinnekerData.startingRot;
                        spinnekerData.spi.localPosition = spinnekerData.startingPos;
                        spinnekerData.sliderSpinneker.GetComponentInChildren<Slider>().value = 180;

                        if(spinnekerData.spi.GetComponentInChildren<Cloth>())
                        {
                            // The Cloth is enabled only after a further 2 seconds, and ClothOnWind
                            // one frame later. The spi needs a ClothOnWind in its children for
                            // that last line to succeed.
                            yield return new WaitForSeconds(2);

                            spinnekerData.spi.GetComponentInChildren<Cloth>().enabled = true;

                            
                        }
                        yield return new WaitForEndOfFrame();
                        spinnekerData.spi.GetComponentInChildren<ClothOnWind>().enabled = true;
                        yield break;


                    }
                    else
                    {
                        // scaleVal starts at one, so the first increment already passes the cap
                        // and the spi stays at full scale while it rises.
                        scaleVal.x += 0.05f;
                        scaleVal.y += 0.05f;
                        scaleVal.z += 0.05f;
                        if (scaleVal.x >= 1)
                        {
                            spinnekerData.spi.localScale = Vector3.one;

                        }
                        else
                        {
                            spinnekerData.spi.localScale = scaleVal;
                        }
                    }

                }
            }
            else
            {
                // Lowering first hides the slider and stops ClothOnWind, then waits one frame
                // before moving.
                spinnekerData.sliderSpinneker.SetActive(false);
                spinnekerData.spi.GetComponentInChildren<ClothOnWind>().enabled = false;

                yield return new WaitForEndOfFrame();

                float newYVal = spinnekerData.spi.position.y;
                for (var x = 0; x < 100; x++)
                {
                    newYVal -= spinnekerData.moveStepsValue;
                    spinnekerData.spi.position = new Vector3(spinnekerData.spi.position.x, newYVal, spinnekerData.spi.position.z);

                    yield return new WaitForSeconds(spinnekerData.activateDeactivateSpeed);
                    // Scale drops by 0.05 per step from one, so the lowering ends after about 20
                    // steps with the spi deactivated at zero scale.
                    scaleVal.x -= 0.05f;
                    scaleVal.y -= 0.05f;
                    scaleVal.z -= 0.05f;
                    if (scaleVal.x <= 0)//fin
                    {
                        spinnekerData.spi.gameObject.SetActive(false);

                        butt.GetComponent<Button>().interactable = true;
                        butt.GetComponent<BBUIButtonMessageForUUI>().enabled = true;
                        spinnekerData.isSpiUp = false;
                        scaleVal = Vector3.zero;

                        spinnekerData.spi.localScale = scaleVal;

                        yield break;

                    }
                    else
                    {
                        spinnekerData.spi.localScale = scaleVal;
                    }

                }
            }

        }

        /// <summary>
        /// Locks the start button and replaces all Rigidbody constraints with a frozen Y position
        /// and frozen rotation, so physics can no longer lift, sink or spin the hull. FixedUpdate
        /// still turns and heels the hull by writing transform.rotation directly.
        /// </summary>
        void gotGoStartMove(GameObject _go)
        {
            _go.GetComponent<Button>().interactable = false;
            _go.GetComponent<BBUIButtonMessageForUUI>().enabled = false;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        }

    }
}
