/*
 * Fades the screen out and then loads the start or main scene through SwitchSceneUIManager.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void LoadStartGameScene()
    {
        FadeScreenManager.CreateFadeOut(() =>
        {
            SwitchSceneUIManager.LoadScene(Utility.StartGameSceneName);
        });
    }

    public void LoadMainGameScene()
    {
        FadeScreenManager.CreateFadeOut(() =>
        {
            SwitchSceneUIManager.LoadScene(Utility.MainGameSceneName);
        });
    }
}
