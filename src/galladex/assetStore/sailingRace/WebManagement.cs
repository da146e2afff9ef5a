/*
 * Static Unity coroutines that connect a sailing race game to server-side PHP scripts: they fetch
 * race level definitions, save them to local files with their icons, load and update player
 * records, post race results, and fetch leaderboards and ghost lists. Each request coroutine posts
 * a WWWForm whose "action" field picks the operation and waits for the reply. It then turns the
 * reply into a status in the shared static loginAccessResult and writes parsed data into static
 * fields of GlobalPlayerData or CommonStaticDataAndFunctions. Nothing is returned, so a caller
 * starts one with StartCoroutine and reads those fields once it has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;

namespace galladex.assetStore.sailingRace {
    /// <summary>
    /// Every member is static, so the class keeps no per-instance state. It derives from
    /// MonoBehaviour, but its coroutines only run when some MonoBehaviour passes them to
    /// StartCoroutine.
    /// </summary>
    public class WebManagement : MonoBehaviour {

    	/// <summary>
    	/// This is the single status channel for every coroutine here: each one sets OnWorking
    	/// first and a final state last. If two coroutines run at the same time, whichever finishes
    	/// last decides the value the caller reads. Before any call it holds None, the enum's first
    	/// member.
    	/// </summary>
    	public static LoginAccessResult loginAccessResult;						//Current state of login
        /// <summary>
        /// Each request appends a script file name to this prefix, for example prefix +
        /// "races.php". The icon download in ie_saveAllLevelsToFiles builds its own address with an
        /// images folder instead of using this constant, so moving the server means changing both
        /// places.
        /// </summary>
        public const string ActionsPhpScriptsFolderPrefix = "http://www.sailing-server.example/_newapps/sailingRace/assetStoreVersion/";
        /// <summary>
        /// Only ie_GetNumberOfLevels writes this, storing the raw reply on success. On a failed
        /// request it keeps whatever value it held before.
        /// </summary>
        public static string callBackResult = string.Empty;

        #region SAVE ALL LEVEL TO FILE SYSTEM
        /// <summary>
        /// Fetches every level row with action "getAll" and writes one "KEY=value" text file per
        /// level through saveStringList. For each level it then downloads the icon, saves it under
        /// persistentDataPath, and appends a UI entry to GlobalPlayerData.dynamicLevelsUIData. The
        /// status becomes JobDone only after all rows are processed, or JobFail if the first
        /// request fails.
        /// </summary>
        public static IEnumerator ie_saveAllLevelsToFiles() {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "getRaceToCreateData.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                // The form sends no racename, unlike ie_GetDinamicRaceData, so the reply is
                // expected to hold every level rather than a single one.
                form.AddField("action", "getAll");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                // An empty body is treated as the server being unreachable. A failed request
                // leaves the text empty.
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_GetDinamicRaceData Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    //we need to split them using the '%' char
            		string[] rowData = _return.Split('%');
            		// Each '%'-separated chunk is one level record.
            		for(int x=0; x<rowData.Length; x++) {
            			Debug.Log(x+")ie_saveAllLevelsToFiles result : "+rowData[x]);

            			// Chunks shorter than 10 characters are skipped. This drops the empty
            			// piece produced by a trailing '%' and other fragments too short to be a
            			// record.
            			if(rowData[x].Length<10) continue;

            			// Fields inside a record are '#'-separated and positional. Index 0 is the
            			// name, 1 the description, 2 the icon file, 3 the scene, 4 to 7 the start
            			// and end poses, 8 to 10 the type and creator, 11 to 32 the buoy pairs, 33
            			// the race index and 34 the max time.
            			string[] rowDetail = rowData[x].Split('#');

            			//create the string list of any single level
						List<string> tmpDataList = new List<string>();
						// Turns each positional field into a "KEY=value" line. The keys match the
						// switch in ie_GetDinamicRaceDataFromFile, so the saved file can be parsed
						// back by key instead of by position.
						for(int z=0; z<rowDetail.Length; z++) {
							string tmpData = string.Empty;
							switch(z) {
								case 0: tmpData = "LEVEL_NAME="+rowDetail[0]; break;
                                case 1: tmpData = "LEVEL_DESC="+rowDetail[1]; break;
                                case 2: tmpData = "LEVEL_ICON="+rowDetail[2]; break;
                                case 3: tmpData = "SCENE_NAME="+rowDetail[3]; break;
                                case 4: tmpData = "START_POS="+rowDetail[4]; break;
                                case 5: tmpData = "START_ROT="+rowDetail[5]; break;
                                case 6: tmpData = "END_POS="+rowDetail[6]; break;
                                case 7: tmpData = "END_ROT="+rowDetail[7]; break;
                                case 8: tmpData = "LEVEL_TYPE="+rowDetail[8]; break;
                                case 9: tmpData = "LEVEL_CREATOR_NAME="+rowDetail[9]; break;
                                case 10: tmpData = "LEVEL_CREATOR_MAIL="+rowDetail[10]; break;

                                // Buoys 0 to 10 each take two consecutive fields: position at an
                                // odd index and rotation at the next even one. Buoy n's position
                                // is at 11 + 2n, so buoy 4's position is at 19 and its rotation at
                                // 20.
                                case 11: tmpData = "B_0_POS="+rowDetail[11]; break;
                                case 12: tmpData = "B_0_ROT="+rowDetail[12]; break;

                                case 13: tmpData = "B_1_POS="+rowDetail[13]; break;
                                case 14: tmpData = "B_1_ROT="+rowDetail[14]; break;

                                case 15: tmpData = "B_2_POS="+rowDetail[15]; break;
                                case 16: tmpData = "B_2_ROT="+rowDetail[16]; break;

                                case 17: tmpData = "B_3_POS="+rowDetail[17]; break;
                                case 18: tmpData = "B_3_ROT="+rowDetail[18]; break;

                                case 19: tmpData = "B_4_POS="+rowDetail[19]; break;
                                case 20: tmpData = "B_4_ROT="+rowDetail[20]; break;

                                case 21: tmpData = "B_5_POS="+rowDetail[21]; break;
                                case 22: tmpData = "B_5_ROT="+rowDetail[22]; break;

                                case 23: tmpData = "B_6_POS="+rowDetail[23]; break;
                                case 24: tmpData = "B_6_ROT="+rowDetail[24]; break;

                                case 25: tmpData = "B_7_POS="+rowDetail[25]; break;
                                case 26: tmpData = "B_7_ROT="+rowDetail[26]; break;

                                case 27: tmpData = "B_8_POS="+rowDetail[27]; break;
                                case 28: tmpData = "B_8_ROT="+rowDetail[28]; break;

                                case 29: tmpData = "B_9_POS="+rowDetail[29]; break;
                                case 30: tmpData = "B_9_ROT="+rowDetail[30]; break;

                                case 31: tmpData = "B_10_POS="+rowDetail[31]; break;
                                case 32: tmpData = "B_10_ROT="+rowDetail[32]; break;

                                // LEVEL_MAX_TIME is written to the file, but
                                // ie_GetDinamicRaceDataFromFile has no case for it, so reading the
                                // file back ignores it.
                                case 33: tmpData = "LEVEL_RACE_INDEX="+rowDetail[33]; break;
                                case 34: tmpData = "LEVEL_MAX_TIME="+rowDetail[34]; break;
							}
							// Any field beyond index 34 matches no case, and tmpData stays
							// string.Empty. An empty line is then still added to the list, so a
							// record with 36 fields produces a file with 36 lines.
							tmpDataList.Add(tmpData);
						}

            			// Indexes 0 to 3, 33 and 34 are read directly, so every record that passes
            			// the length filter must have at least 35 '#' fields. A shorter record
            			// throws an index error here and stops the coroutine.
            			string fileNameLevel = rowDetail[0];
                        string iconFileName = rowDetail[2];
                        string levelDescription = rowDetail[1];
                        string levelsceneName = rowDetail[3];
            			string levelIndex = rowDetail[33];
                        string levelMaxTime = rowDetail[34];
                        Debug.Log("*************************** LEVEL_MAX_TIME *************************** : "+levelMaxTime);
            			//create and save file
            			CommonStaticDataAndFunctions.saveStringList(tmpDataList, fileNameLevel+"_RaceLeveldata_IDX_"+rowDetail[33]);
                        // Waits a tenth of a second of scaled game time after writing the file and
                        // before requesting the icon. If Time.timeScale is 0, this wait does not
                        // advance.
                        yield return new WaitForSeconds(0.1f);

                        // The icon is fetched with a plain GET from an images folder, using the
                        // file name taken from field 2 of the record.
                        string url = "http://www.sailing-server.example/_newapps/sailingRace/assetStoreVersion/images/"+iconFileName;
                        WWW w = new WWW(url);
                        yield return w;
                        // On a download error only a log is written. The level's data file was
                        // already saved above, but no UI entry is added for that level.
                        if(w.error != null) {
                            Debug.Log("DownloadThenSaveImage Error : "+w.error);
                        } else {
                            // An entry is created only when a texture was decoded. A reply that is
                            // not an image therefore also leaves the level out of the UI list.
                            if(w.texture != null) {
                                Texture2D tmpTextureToSave = w.texture;
                                // The texture is stored under persistentDataPath with the icon's
                                // own file name, so two levels sharing an icon name write to the
                                // same file.
                                CommonStaticDataAndFunctions.saveTexture(tmpTextureToSave, Application.persistentDataPath+"/"+iconFileName);
                            
                                // The list is appended to and never cleared here. Running this
                                // coroutine twice in a session adds every level a second time.
                                GlobalPlayerData.DynamicLevelsUIData tmpDynamicLevelsUIData = new GlobalPlayerData.DynamicLevelsUIData();
                                tmpDynamicLevelsUIData.levelDescription = levelDescription;
                                tmpDynamicLevelsUIData.levelName = fileNameLevel;
                                tmpDynamicLevelsUIData.levelTexture = tmpTextureToSave;
                                // numberOfBuoy is left empty, because the buoy count is not
                                // derived from the record.
                                tmpDynamicLevelsUIData.numberOfBuoy = string.Empty;
                                tmpDynamicLevelsUIData.sceneName =  levelsceneName;
                                // int.Parse throws on a non-numeric race index. This stops the
                                // coroutine before the status reaches JobDone and leaves it at
                                // OnWorking.
                                tmpDynamicLevelsUIData.levelIdx = int.Parse(levelIndex);
                                tmpDynamicLevelsUIData.maxTime = levelMaxTime;
                                GlobalPlayerData.dynamicLevelsUIData.Add(tmpDynamicLevelsUIData);
                            }
                        }
					}
            		// JobDone is set even if some icon downloads failed. Success here means the
            		// list reply was usable, not that every level got a UI entry.
            		loginAccessResult = LoginAccessResult.JobDone;
                }
            // The coroutine ends here. Earlier yields are the only points where control returns to
            // Unity.
            yield break;
        }
        #endregion

        #region DOWNLOAD RACE LEVEL FROM WEB SERVER
        /// <summary>
        /// Sends action "getrows" and, on success, leaves the reply text unparsed in callBackResult
        /// for the caller to interpret.
        /// </summary>
        public static IEnumerator ie_GetNumberOfLevels() {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "getRaceToCreateData.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("action", "getrows");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_GetDinamicRaceData Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    // The raw text is stored as received. Any parsing, such as reading a count, is
                    // left to whoever reads callBackResult.
                    callBackResult = _return;
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }

        /// <summary>
        /// Sends the same "getAll" request as ie_saveAllLevelsToFiles but keeps none of the reply.
        /// Only loginAccessResult shows whether the server answered without "false".
        /// </summary>
        public static IEnumerator ie_GetAllLevelsToCreate() {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "getRaceToCreateData.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("action", "getAll");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_GetDinamicRaceData Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }

        /// <summary>
        /// Rebuilds GlobalPlayerData.toCreateDinamicallyRaceLevelData from the "KEY=value" lines of
        /// a saved level file. It never yields before its final yield break, so the whole parse
        /// finishes in the first step after StartCoroutine.
        /// </summary>
        public static IEnumerator ie_GetDinamicRaceDataFromFile(List<string> levelRaceData) {
        	loginAccessResult = LoginAccessResult.OnWorking;
        	// Values are first gathered as strings in a scratch object, so the order of lines in
        	// the file does not matter. Conversion to vectors and quaternions happens once, after
        	// every line has been read.
        	GlobalPlayerData.ToCreateDinamicallyRaceLevelData tmpBuffer = new GlobalPlayerData.ToCreateDinamicallyRaceLevelData();
			for(int x=0; x<levelRaceData.Count; x++) {
				// Only the text between the first and second '=' is used as the value, so a value
				// that itself contains '=' is cut short. A line without '=' whose text equals a
				// key makes lineData[1] throw.
				string[] lineData = levelRaceData[x].Split('=');
				
				// Keys with no case, such as LEVEL_MAX_TIME, and the empty lines the saver adds
				// for extra fields fall through and are ignored. A key that appears twice keeps
				// its last value.
				switch(lineData[0]) {
					case "LEVEL_NAME":
						tmpBuffer.level_name = lineData[1];					
						break;	

					case "LEVEL_DESC":
							tmpBuffer.level_desc = lineData[1];					
							break;

					case "SCENE_NAME":
						tmpBuffer.scenename = lineData[1];					
						break;

					case "LEVEL_RACE_INDEX":
						// int.Parse throws if the value is not a whole number, which ends the
						// coroutine with the status still OnWorking.
						tmpBuffer.raceIdx = int.Parse(lineData[1]);					
						break;

					case "LEVEL_TYPE":
						tmpBuffer.type =  int.Parse(lineData[1]);					
						break;

					case "LEVEL_CREATOR_NAME":
						tmpBuffer.creator_name = lineData[1];					
						break;

					case "LEVEL_CREATOR_MAIL":
						tmpBuffer.creator_mail = lineData[1];					
						break;

					case "LEVEL_ICON":
						tmpBuffer.icon_filename = lineData[1];					
						break;

					case "START_POS":
						tmpBuffer.starting_buoy_pos_string = lineData[1];					
						break;	

					case "START_ROT":
						tmpBuffer.starting_buoy_rot_string = lineData[1];					
						break;

					case "END_POS":
						tmpBuffer.end_buoy_pos_string = lineData[1];					
						break;	

					case "END_ROT":
						tmpBuffer.end_buoy_rot_string = lineData[1];					
						break;		

					// Buoy slots run from 0 to 10, so both buoyListV3_string and buoyListQ_string
					// must already hold at least 11 entries when the scratch object is
					// constructed.
					case "B_0_POS":
						tmpBuffer.buoyListV3_string[0] = lineData[1];					
						break;	

					case "B_0_ROT":
						tmpBuffer.buoyListQ_string[0] = lineData[1];					
						break;

					case "B_1_POS":
						tmpBuffer.buoyListV3_string[1] = lineData[1];					
						break;	

					case "B_1_ROT":
						tmpBuffer.buoyListQ_string[1] = lineData[1];					
						break;

					case "B_2_POS":
						tmpBuffer.buoyListV3_string[2] = lineData[1];					
						break;	

					case "B_2_ROT":
						tmpBuffer.buoyListQ_string[2] = lineData[1];					
						break;

					case "B_3_POS":
						tmpBuffer.buoyListV3_string[3] = lineData[1];					
						break;	

					case "B_3_ROT":
						tmpBuffer.buoyListQ_string[3] = lineData[1];					
						break;

					case "B_4_POS":
						tmpBuffer.buoyListV3_string[4] = lineData[1];					
						break;	

					case "B_4_ROT":
						tmpBuffer.buoyListQ_string[4] = lineData[1];					
						break;

					case "B_5_POS":
						tmpBuffer.buoyListV3_string[5] = lineData[1];					
						break;	

					case "B_5_ROT":
						tmpBuffer.buoyListQ_string[5] = lineData[1];					
						break;

					case "B_6_POS":
						tmpBuffer.buoyListV3_string[6] = lineData[1];					
						break;	

					case "B_6_ROT":
						tmpBuffer.buoyListQ_string[6] = lineData[1];					
						break;

					case "B_7_POS":
						tmpBuffer.buoyListV3_string[7] = lineData[1];					
						break;	

					case "B_7_ROT":
						tmpBuffer.buoyListQ_string[7] = lineData[1];					
						break;

					case "B_8_POS":
						tmpBuffer.buoyListV3_string[8] = lineData[1];					
						break;	

					case "B_8_ROT":
						tmpBuffer.buoyListQ_string[8] = lineData[1];					
						break;

					case "B_9_POS":
						tmpBuffer.buoyListV3_string[9] = lineData[1];					
						break;	

					case "B_9_ROT":
						tmpBuffer.buoyListQ_string[9] = lineData[1];					
						break;

					case "B_10_POS":
						tmpBuffer.buoyListV3_string[10] = lineData[1];					
						break;	

					case "B_10_ROT":
						tmpBuffer.buoyListQ_string[10] = lineData[1];					
						break;	
				}
			}

			// A fresh object replaces the global one, so no buoy or pose values carry over from a
			// previously loaded level.
			GlobalPlayerData.toCreateDinamicallyRaceLevelData = new GlobalPlayerData.ToCreateDinamicallyRaceLevelData();
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.level_name = tmpBuffer.level_name;
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.level_desc = tmpBuffer.level_desc;
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.icon_filename = tmpBuffer.icon_filename;
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.scenename = tmpBuffer.scenename;
            // Pose strings are converted by CommonStaticDataAndFunctions. The text format they
            // must follow is whatever those helpers accept.
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.starting_buoy_pos = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.starting_buoy_pos_string);
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.starting_buoy_rot = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.starting_buoy_rot_string);
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.end_buoy_pos = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.end_buoy_pos_string);
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.end_buoy_rot = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.end_buoy_rot_string);
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.type = tmpBuffer.type;
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.creator_name = tmpBuffer.creator_name;
            GlobalPlayerData.toCreateDinamicallyRaceLevelData.creator_mail = tmpBuffer.creator_mail;
            // The literal string "NULL" marks an unused buoy slot. That slot is not converted and
            // keeps the value the newly constructed object gave it.
            if(tmpBuffer.buoyListV3_string[0] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[0] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[0]);
            if(tmpBuffer.buoyListQ_string[0] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[0] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[0]);

            if(tmpBuffer.buoyListV3_string[1] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[1] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[1]);
            if(tmpBuffer.buoyListQ_string[1] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[1] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[1]);

            if(tmpBuffer.buoyListV3_string[2] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[2] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[2]);
            if(tmpBuffer.buoyListQ_string[2] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[2] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[2]);

            if(tmpBuffer.buoyListV3_string[3] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[3] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[3]);
            if(tmpBuffer.buoyListQ_string[3] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[3] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[3]);

            if(tmpBuffer.buoyListV3_string[4] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[4] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[4]);
            if(tmpBuffer.buoyListQ_string[4] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[4] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[4]);

            if(tmpBuffer.buoyListV3_string[5] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[5] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[5]);
            if(tmpBuffer.buoyListQ_string[5] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[5] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[5]);

            if(tmpBuffer.buoyListV3_string[6] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[6] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[6]);
            if(tmpBuffer.buoyListQ_string[6] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[6] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[6]);

            if(tmpBuffer.buoyListV3_string[7] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[7] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[7]);
            if(tmpBuffer.buoyListQ_string[7] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[7] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[7]);

            if(tmpBuffer.buoyListV3_string[8] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[8] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[8]);
            if(tmpBuffer.buoyListQ_string[8] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[8] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[8]);

            if(tmpBuffer.buoyListV3_string[9] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[9] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[9]);
            if(tmpBuffer.buoyListQ_string[9] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[9] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[9]);
                
            if(tmpBuffer.buoyListV3_string[10] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[10] = CommonStaticDataAndFunctions.StringToVector3(tmpBuffer.buoyListV3_string[10]);
            if(tmpBuffer.buoyListQ_string[10] != "NULL")
                GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[10] = CommonStaticDataAndFunctions.StringToQuaternion(tmpBuffer.buoyListQ_string[10]);

            // JobDone is reached only if every parse above succeeded. Any exception stops the
            // coroutine before this point.
            loginAccessResult = LoginAccessResult.JobDone;
            yield break;
        }

        /// <summary>
        /// Fetches one level by name and fills GlobalPlayerData.toCreateDinamicallyRaceLevelData
        /// directly from the positional '#' fields, without writing any file.
        /// </summary>
        public static IEnumerator ie_GetDinamicRaceData(string levelRaceName) {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "getRaceToCreateData.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                // The race name is sent together with action "getAll". The reply is read as a
                // single record in the same field order that ie_saveAllLevelsToFiles uses.
                form.AddField("racename", levelRaceName);
                form.AddField("action", "getAll");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                // The whole reply is logged alongside the requested name.
                Debug.Log("ie_GetDinamicRaceData text : "+_return+" levelRaceName : "+levelRaceName);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_GetDinamicRaceData Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    // No '%' split is done, so the reply must be exactly one record. At least 34
                    // fields are needed, because index 33 is read at the end.
                    string[] tmpRetArr = _return.Split('#');

                    // The global object is replaced before any field is parsed. If a parse below
                    // throws, the global is left partly filled.
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData = new GlobalPlayerData.ToCreateDinamicallyRaceLevelData();
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.level_name = tmpRetArr[0];
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.level_desc = tmpRetArr[1];
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.icon_filename = tmpRetArr[2];
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.scenename = tmpRetArr[3];
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.starting_buoy_pos = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[4]);
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.starting_buoy_rot = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[5]);
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.end_buoy_pos = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[6]);
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.end_buoy_rot = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[7]);
                    // int.Parse on field 8 throws on a non-numeric type code and ends the
                    // coroutine with the status at OnWorking.
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.type = int.Parse(tmpRetArr[8]);
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.creator_name = tmpRetArr[9];
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.creator_mail = tmpRetArr[10];
                    // On this server path an unused buoy field is the text "0", not "NULL" as in
                    // the file path. A skipped slot keeps the constructor's default value.
                    if(tmpRetArr[11] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[0] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[11]);
                    if(tmpRetArr[12] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[0] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[12]);

                    if(tmpRetArr[13] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[1] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[13]);
                    if(tmpRetArr[14] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[1] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[14]);

                    if(tmpRetArr[15] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[2] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[15]);
                    if(tmpRetArr[16] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[2] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[16]);

                    if(tmpRetArr[17] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[3] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[17]);
                    if(tmpRetArr[18] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[3] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[18]);

                    if(tmpRetArr[19] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[4] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[19]);
                    if(tmpRetArr[20] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[4] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[20]);

                    if(tmpRetArr[21] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[5] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[21]);
                    if(tmpRetArr[22] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[5] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[22]);

                    if(tmpRetArr[23] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[6] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[23]);
                    if(tmpRetArr[24] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[6] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[24]);

                    if(tmpRetArr[25] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[7] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[25]);
                    if(tmpRetArr[26] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[7] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[26]);

                    if(tmpRetArr[27] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[8] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[27]);
                    if(tmpRetArr[28] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[8] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[28]);

                    if(tmpRetArr[29] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[9] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[29]);
                    if(tmpRetArr[30] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[9] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[30]);
                        
                    if(tmpRetArr[31] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListV3[10] = CommonStaticDataAndFunctions.StringToVector3(tmpRetArr[31]);
                    if(tmpRetArr[32] != "0")
                        GlobalPlayerData.toCreateDinamicallyRaceLevelData.buoyListQ[10] = CommonStaticDataAndFunctions.StringToQuaternion(tmpRetArr[32]);

                    // Field 33 becomes raceIdx. Field 34 is not read on this path.
                    GlobalPlayerData.toCreateDinamicallyRaceLevelData.raceIdx = int.Parse(tmpRetArr[33]);
                    
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }
        #endregion

        #region UPDATE BOAT INFO
        /// <summary>
        /// Tells the server which boat the logged-in player is using, identifying the player by the
        /// nick and e-mail stored in GlobalPlayerData.
        /// </summary>
        public static IEnumerator ie_updateBoatInUse(int boatCode) {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "getPlayerData.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("name", GlobalPlayerData.playerNick);
                form.AddField("email", GlobalPlayerData.playerEMail);
                // The boat code is sent as plain decimal text, for example 4 becomes "4".
                form.AddField("boatidx", boatCode.ToString());
                form.AddField("action", "setBoatToUse");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                Debug.Log("ie_updateBoatInUse text : "+_return+" boat : "+boatCode);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_updateBoatInUse Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }

        /// <summary>
        /// Records a boat purchase. The server is given a column name built from the boat code and
        /// a value to store in it, with "action" set to "updateBoats".
        /// </summary>
        public static IEnumerator ie_executePlayerBoughtBoat(int boatCode, float value) {
            // The column name is built from the code, for example boatCode 3 gives "boat_3".
            string boatColumn = "boat_"+boatCode;
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "getPlayerData.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("name", GlobalPlayerData.playerNick);
                form.AddField("email", GlobalPlayerData.playerEMail);
                form.AddField("boatcolumn", boatColumn);
                // float.ToString() here uses the current culture. On a system that writes decimals
                // with a comma, 2.5 is sent as "2,5", whereas ie_InsertRace formats its score with
                // the invariant culture.
                form.AddField("value", value.ToString());
                form.AddField("action", "updateBoats");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                Debug.Log("ie_executePlayerBoughtBoat text : "+_return);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_executePlayerBoughtBoat Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }

        /// <summary>
        /// Sends a coin amount for the logged-in player with action "updateCoins". The shown code
        /// does not change GlobalPlayerData.playerCoins.
        /// </summary>
        public static IEnumerator ie_addCoins(float value) {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "getPlayerData.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("name", GlobalPlayerData.playerNick);
                form.AddField("email", GlobalPlayerData.playerEMail);
                // Formatted with the current culture, as in ie_executePlayerBoughtBoat.
                form.AddField("value", value.ToString());
                form.AddField("action", "updateCoins");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                Debug.Log("ie_addCoins text : "+_return+" value To Add : "+value);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_addCoins Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }


        #endregion

        #region UPDATE PLAYER INFO
        /// <summary>
        /// Sends the "boat_N" column name with action "updateBoatCode" for the logged-in player.
        /// The response body is used only to set the status.
        /// </summary>
        public static IEnumerator ie_updateBoatCode(int boatId) {
            string boatColumn = "boat_"+boatId;
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "getPlayerData.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("name", GlobalPlayerData.playerNick);
                form.AddField("email", GlobalPlayerData.playerEMail);
                form.AddField("boatcolumn", boatColumn);
                form.AddField("action", "updateBoatCode");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                Debug.Log("ie_updateBoatCode text : "+_return+" boat : "+boatId);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_GetGhostList Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }
        #endregion

        #region RACE HISTORY
        /// <summary>
        /// Fetches up to 100 best entries for a race and rebuilds
        /// CommonStaticDataAndFunctions.leaderboardData from them.
        /// </summary>
        public static IEnumerator ie_GetLeaderboard(int raceId) {
        	// The list is replaced before the request, so on any failure the caller sees an empty
        	// leaderboard rather than the previous one.
        	CommonStaticDataAndFunctions.leaderboardData = new List<CommonStaticDataAndFunctions.LeaderboardData>();
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "races.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                // The race id is passed with WWWForm's int overload of AddField.
                // ie_GetWorldBestPlayerScore instead converts it to a string first.
                form.AddField("raceid", raceId);
                form.AddField("action", "getWorldBestGhostList");
                form.AddField("limit", "100"); //TOP 100!
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_GetLeaderboard Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    // Each newline-separated line of the reply is one entry.
                    string[] scoreGameList = _return.Split('\n');
                    for(int x=0; x< scoreGameList.Length; x++) {
                        // Lines of 100 characters or fewer are skipped. This filters out blank
                        // lines and other short text, so only lines long enough to hold the avatar
                        // field are parsed.
                        if(scoreGameList[x].Length > 100) {
                            // Fields are space-separated. Index 0 is the name, 1 the score, 2 the
                            // country code, 3 the ghost file name (unused here), 4 the avatar
                            // text, 5 the boat code and 6 the platform code. A space inside any
                            // field would shift every later index.
                            string[] tmpVal = scoreGameList[x].Split(' ');
                            CommonStaticDataAndFunctions.LeaderboardData tmpBuffer = new CommonStaticDataAndFunctions.LeaderboardData();
                            tmpBuffer._avatar = CommonStaticDataAndFunctions.getSpriteFromBytes(tmpVal[4]);
                            tmpBuffer._country = CommonStaticDataAndFunctions.getImageFromCountryCode(tmpVal[2]);
                            tmpBuffer._name = tmpVal[0];
                            // The score is parsed with the invariant culture, so the server must
                            // send a dot as the decimal separator, for example "83.5".
                            tmpBuffer._score = float.Parse(tmpVal[1], CultureInfo.InvariantCulture);
                            tmpBuffer._boatCode = int.Parse(tmpVal[5]);
                            tmpBuffer._platformCode = int.Parse(tmpVal[6]);
                            CommonStaticDataAndFunctions.leaderboardData.Add(tmpBuffer);
                        }
                    }
                    // JobDone is set even when no line passed the length filter, leaving an empty
                    // list.
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }

        /// <summary>
        /// Same request and line format as ie_GetLeaderboard, limited to 10 entries. It also keeps
        /// field 3 as the ghost file name, storing results in GlobalPlayerData.ghostDataList.
        /// </summary>
        public static IEnumerator ie_GetGhostList(int raceId) {
            // The ghost list is replaced before the request, so a failed request leaves it empty.
            GlobalPlayerData.ghostDataList = new List<GlobalPlayerData.GhostDataList>();
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "races.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("raceid", raceId);
                form.AddField("action", "getWorldBestGhostList");
                // Only the top ten ghosts are requested, against 100 for the leaderboard.
                form.AddField("limit", "10");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_GetGhostList Fail : "+_return);
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    string[] scoreGameList = _return.Split('\n');
                    for(int x=0; x< scoreGameList.Length; x++) {
                        if(scoreGameList[x].Length > 100) {
                            string[] tmpVal = scoreGameList[x].Split(' ');
                            GlobalPlayerData.GhostDataList tmpBuffer = new GlobalPlayerData.GhostDataList();
                            tmpBuffer._avatar = CommonStaticDataAndFunctions.getSpriteFromBytes(tmpVal[4]);
                            tmpBuffer._country = CommonStaticDataAndFunctions.getImageFromCountryCode(tmpVal[2]);
                            // Field 3 is kept here. It is the only field the leaderboard parser
                            // skips.
                            tmpBuffer._fileName = tmpVal[3];
                            tmpBuffer._name = tmpVal[0];
                            tmpBuffer._score = float.Parse(tmpVal[1], CultureInfo.InvariantCulture);
                            tmpBuffer._boatCode = int.Parse(tmpVal[5]);
                            tmpBuffer._platformCode = int.Parse(tmpVal[6]);
                            GlobalPlayerData.ghostDataList.Add(tmpBuffer);
                        }
                    }
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }

        /// <summary>
        /// Fetches the single best record for a race into GlobalPlayerData.worldBestPlayerData.
        /// </summary>
        public static IEnumerator ie_GetWorldBestPlayerScore(int raceId) {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "races.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("raceid", raceId.ToString());
                form.AddField("action", "getWorldBest");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                Debug.Log("ie_GetWorldBestPlayerScore www.text : "+www.text);
                Debug.Log("ie_GetWorldBestPlayerScore www.error : "+www.error);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    // The "false" test runs before the "true" test below, so a reply containing
                    // both words counts as failure.
                    Debug.Log("ie_GetWorldBestPlayerScore Fail");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    // A reply containing "true" is read as "no record exists". Only _score is set
                    // to -1, and the name, avatar and country keep whatever values they held
                    // before.
                    if(_return.Contains("true")) {
                        GlobalPlayerData.worldBestPlayerData._score = -1;
                    } else {
                        // This reply uses a different layout from the list replies. Index 0 is the
                        // name, 1 the score, 2 the country code and 3 the avatar, whereas in the
                        // leaderboard lines the avatar is at index 4.
                        string[] tmpVal = _return.Split(' ');
                        GlobalPlayerData.worldBestPlayerData._avatar = CommonStaticDataAndFunctions.getSpriteFromBytes(tmpVal[3]);
                        GlobalPlayerData.worldBestPlayerData._country = CommonStaticDataAndFunctions.getImageFromCountryCode(tmpVal[2]);
                        GlobalPlayerData.worldBestPlayerData._name = tmpVal[0];
                        GlobalPlayerData.worldBestPlayerData._score = float.Parse(tmpVal[1], CultureInfo.InvariantCulture);
                        loginAccessResult = LoginAccessResult.JobDone;
                    }
                    // Both branches end in JobDone, so the caller tells "no record" apart from a
                    // real record only by _score being -1.
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }

        /// <summary>
        /// Fetches the logged-in player's best score for a race into
        /// GlobalPlayerData.currentSceneBestScore, using -1 to mean no record.
        /// </summary>
        public static IEnumerator ie_GetBestPlayerScore(int raceId) {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "races.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("name", GlobalPlayerData.playerNick);
                form.AddField("email", GlobalPlayerData.playerEMail);
                form.AddField("raceid", raceId.ToString());
                form.AddField("action", "getPlayerBest");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                Debug.Log("--------------*************************+------------------<>>>>>>> ie_GetBestPlayerScore www.text : "+_return);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("ie_GetBestPlayerScore Fail");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    Debug.Log("Get Best Race Success : "+_return);
                    // A "true" reply means the player has no score yet, so -1 is stored.
                    if(_return.Contains("true")) {
                        GlobalPlayerData.currentSceneBestScore = -1;
                    } else {
                        loginAccessResult = LoginAccessResult.JobDone;
                        GlobalPlayerData.currentSceneBestScore = -1;
                        // TryParse sets its out value to 0 when the text is not a number. The -1
                        // set just before is therefore only kept on the "true" path: an unreadable
                        // reply such as "abc" leaves 0.
                        float.TryParse(_return, NumberStyles.Float, CultureInfo.InvariantCulture, out GlobalPlayerData.currentSceneBestScore);
                    }
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }

        /// <summary>
        /// Posts one finished race, including the player identity fields from GlobalPlayerData and
        /// the ghost data file name, with "action" set to "insert".
        /// </summary>
        public static IEnumerator ie_InsertRace(int raceId, float score, int arrivalOrder, string dataFileName, string sceneName, int boatCode) {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "races.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("name", GlobalPlayerData.playerNick);
                form.AddField("country", GlobalPlayerData.playerCountry);
                form.AddField("uniqueid", GlobalPlayerData.uniqueID);
                // Formatting with the invariant culture keeps a dot as the decimal separator, so
                // 83.5 is sent as "83.5" on any system.
                form.AddField("score", score.ToString(CultureInfo.InvariantCulture));
                form.AddField("raceid", raceId.ToString());
                form.AddField("datafilename", dataFileName);
                form.AddField("email", GlobalPlayerData.playerEMail);
                form.AddField("avatar", GlobalPlayerData.playerAvatar);
                form.AddField("scenename", sceneName);
                form.AddField("arrivalorder", arrivalOrder.ToString());
                form.AddField("boatcode", boatCode.ToString());
                form.AddField("platform", GlobalPlayerData.platformCode.ToString());
                form.AddField("action", "insert");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                Debug.Log("ie_InsertRace www.text : "+www.text);
                Debug.Log("ie_InsertRace www.error : "+www.error);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("Insert race Fail");
                    loginAccessResult = LoginAccessResult.JobFail;
                } else {
                    Debug.Log("Inser Race Success");
                    loginAccessResult = LoginAccessResult.JobDone;
                }
        }

        
        #endregion

        #region LOGIN / LOGOUT
        /// <summary>
        /// Loads the whole player record for a nick and e-mail and copies it into GlobalPlayerData.
        /// This coroutine reports LoginSuccess or LoginFail rather than JobDone or JobFail.
        /// </summary>
        public static IEnumerator ie_updatePlayerData(string nick, string eMail) {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "getPlayerData.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("name", nick);
                form.AddField("email", eMail);
                form.AddField("action", "getAll");
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                Debug.Log("ie_updatePlayerData nick : "+nick+" mail : "+eMail);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    // A failed request on this path is reported as LoginFail, the same state used
                    // for a "false" reply, so the caller cannot tell the two apart.
                    loginAccessResult = LoginAccessResult.LoginFail;
                } else if(_return.Contains("false")) {
                    Debug.Log("Login Fail");
                    loginAccessResult = LoginAccessResult.LoginFail;
                } else {
                    // The reply must hold at least 25 space-separated fields. Index 0 to 11 are
                    // identity, stats, avatar and flags, 12 is the platform code, 13 to 23 are the
                    // eleven boat codes and 24 is the boat in use.
                    string[] tmpVar = _return.Split(' ');
                    // The stored nick and e-mail come from the reply, not from the arguments, so
                    // they replace what was passed in.
                    GlobalPlayerData.playerNick = tmpVar[0];
                    GlobalPlayerData.playerCountry = tmpVar[1];
                    GlobalPlayerData.uniqueID = tmpVar[2];
                    GlobalPlayerData.raceWon = int.Parse(tmpVar[3]);
                    GlobalPlayerData.raceLost = int.Parse(tmpVar[4]);
                    GlobalPlayerData.playerEMail = tmpVar[5];
                    GlobalPlayerData.playerAvatar = tmpVar[6];
                    // Parsed with the current culture, unlike the invariant scores, so a coin
                    // value such as "10.5" is read differently on a comma-decimal system.
                    GlobalPlayerData.playerCoins = float.Parse(tmpVar[7]);
                    GlobalPlayerData.canPlay = tmpVar[8];
                    GlobalPlayerData.isfacebook = tmpVar[9];
                    GlobalPlayerData.confirmed = tmpVar[10];
                    GlobalPlayerData.playerPassword = tmpVar[11];

                    GlobalPlayerData.platformCode = int.Parse(tmpVar[12]);
                    // boatCodeList must already hold at least 11 entries, because indexes 0 to 10
                    // are assigned directly.
                    GlobalPlayerData.boatCodeList[0] = int.Parse(tmpVar[13]);
                    GlobalPlayerData.boatCodeList[1] = int.Parse(tmpVar[14]);
                    GlobalPlayerData.boatCodeList[2] = int.Parse(tmpVar[15]);
                    GlobalPlayerData.boatCodeList[3] = int.Parse(tmpVar[16]);
                    GlobalPlayerData.boatCodeList[4] = int.Parse(tmpVar[17]);
                    GlobalPlayerData.boatCodeList[5] = int.Parse(tmpVar[18]);
                    GlobalPlayerData.boatCodeList[6] = int.Parse(tmpVar[19]);
                    GlobalPlayerData.boatCodeList[7] = int.Parse(tmpVar[20]);
                    GlobalPlayerData.boatCodeList[8] = int.Parse(tmpVar[21]);
                    GlobalPlayerData.boatCodeList[9] = int.Parse(tmpVar[22]);
                    GlobalPlayerData.boatCodeList[10] = int.Parse(tmpVar[23]);
                    GlobalPlayerData.currentBoatInUse = int.Parse(tmpVar[24]);

                    // loggedIn becomes true before the avatar is decoded. If decoding throws, the
                    // player shows as logged in but the status never reaches LoginSuccess.
                    GlobalPlayerData.loggedIn = true;

    				// The avatar text from field 6 is turned into a sprite, and its texture is
    				// kept as a separate reference.
    				GlobalPlayerData.avatarSprite = CommonStaticDataAndFunctions.getSpriteFromBytes(GlobalPlayerData.playerAvatar);
    				GlobalPlayerData.avatarTexture = GlobalPlayerData.avatarSprite.texture;
                    Debug.Log("ie_updatePlayerData GlobalPlayerData.uniqueID : "+GlobalPlayerData.uniqueID+" platformCode : "+GlobalPlayerData.platformCode+" boat 0 : "+GlobalPlayerData.boatCodeList[0]+" boat 1 : "+GlobalPlayerData.boatCodeList[1]
                        +" boat 2 : "+GlobalPlayerData.boatCodeList[2]
                        +" boat 3 : "+GlobalPlayerData.boatCodeList[3]
                        +" boat 4 : "+GlobalPlayerData.boatCodeList[4]
                        +" boat 5 : "+GlobalPlayerData.boatCodeList[5]
                        +" boat : "+GlobalPlayerData.boatCodeList[6]
                        +" boat : "+GlobalPlayerData.boatCodeList[7]
                        +" boat : "+GlobalPlayerData.boatCodeList[8]
                        +" boat : "+GlobalPlayerData.boatCodeList[9]+" in use : "+GlobalPlayerData.currentBoatInUse);

                    loginAccessResult = LoginAccessResult.LoginSuccess;
                }
				
        }

        /// <summary>
        /// Registration takes two requests. The first checks whether the nick is free, and only if
        /// that check passes is the full record sent to the register script.
        /// </summary>
        public static IEnumerator ie_executeRegisterPlayer(string nick, string email, string uniqueId, string avatar, string password, float coins) {
            loginAccessResult = LoginAccessResult.OnWorking;
                string currentScriptURL = "checkForUserName.php";
                string completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                WWWForm form = new WWWForm ();
                form.AddField("name", nick);
                WWW www = new WWW(completeURL, form);
                yield return www;
                string _return = www.text;
                Debug.Log("ie_executeRegisterPlayer www.text : "+www.text);
                Debug.Log("ie_executeRegisterPlayer www.error : "+www.error);
                if(_return == string.Empty) {
                    Debug.Log("Server offline");
                    loginAccessResult = LoginAccessResult.RegisterFail;
                } else if(_return == "false") {
                    Debug.Log("Login Fail");
                    loginAccessResult = LoginAccessResult.FailAlreadyExists;
                } else {
                    // The same form and WWW variables are reused for the second request, which
                    // goes to a different script.
                    currentScriptURL = "registerPlayer.php";
                    completeURL = ActionsPhpScriptsFolderPrefix + currentScriptURL;
                    form = new WWWForm ();
                    form.AddField("name", nick);
                    // The country is read from PlayerPrefs key "countryCode" rather than passed
                    // in. If that key is missing, GetString gives an empty string.
                    form.AddField("country", PlayerPrefs.GetString("countryCode"));
                    form.AddField("password", password);
                    form.AddField("email", email);
                    form.AddField("avatar", avatar);
                    form.AddField("uniqueid", uniqueId);
                    // Coins are formatted with the current culture, like the other coin and value
                    // fields.
                    form.AddField("coins", coins.ToString());
                    // The platform code is computed when the form is built, through
                    // setPlayerDevicePlatfom.
                    form.AddField("platform", CommonStaticDataAndFunctions.setPlayerDevicePlatfom().ToString());
                    www = new WWW(completeURL, form);
                    yield return www;
                    _return = www.text;
                    Debug.Log("ie_executeRegisterPlayer www.text : "+www.text);
                    Debug.Log("ie_executeRegisterPlayer www.error : "+www.error);
                    if(_return == string.Empty) {
                        Debug.Log("Server offline");
                        loginAccessResult = LoginAccessResult.RegisterFail;
                    } else if(_return == "false") {
                        Debug.Log("Login Fail");
                        loginAccessResult = LoginAccessResult.FailAlreadyExists;
                    } else {
                        Debug.Log("Register Success");
                        loginAccessResult = LoginAccessResult.RegisterSuccess;
                    }
                }
        }

        #endregion


	    /// <summary>
	    /// These are the states written to loginAccessResult. OnWorking marks a request in
	    /// progress, while the Register, Login and Job pairs report the outcome of the
	    /// registration, login and general coroutines respectively.
	    /// </summary>
	    public enum LoginAccessResult {
	        /// <summary>
	        /// None is the default value of loginAccessResult before any coroutine has run. The
	        /// shown coroutines never assign it.
	        /// </summary>
	        None,
	    	RegisterSuccess,
	        RegisterFail,
	        LoginSuccess,
	        LoginFail,		
	        OnWorking,
	        FailAlreadyExists,
            JobDone,
            JobFail
	    }

    }
}
