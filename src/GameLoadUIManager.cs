/*
 * Loads the scene named by Utility.StartGameSceneName as soon as this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoadUIManager : MonoBehaviour {

    // Use this for initialization
    void Start () {
        SceneManager.LoadScene(Utility.StartGameSceneName);

    }
}
