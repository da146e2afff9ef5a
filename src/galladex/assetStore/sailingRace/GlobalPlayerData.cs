/*
 * Keeps the player's profile, coins, owned boats and race results in static fields, so the values
 * outlive scene loads and any script can read or write them without a reference. Nested plain
 * classes describe the world-best player, ghost entries, a race level built from buoy positions,
 * and the entries for dynamically created levels. setDynamicUIData rebuilds the last list by
 * reading each saved level file as KEY=value lines.
 */
using UnityEngine;
using System.Collections.Generic;


namespace galladex.assetStore.sailingRace{
public class GlobalPlayerData : MonoBehaviour {

	public static string playerNick;
	public static string playerCountry;
	public static string playerEMail;
	public static string playerPassword;
	public static string playerAvatar;
	/// <summary>
	/// The hangar compares this with prices and formats it for display, and its coin flow changes
	/// it locally only after the server confirms.
	/// </summary>
	public static float playerCoins;
	public static Texture2D avatarTexture;
	public static Sprite avatarSprite;
	public static string uniqueID;
	public static int raceWon;
	public static int raceLost;
	public static string canPlay;
	public static string isfacebook;
	public static string confirmed;

	public static int platformCode;

	/// <summary>
	/// The hangar compares this with its selected index to colour the in-use image green or red.
	/// </summary>
	public static int currentBoatInUse;

	/// <summary>
	/// The hangar clears this before it reloads scene 0 after a boat purchase or boat change.
	/// </summary>
	public static bool loggedIn = false;

	/// <summary>
	/// Indexed by boat number; the hangar treats an entry of 1 as a boat the player has and shows
	/// the select button instead of buy.
	/// </summary>
	public static int [] boatCodeList = new int [11];



	public static bool isGuest = false;  
	


	public static float currentSceneBestScore = 0.0f;

	public class WorldBestPlayerData{
		public string _name;
		public float _score;
		public Sprite _avatar;
		public Texture2D _country;
		public int _boatCode;
		public int _platformCode;
		public int raceWon;

	}
	public static WorldBestPlayerData worldBestPlayerData = new WorldBestPlayerData();

	//=====  GHOST MODE  ================ 
	public class GhostDataList{
		public string _name;
		public float _score;
		public Sprite _avatar;
		public Texture2D _country;
		public string _fileName;
		public int _boatCode;
		public int _platformCode;
		public int raceWon;



	}
	public static List<GhostDataList> ghostDataList = new List<GhostDataList>();

	//===== Load from file DYNAMIC CREATION =========
	public class ToCreateDinamicallyRaceLevelData{
		public int raceIdx;
		public string raceMaxTime;
		public string level_name;
		public string level_desc;
		public string icon_filename;
		public string scenename;
		public int type;
		
		public string creator_name;
		public string creator_mail;
		
		
		public Vector3 	starting_buoy_pos = Vector3.zero;
		public Quaternion starting_buoy_rot = Quaternion.identity;
		public Vector3 	end_buoy_pos = Vector3.zero;
		public Quaternion end_buoy_rot = Quaternion.identity;
		
		public Vector3[] buoyListV3 = new Vector3[11];
		public Quaternion[] buoyListQ = new Quaternion[11];
		
		public string[] buoyListV3_string = new string[11];
		public string[] buoyListQ_string = new string[11];
		
		public string starting_buoy_pos_string = string.Empty;
		public string starting_buoy_rot_string = string.Empty;
		
		public string end_buoy_pos_string = string.Empty;
		public string end_buoy_rot_string = string.Empty;
		
		
	}
	public static ToCreateDinamicallyRaceLevelData toCreateDinamicallyRaceLevelData = new ToCreateDinamicallyRaceLevelData();

	public class DynamicLevelsUIData{
		public string sceneName;
		public string levelName;
		public string levelDescription;
		public Texture2D levelTexture;
		public string numberOfBuoy;
		public int levelIdx;
		public string maxTime;
		
	}
	public static List<DynamicLevelsUIData> dynamicLevelsUIData = new List<DynamicLevelsUIData>();

	/// <summary>
	/// Replaces the list rather than appending to it, so a repeat call gives a fresh set without
	/// duplicates; one entry is added per file, even if none of its keys match.
	/// </summary>
	public static void setDynamicUIData(){
		dynamicLevelsUIData = new List<DynamicLevelsUIData>();
		
		string [] data = CommonStaticDataAndFunctions.getAllSavedCreateRaceLevelFiles("RaceLeveldata");
		
		for(int i=0;i<data.Length;i++){
			DynamicLevelsUIData ch = new DynamicLevelsUIData();
			
			// Each line is split at '=', with part 0 picking the field and part 1 the value, so
			// "LEVEL_NAME=Bay=North" yields "Bay".
			List<string> lines = CommonStaticDataAndFunctions.getStringList(data[i],false);
			foreach(string va in lines){
				string[] tmpLine = va.Split('=');
				// The switch keys only on tmpLine[0], so each pass over the parts assigns the same
				// field with the same value.
				for(int j=0;j<tmpLine.Length;j++){
					switch(tmpLine[0]){
					case "LEVEL_NAME":
						ch.levelName = tmpLine[1];
						break;
					case "LEVEL_DESC":
						ch.levelDescription = tmpLine[1];
						break;
					case "SCENE_NAME":
						ch.sceneName = tmpLine[1];
						break;
					case "LEVEL_ICON":
						ch.levelTexture = CommonStaticDataAndFunctions.getTextureFromFile(tmpLine[1],true);
						break;
					case "LEVEL_RACE_INDEX":
						// int.Parse throws on a non-numeric value such as "three", stopping the
						// rebuild with the list holding only earlier files.
						ch.levelIdx = int.Parse(tmpLine[1]);
						break;
					case "LEVEL_MAX_TIME":
						ch.maxTime = tmpLine[1];
						break;
					
						
					}
				}
				
			}
			
			dynamicLevelsUIData.Add(ch);
		}
		
		
	}



	//======  SELECTED LEVELS =========
	public static int currentLevelToPlay = 1;

}
}
