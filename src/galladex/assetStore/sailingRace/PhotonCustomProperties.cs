using UnityEngine;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// Reads the room's and the players' custom properties under the keys the game sets.
    /// </summary>
    public class PhotonCustomProperties : MonoBehaviour
    {
        public const string RaceLevelCode = "RaceLevelCode";
        public const string ArrivalOrder = "ArrivalOrder";
        public const string AvatarImage = "AvatarImage";
        public const string CountryCode = "CountryCode";
        public const string PlatformCode = "PlatformCode";
        public const string SkillCode = "SkillCode";

        public static int getCurrentRaceLevelCode()
        {
            // Unboxing throws unless the room's value is an int; MainMenuMultiplayerController
            // sets it when the room is created.
            return (int)PhotonNetwork.room.CustomProperties[RaceLevelCode];
        }

        public static string getAvatarImage(PhotonPlayer _player)
        {
            return (string)_player.CustomProperties[AvatarImage];
        }

        public static string getCountryCode(PhotonPlayer _player)
        {
            return (string)_player.CustomProperties[CountryCode];
        }

        public static string getPlatformCode(PhotonPlayer _player)
        {
            // It is stored as platformCode.ToString(), hence the string cast.
            return (string)_player.CustomProperties[PlatformCode];
        }

        public static int getSkillCode(PhotonPlayer _player)
        {
            // It holds raceWon as set in MainMenuMultiplayerController, so it must be stored as an
            // int.
            return (int)_player.CustomProperties[SkillCode];
        }
    }
}
