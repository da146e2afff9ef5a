using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// The Loading scene's script: opens the scene that the caller named in sceneToLoad.
    /// </summary>
    public class LoadingSceneController : MonoBehaviour
    {
        IEnumerator Start()
        {
            Debug.Log("Loading scene : " + CommonStaticDataAndFunctions.sceneToLoad);
            yield return SceneManager.LoadSceneAsync(CommonStaticDataAndFunctions.sceneToLoad);
        }
    }
}
