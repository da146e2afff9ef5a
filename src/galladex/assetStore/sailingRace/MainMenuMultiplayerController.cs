using UnityEngine;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// The MainMenuMultiplayer scene's script: publishes the player's nick and properties, connects,
    /// joins or creates the room of the chosen level and loads that level's multiplayer scene.
    /// </summary>
    public class MainMenuMultiplayerController : Photon.PunBehaviour
    {
        void Start()
        {
            PhotonNetwork.playerName = GlobalPlayerData.playerNick;
            // These are set before connecting. The readers in PhotonCustomProperties cast
            // PlatformCode to string and SkillCode to int, so the types stored here must match.
            PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable()
            {
                { PhotonCustomProperties.AvatarImage, GlobalPlayerData.playerAvatar },
                { PhotonCustomProperties.PlatformCode, GlobalPlayerData.platformCode.ToString() },
                { PhotonCustomProperties.SkillCode, GlobalPlayerData.raceWon }
            });

            // "1.0" is the game version; only clients with the same version meet.
            PhotonNetwork.ConnectUsingSettings("1.0");
        }

        public override void OnJoinedLobby()
        {
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = 8;
            roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { PhotonCustomProperties.RaceLevelCode, GlobalPlayerData.currentLevelToPlay } };

            // There is one room per level: level 3 joins "SailingRace_3", so players of the same
            // level share it, up to 8.
            PhotonNetwork.JoinOrCreateRoom("SailingRace_" + GlobalPlayerData.currentLevelToPlay, roomOptions, TypedLobby.Default);
        }

        public override void OnJoinedRoom()
        {
            foreach (GlobalPlayerData.DynamicLevelsUIData level in GlobalPlayerData.dynamicLevelsUIData)
            {
                if (level.levelIdx == GlobalPlayerData.currentLevelToPlay)
                {
                    PhotonNetwork.LoadLevel(level.sceneName + "Multiplayer");
                    return;
                }
            }
            Debug.Log("Hops! Level Not Found : " + GlobalPlayerData.currentLevelToPlay);
        }
    }
}
