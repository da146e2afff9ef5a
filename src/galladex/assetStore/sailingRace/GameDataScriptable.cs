using System;
using System.Collections.Generic;
using UnityEngine;

namespace GallaDex.LoginController
{
    /// <summary>
    /// Game settings asset: the coins a new player gets and the fixed maps listed when levels are
    /// not created dynamically.
    /// </summary>
    public class GameDataScriptable : ScriptableObject
    {
        public float CoinsToGiveAtGameInstall;
        public List<LocalMapData> localMapsData = new List<LocalMapData>();

        [Serializable]
        public class LocalMapData
        {
            public string sceneName;
            public string sceneNameToShow;
            public Texture2D sceneIcon;
        }
    }
}
