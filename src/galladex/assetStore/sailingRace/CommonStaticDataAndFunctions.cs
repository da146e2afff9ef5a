/*
 * Shared static helpers and constants for a sailing race game. They cover boat kinds with their
 * prefab names, spawn heights and power factors, and a race-progress list kept as text lines in
 * persistent data. They also cover file, texture and string-parsing utilities, PlayerPrefs-backed
 * player identity and nickname, and coroutines that download or upload over HTTP. The network
 * coroutines report their outcome through the shared static executedRequest and
 * executedRequestResponce fields, which callers poll after starting one. UploadImage and
 * UploadFile clear the flag first, while getPlayerData only sets it, so a caller polling
 * getPlayerData clears it beforehand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System.IO;
using System.Globalization;
using galladex.assetStore.sailingRace;

namespace galladex.assetStore.sailingRace 
{

	/// <summary>
	/// Every member is static, so the class is used without an instance; deriving from
	/// MonoBehaviour gives it access to Instantiate.
	/// </summary>
	public class CommonStaticDataAndFunctions : MonoBehaviour 
	{
		/// <summary>
		/// Ways a race level may be created: no dynamic mode, from a file, or from a database.
		/// </summary>
		public enum RaceLevelCreationMode
		{
			NotUseDynamicMode = 0,
			CreateFromFile = 1,
			CreateFromDataBase = 2,

		}

		/// <summary>
		/// Each value pairs, by name suffix, with one prefab name, one Y position and one power
		/// factor constant below; instatiatePlayerBoat uses the first two.
		/// </summary>
		public enum BoatListType
		{
			SailingDinghy = 0,
			Eliot6M = 1,
			InternationalOneDesignWood = 2,
			TP52Yacth = 3,
			SailYacthF14Steel = 4,
		}


		/// <summary>
		/// Countdown lengths in seconds before a race starts, for single player and multiplayer;
		/// they are static and writable, so any scene can read or change them.
		/// </summary>
		public static int secondsPreparingRaceStart = 30;
		public static int secondsPreparingRaceStartMultiplayer = 30;
		/// <summary>
		/// Scene name carried between scenes; it is empty until something sets it.
		/// </summary>
		public static string sceneToLoad = string.Empty;

		/// <summary>
		/// Shared leaderboard rows; the list is null until some caller assigns it.
		/// </summary>
		public static List<CommonStaticDataAndFunctions.LeaderboardData> leaderboardData;

		/// <summary>
		/// One leaderboard row: name, score, avatar sprite, country flag texture, platform code,
		/// races won and boat code.
		/// </summary>
		public class LeaderboardData
		{
			public string _name ;
			public float _score ;
			public Sprite _avatar ;
			public Texture2D _country ;
			public int _platformCode ;
			public int raceWon;
			public int _boatCode ;
		}

		/// <summary>
		/// Substrings that can serve as the filter of getAllSavedCreateRaceLevelFiles, which
		/// matches any file name containing them.
		/// </summary>
		public const string LevelDataPostFixname = "RaceLeveldata";
		public const string LevelDataIconPostFixname = "RaceLevelIcon";


		/// <summary>
		/// Resources paths of the boat prefabs loaded by instatiatePlayerBoat; each must exist
		/// under a Resources folder for the load to find it.
		/// </summary>
		public const string SailingDinghyName = "PlayerBoat_SailingDinghy";
		public const string SailingEliot6MName = "PlayerBoat_Eliot6M";
		public const string SailingInternationalOneDesignWoodName = "PlayerBoat_InternationalOneDesignWood";
		public const string SailingTP52YacthName = "PlayerBoat_TP52Yacth";
		public const string SailingSailYacthF14SteelName = "PlayerBoat_SailYacthF14Steel";

		/// <summary>
		/// World Y at which each boat is spawned; it replaces the Y of the requested position, so
		/// each hull sits at its own height.
		/// </summary>
		public const float playerBoatYPosValue_TP52Yacth = 2.92f; 
		public const float playerBoatYPosValue_InternationalOneDesignWood = 1.59f;
		public const float playerBoatYPosValue_Eliot6M = 1.45f ;
		public const float playerBoatYPosValue_SailingDinghy = 1.32f;  
		public const float playerBoatYPosValue_SailYacthF14Steel = 1f;

		// powerFactorBasedOnBoat
		public const float PowerFactorBasedOnBoat_TP52Yacth = 3.2f; 
		public const float PowerFactorBasedOnBoat_InternationalOneDesignWood = 2.2f; 
		public const float PowerFactorBasedOnBoat_Eliot6M = 1.2f; 
		public const float PowerFactorBasedOnBoat_SailingDinghy = 1f; 
		public const float PowerFactorBasedOnBoat_SailYacthF14Steel = 3f; 

	
		public const string tmpMacImageSaved = "avatarImage";

		/// <summary>
		/// Set true by the network coroutines once their request ends, whether it succeeded or
		/// failed; executedRequestResponce then holds OK or FAIL.
		/// </summary>
		public static bool executedRequest;

		/// <summary>
		/// Removes the white spaces.
		/// </summary>
		/// <returns>The white space.</returns>
		/// <param name="s">S.</param>
		public static string RemoveWhiteSpace (string s)
		{
			// Keeps every character for which char.IsWhiteSpace is false, so tabs and line breaks
			// are dropped as well as spaces; "a b c" becomes "abc".
			return new string(s.Where(c => !char.IsWhiteSpace(c)).ToArray());
		}

		/// <summary>
		/// Loads the prefab for boatListType from Resources and instantiates it with rot, at pos's
		/// X and Z and at that boat's constant height. A value outside the enum matches no case and
		/// returns null.
		/// </summary>
		public static GameObject instatiatePlayerBoat(CommonStaticDataAndFunctions.BoatListType boatListType , Vector3  pos, Quaternion rot)
		{
			GameObject newPlayerBoat = null;
			switch(boatListType)
			{
			case CommonStaticDataAndFunctions.BoatListType.TP52Yacth:
				{
					newPlayerBoat = Instantiate((GameObject)Resources.Load(SailingTP52YacthName), new Vector3(pos.x, playerBoatYPosValue_TP52Yacth, pos.z), rot);
				}
				break;
			case CommonStaticDataAndFunctions.BoatListType.InternationalOneDesignWood:
				{
					newPlayerBoat = Instantiate((GameObject)Resources.Load(SailingInternationalOneDesignWoodName), new Vector3(pos.x, playerBoatYPosValue_InternationalOneDesignWood, pos.z), rot);
				}
				break;
			case CommonStaticDataAndFunctions.BoatListType.Eliot6M:
				{
					newPlayerBoat = Instantiate((GameObject)Resources.Load(SailingEliot6MName), new Vector3(pos.x, playerBoatYPosValue_Eliot6M, pos.z), rot);
				}
				break;
			case CommonStaticDataAndFunctions.BoatListType.SailingDinghy:
				{
					newPlayerBoat = Instantiate((GameObject)Resources.Load(SailingDinghyName), new Vector3(pos.x, playerBoatYPosValue_SailingDinghy, pos.z), rot);
				}
				break;
			case CommonStaticDataAndFunctions.BoatListType.SailYacthF14Steel:
				{
					newPlayerBoat = Instantiate((GameObject)Resources.Load(SailingSailYacthF14SteelName), new Vector3(pos.x, playerBoatYPosValue_SailYacthF14Steel, pos.z), rot);
				}
				break;
			}

			return newPlayerBoat;
		}

		#region local user data management


		/// <summary>
		/// Returns the progress list from the persistent file raceDoneList, creating the file with
		/// the single entry 0#1 on first use. Each entry is done#next: a finished race index and
		/// the index it unlocks. The seed therefore makes race 1 playable and counts race 0 as
		/// done.
		/// </summary>
		public static List<string> getRaceDoneList()
		{
			List<string> racesDone = new List<string>();
			List<string> lstRaces = new List<string>();
			if(fileExists("raceDoneList")){
				lstRaces = getStringList("raceDoneList");
				racesDone = lstRaces;
			}else{
				lstRaces.Add("0#1");
				saveStringList(lstRaces, "raceDoneList");
				// Re-reading the file just written makes the result exactly what is stored.
				racesDone = getStringList("raceDoneList");
			}

			return racesDone;
		}

		public static void setRaceDone(int idx)
		{
			List<string> racesDone = new List<string>();

			if(fileExists("raceDoneList")){
				racesDone = getStringList("raceDoneList");
				string to_save = idx.ToString() + "#" + (idx + 1).ToString();
				if(! racesDone.Contains(to_save)){
					racesDone.Add(to_save);
				}
				saveStringList(racesDone, "raceDoneList");
			}else{
				racesDone.Add("0#1");
				racesDone.Add(idx.ToString() + "#" + (idx + 1).ToString());
				saveStringList(racesDone, "raceDoneList");
			}
		}

		/// <summary>
		/// N = 5
		/// R = 1 2 3 4 5
		/// </summary>
		/// <returns><c>true</c>, if play race was caned, <c>false</c> otherwise.</returns>
		/// <param name="idx">Index.</param>
		public static bool canPlayRace(int idx)
		{
			bool can = false;
			List<string> racesDone = getRaceDoneList();
			foreach(string st in racesDone){
				string[] splitted =  st.Split('#');
				if(splitted[1] == idx.ToString())
				{
					can = true;
					break;
				}
			}

			return can;
		}

		/// <summary>
		/// A race counts as done when some entry's first field equals idx; the seed makes race 0
		/// count as done.
		/// </summary>
		public static bool isRaceDone(int idx)
		{
			bool can = false;
			List<string> racesDone = getRaceDoneList();
			foreach(string st in racesDone){
				string[] splitted =  st.Split('#');
				if(splitted[0] == idx.ToString())
				{
					can = true;
					break;
				}
			}
			
			return can;
		}

		#endregion
	
		/// <summary>
		/// Formats seconds as minutes:seconds:milliseconds. The cast applies to _time before the
		/// division, so minutes come from whole seconds. Milliseconds are the fractional part times
		/// 1000, rounded by the format. Example: 125.5 gives 2, 5 and 500, so the result is
		/// 02:05:500.
		/// </summary>
		public static string formatTimeRaceType(float _time)
		{
			int curmins = (int) _time / 60;
			float cursecs = _time % 60;
			float milliSecsAux = _time * 1000;
			milliSecsAux = milliSecsAux % 1000 ;
			
			string elapsedTime = string.Format("{0:00}:{1:00}:{2:000}",
			                                   curmins, (int) cursecs,milliSecsAux);
			return elapsedTime;		
		}


		
		/// <summary>
		/// Writes the texture as PNG to the given full path, replacing any existing file;
		/// EncodeToPNG needs a readable texture.
		/// </summary>
		public static void saveTexture(Texture2D texture, string _file)
		{			
			File.WriteAllBytes(_file, texture.EncodeToPNG());
		}

		/// <summary>
		/// Returns the full paths of files directly inside persistent data whose names contain
		/// filter; subfolders are not searched.
		/// </summary>
		public static string[] getAllSavedCreateRaceLevelFiles(string filter)
		{
			string[] filePaths = Directory.GetFiles(Application.persistentDataPath, "*"+ filter +"*",SearchOption.TopDirectoryOnly);
			return filePaths;
		}

		/// <summary>
		/// Writes one line per entry to persistent data, overwriting the file; getStringList reads
		/// the lines back in the same order.
		/// </summary>
		public static void saveStringList(List<string> dataList , string fileName)
		{
			File.WriteAllLines(Application.persistentDataPath + "/"+ fileName, dataList.ToArray());
		}

		/// <summary>
		/// Writes data to a persistent-data file, replacing whatever it held.
		/// </summary>
		public static void saveFile(string fileName, string data)
		{
			StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/"+ fileName);
			writer.Write(data);
			writer.Close();
		}

		/// <summary>
		/// Reads every line into a list. The path is taken relative to persistent data unless
		/// addPersistemtDtaPathPrefix is false, in which case fileName is used as given. A missing
		/// file makes StreamReader throw.
		/// </summary>
		public static List<string> getStringList (string fileName, bool addPersistemtDtaPathPrefix = true)
		{
			List<string> listResult = new List<string>();
			if(addPersistemtDtaPathPrefix)
			{
				using (StreamReader sr = new StreamReader(Application.persistentDataPath + "/"+ fileName))
				{
					string line;
					while ((line = sr.ReadLine()) != null)
					{							
						listResult.Add(line);
					}					
				}
			}
			else
			{
				using (StreamReader sr = new StreamReader(fileName))
				{
					string line;
					while ((line = sr.ReadLine()) != null)
					{							
						listResult.Add(line);
					}					
				}
			}
			return listResult;
		}

		/// <summary>
		/// Checks a name relative to persistent data, the same prefix the list and save helpers
		/// use.
		/// </summary>
		public static bool fileExists(string fName)
		{
			return File.Exists(Application.persistentDataPath + "/"+ fName);
		}

		/// <summary>
		/// Returns the identifier stored under the PlayerPrefs key UNIQUE_IDENTIFIER. On the first
		/// call it is created from SystemInfo.deviceUniqueIdentifier or, if that is empty, from 36
		/// random letters and digits. Later calls return the stored value even if the device
		/// identifier changes.
		/// </summary>
		public static string getSetRandUniqueIdentifier()
		{
			string deviceId = SystemInfo.deviceUniqueIdentifier;

			string id = string.Empty;
			if (!PlayerPrefs.HasKey("UNIQUE_IDENTIFIER"))
			{
				// generate a random ID out of letters and numbers
				if(!string.IsNullOrEmpty(deviceId))
				{
					id = deviceId;
				}
				else
				{
					string validChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
					for (int i = 0; i < 36; i++)
					{
						// Integer Random.Range excludes its upper bound, so rnd is a valid index
						// from 0 to 61.
						int rnd = Random.Range(0, validChars.Length);
						string nextChar = validChars.Substring(rnd, 1);
						id += nextChar;
					}
				}

				PlayerPrefs.SetString("UNIQUE_IDENTIFIER", id);
			}
			else
			{
				id = PlayerPrefs.GetString("UNIQUE_IDENTIFIER");
			}
			Debug.Log("UniqueId : " + id);
			return id;
		}

		/// <summary>
		/// Stores a nickname only on the first call: _nick if one is given, otherwise Player_ plus
		/// a random number. Every later call ignores _nick and returns the stored name.
		/// </summary>
		public static string setGetPlayerNick(string _nick = null)
		{
			string nick = string.Empty;
			if (!PlayerPrefs.HasKey("PLAYER_NICK"))
			{
				if(string.IsNullOrEmpty(_nick))
				{
					// The upper bound is exclusive, so the number runs from 9999 to 999998.
					int number = UnityEngine.Random.Range (9999, 999999);
					nick = "Player_" + number.ToString ();
				}
				else
				{
					nick = _nick;
				}

				PlayerPrefs.SetString("PLAYER_NICK", nick);
			}
			else
			{
				nick = PlayerPrefs.GetString("PLAYER_NICK");
			}
			
			Debug.Log("Nick : " + nick);
			return nick;
		}

		/// <summary>
		/// Builds a new guest name on each call without storing it, with a number from 99999 to
		/// 999998.
		/// </summary>
		public static string getRandomNickName()
		{
			int number = UnityEngine.Random.Range (99999, 999999);
			string nick = "Guest_" + number.ToString();
			return nick;
		}

		/// <summary>
		/// Holds OK or FAIL from the last network coroutine that finished; read it together with
		/// executedRequest.
		/// </summary>
		public static string executedRequestResponce = string.Empty;
		
		#region server methods
		/// <summary>
		/// Ensures the persistent-data file _fileName is current. If it was created today, it is
		/// kept and OK is reported at once. Otherwise it is downloaded from the server under the
		/// same name and saved, with OK or FAIL reported.
		/// </summary>
		public static IEnumerator getPlayerData(string _fileName)
		{

			if(File.Exists(Application.persistentDataPath + "/"+ _fileName))
			{
				System.DateTime day_file_creation = System.DateTime.Now.Date;					
				System.DateTime day_file_now = File.GetCreationTime(Application.persistentDataPath + "/"+ _fileName).Date;
				Debug.Log (_fileName + ") ------->>> getPlayerData file data : " + day_file_creation + " : " + day_file_now);
				// Only calendar dates are compared, so a file created on any earlier day is
				// fetched again.
				if(day_file_creation == day_file_now)
				{
					executedRequestResponce = "OK";
					executedRequest = true;
					yield break;
				}
			}
		
			string url = "http://www.sailing-server.example/_newapps/sailingRace/assetStoreVersion/shipData/" + _fileName;
			WWW w = new WWW(url);
			
			yield return w;
			if (w.error != null)
			{
				Debug.Log(w.error);
				
				executedRequest = true;
				executedRequestResponce = "FAIL";
				
			}
			else
			{
				Debug.Log("getPlayerData SUCCESS");
				executedRequestResponce = "OK";

				// we save the txt file
				saveFile(_fileName, w.text);
				
				executedRequest = true;
				
			}		
		}		

		/// <summary>
		/// Downloads an image by name and saves it as PNG under the same name in persistent data.
		/// On an error, it logs and stops without saving and without setting executedRequest.
		/// </summary>
		public static IEnumerator DownloadThenSaveImage(string _name)
		{
			Texture2D texture = new Texture2D(1, 1);
			
			string url = "http://www.sailing-server.example/_newapps/sailingRace/assetStoreVersion/images/" + _name;
			WWW w = new WWW(url);
			yield return w;
			if (w.error != null)
			{
				Debug.Log("DownloadThenSaveImage Error : "+ w.error);
				yield break;
			}
			else
			{
				texture = w.texture;	
			}
			
			// we save the image
			saveTexture(texture, Application.persistentDataPath + "/"+ _name);
			// A half-second pause after saving, so a caller yielding on this coroutine resumes
			// only after it.
			yield return new WaitForSeconds(0.5f);			
		}

		/// <summary>
		/// Posts the file at the given full path as the multipart field file, named by the field
		/// fname. Clearing executedRequest first makes pollers wait for this request rather than an
		/// earlier one. A missing file throws in ReadAllBytes before anything is sent.
		/// </summary>
		public static IEnumerator UploadImage(string fileAndPathToUpload, string _name)
		{
			Debug.Log ("----1--->> UploadImage fileAndPathToUpload : " + fileAndPathToUpload);
			Debug.Log ("----1--->> UploadImage exists : " + File.Exists(fileAndPathToUpload));
			executedRequest = false;
			string url = "http://www.sailing-server.example/_newapps/sailingRace/assetStoreVersion/UploadImage.php";			
			WWWForm form = new WWWForm();
			form.AddField("fname", _name);
			form.AddBinaryData("file", File.ReadAllBytes(fileAndPathToUpload), _name, "image/png");
			WWW w = new WWW(url, form);
			yield return w;
			Debug.Log("----2--->> UploadImage fileAndPathToUpload : " + w.text);
			if (w.error != null)
			{
				Debug.Log(w.error);
				
				executedRequest = true;
				executedRequestResponce = "FAIL";
			}
			else
			{
				Debug.Log(w.text);
				executedRequest = true;
				executedRequestResponce = "OK";
				
			}
		}

		/// <summary>
		/// Same flow as UploadImage, but the file's text goes in the form field action instead of
		/// binary data.
		/// </summary>
		public static IEnumerator UploadFile(string fileAndPathToUpload, string _name)
		{
			Debug.Log ("----1--->> UploadFile fileAndPathToUpload : " + fileAndPathToUpload);
			Debug.Log ("----1--->> UploadFile exists : " + File.Exists(fileAndPathToUpload));
			executedRequest = false;
			string url = "http://www.sailing-server.example/_newapps/sailingRace/assetStoreVersion/UploadFile.php";			
			WWWForm form = new WWWForm();
			form.AddField("fname", _name);
			form.AddField("action", File.ReadAllText(fileAndPathToUpload));
			WWW w = new WWW(url, form);
			yield return w;
			Debug.Log("----2--->> UploadFile fileAndPathToUpload : " + w.text);
			if (w.error != null)
			{
				Debug.Log(w.error);
				
				executedRequest = true;
				executedRequestResponce = "FAIL";
			}
			else
			{
				Debug.Log(w.text);
				executedRequest = true;
				executedRequestResponce = "OK";
				
			}
		}		

 

		#endregion

		#region vector3 and quaternion from string

		/// <summary>
		/// Parses text such as (1.5, 2.0, 3.0), the form Vector3.ToString gives. The surrounding
		/// parentheses are optional, and spaces after commas are accepted by float.Parse. Invariant
		/// culture fixes '.' as the decimal mark. Fewer than three parts throws.
		/// </summary>
		public static Vector3 StringToVector3(string sVector)
		{
			// Remove the parentheses
			if (sVector.StartsWith ("(") && sVector.EndsWith (")")) {
				sVector = sVector.Substring(1, sVector.Length-2);
			}
			
			// split the items
			string[] sArray = sVector.Split(',');
			
			// store as a Vector3
			Vector3 result = new Vector3(
				float.Parse(sArray[0], CultureInfo.InvariantCulture),
				float.Parse(sArray[1], CultureInfo.InvariantCulture),
				float.Parse(sArray[2], CultureInfo.InvariantCulture));
			
			return result;
		}


		/// <summary>
		/// Same parsing for four components in x, y, z, w order, passed to the constructor without
		/// normalising.
		/// </summary>
		public static Quaternion StringToQuaternion(string sQuaternion)
		{
			// Remove the parentheses
			if (sQuaternion.StartsWith ("(") && sQuaternion.EndsWith (")")) {
				sQuaternion = sQuaternion.Substring(1, sQuaternion.Length-2);
			}
			
			// split the items
			string[] sArray = sQuaternion.Split(',');
			
			// store as a Quaternion
			Quaternion result = new Quaternion(
				float.Parse(sArray[0], CultureInfo.InvariantCulture),
				float.Parse(sArray[1], CultureInfo.InvariantCulture),
				float.Parse(sArray[2], CultureInfo.InvariantCulture),
				float.Parse(sArray[3], CultureInfo.InvariantCulture));
			
			return result;
		}
		#endregion



		/// <summary>
		/// Resamples source to the target size by bilinear sampling at each target pixel's
		/// normalised coordinate j/width, i/height. For example, scaling from 4 pixels wide to 2
		/// samples u = 0 and 0.5. The source must be readable, and the result has no mipmaps.
		/// </summary>
		public static Texture2D ScaleTexture(Texture2D source,int targetWidth,int targetHeight) 
		{
			Texture2D result = new Texture2D(targetWidth,targetHeight,source.format,false);
			
			
			for(int i =0; i < result.height;++i)
			{
				for(int j = 0; j < result.width; ++j)
				{
					Color newColor = (source.GetPixelBilinear((float)j/result.width,(float)i/result.height));
					result.SetPixel(j,i,newColor);
				}
			}

			result.Apply();
			return result;
		}

		/// <summary>
		/// Cuts a disc of radius r out of sourceTex. Pixels within r of the centre are copied and
		/// the rest set to clear, shifted so the bounding square's corner lands at 0,0. The loop
		/// variable y walks the source's x axis around cx, and x walks its y axis around cy. h
		/// becomes the width and w the height. Example: r = 50 and cx = cy = 100 read source pixels
		/// 50 to 149 and write 0 to 99, so h and w must cover 2r.
		/// </summary>
		public static Texture2D CalculateTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex)
		{
			Texture2D NTexture = new Texture2D(h, w);
			for (int y = (int)(cx - r); y < cx + r; y++)
			{
				for (int x = (int)(cy - r); x < cy + r; x++)
				{
					float dx = (y - cx);
					float dy = (x - cy);
					float distance = Mathf.Sqrt(dx * dx + dy * dy);
					
					if (distance <= r)
					{
						NTexture.SetPixel(y - (int)(cx - r), x - (int)(cy - r), sourceTex.GetPixel(y, x));
					}
					else
					{
						NTexture.SetPixel(y - (int)(cx - r), x - (int)(cy - r), Color.clear);
					}
				}
			}
			
			NTexture.Apply();
			
			return NTexture;
		}	

		/// <summary>
		/// Encodes the texture as PNG and returns it as Base64 text; getSpriteFromBytes reverses
		/// this.
		/// </summary>
		public static string getStringByteFromTexture(Texture2D tex)
		{
			byte[] bytes = tex.EncodeToPNG();
			string base64String = System.Convert.ToBase64String(bytes);
			return base64String;
		}

		/// <summary>
		/// Decodes Base64 image data into a new texture, whose size LoadImage replaces, and wraps
		/// the whole texture in a sprite pivoted at its centre.
		/// </summary>
		public static  Sprite getSpriteFromBytes(string bArray)
		{
			Sprite _sp = null;
			Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			tex.LoadImage(System.Convert.FromBase64String(bArray));
			_sp  = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));			
			return _sp;
		}


		
		/// <summary>
		/// Loads a flag texture from Resources named by the country code. An empty code or XX, the
		/// fallback GetCountryCodeViaIP stores, loads the resource NULL instead; a code with no
		/// matching resource gives null.
		/// </summary>
		public static Texture2D getImageFromCountryCode(string code)
		{
			Texture2D tex;
			if(code.Length == 0 || code == "XX" )
			{
				tex = Resources.Load("NULL") as Texture2D;
				return tex;
			}
			else
			{
				tex = Resources.Load(code) as Texture2D;
				return tex;
			}
		}

		/// <summary>
		/// Loads an image file into a new texture, which LoadImage resizes from its 2x2 start;
		/// returns null when the file doesn't exist. Passing addPersistentPath as false treats
		/// fileName as a full path.
		/// </summary>
		public static Texture2D getTextureFromFile(string fileName , bool addPersistentPath = true)
		{
			Texture2D mSprite = null;
			string path = string.Empty;
			if(addPersistentPath)
			{
				path = Application.persistentDataPath + "/"+ fileName;
			}
			else
			{
				path = fileName;
			}
			if(File.Exists(path))
			{
				byte[] bytesImage = File.ReadAllBytes(path);
				mSprite = new Texture2D(2,2);
				mSprite.LoadImage(bytesImage);
			}
			return mSprite;		
		}

		/// <summary>
		/// https://ipinfo.io/json
		/// </summary>
		/// <returns>The country code via I.</returns>
		public static IEnumerator GetCountryCodeViaIP()
		{
			string countryCode = "XX";
			string url = "https://ipinfo.io/json";
			WWW www = new WWW(url);
			float startTime = Time.time;
			while(!www.isDone)
			{
				if(www.error != null || (Time.time-startTime > 8) )
				{
					break;
				}
				yield return new WaitForSeconds(0.2f);
			}
			
			if(www.error != null)
			{//error conecting to URL
				Debug.Log(www.error);
				countryCode = "XX";
				PlayerPrefs.SetString("countryCode", countryCode);
			}
			else
			{
				// Takes the two characters that start 11 past the word country, skipping country":
				// " in the JSON, so "country": "FR" yields FR. This relies on that exact spacing.
				countryCode = www.text.Substring(www.text.IndexOf("country")+11,2);
				if(countryCode.Length == 2){
					PlayerPrefs.SetString("countryCode", countryCode);
				}
				else{
					PlayerPrefs.SetString("countryCode", "XX");
				}
			}	

			Debug.Log("CountryCode from IP: " + countryCode);			
		}
		
		
		
		/// <summary>
		/// Formats money with no decimals. Values below 10 become a plain rounded number; larger
		/// ones get the current culture's group separators, so 12345.6 becomes 12,346 in an English
		/// culture.
		/// </summary>
		public static string getCashValueFromFloat(float value)
		{
			string _cash = string.Empty;
			if(value < 10)
			{
				_cash = string.Format("{0:0}", value);
			}
			else
			{
				_cash = string.Format("{0:0,0}", value);
			}	
			
			return _cash;
		}





		/// <summary>
		/// 0 = unknow
		/// 1 = android
		/// 2 = ios
		/// 3 = mac os x
		/// 4 = Windows
		/// 5 = WebGL
		/// </summary>
		public static int setPlayerDevicePlatfom()
		{
			int platfomName = 0;			
			switch(Application.platform) 
			{    
			case RuntimePlatform.Android: 
				platfomName = 1;
				break;
			case RuntimePlatform.IPhonePlayer: 
				platfomName = 2;
				break;
			case RuntimePlatform.OSXEditor: 
				platfomName = 3;
				break;
			case RuntimePlatform.OSXPlayer: 
				platfomName = 3;
				break;
			case RuntimePlatform.WindowsPlayer: 
				platfomName = 4;
				break;
			case RuntimePlatform.WebGLPlayer: 
				platfomName = 5;
				break;
				
			case RuntimePlatform.WindowsEditor:
				platfomName = 4;
				break;
				
			case RuntimePlatform.WSAPlayerARM:
				platfomName = 4;
				break;
				
			case RuntimePlatform.WSAPlayerX86:
				platfomName = 4;
				break;
				
			case RuntimePlatform.WSAPlayerX64:
				platfomName = 4;
				break;
			}
			return platfomName;
		}
		
		/// <summary>
		/// Loads the icon for a code from setPlayerDevicePlatfom; 0 and any other unmatched value
		/// load platformUnknown.
		/// </summary>
		public static Texture2D getPlatfomImage(int _platform)
		{
			Texture2D _img = null;
			switch(_platform)
			{
			case 2:			
				_img = Resources.Load("platfomIOS") as Texture2D;			
				break;
			case 1:			
				_img = Resources.Load("platformAndroid") as Texture2D;			
				break;
			case 3:			
				_img = Resources.Load("platformMac") as Texture2D;			
				break;
			case 4:			
				_img = Resources.Load("platformWindows") as Texture2D;			
				break;
			case 5:			
				_img = Resources.Load("platformWebGL") as Texture2D;			
				break;
			default:			
				_img = Resources.Load("platformUnknown") as Texture2D;
				break;
			}
			
			return _img;
			
		}
		
		
		
		/// <summary>
		/// Returns the text after the first occurrence of value in searchTxt, so ("key=42", "=")
		/// gives "42". It returns null when either string is null or empty or value is not found. A
		/// match at the very end gives an empty string.
		/// </summary>
		public static string TextFollowing(string searchTxt, string value)
		{
			if (!(string.IsNullOrEmpty(searchTxt) || string.IsNullOrEmpty(value)))
			{
				int i = searchTxt.IndexOf(value);
				if (0 <= i)
				{
					int j = i + value.Length;
					if (j <= searchTxt.Length)
					{
						return searchTxt.Substring(j);
					}
				}
			}
			return null;
		}		
	}
}
