/*
 * Shows the draw screen and sets UiCovered on both DataCenter controllers for as long as the
 * screen exists, clearing it again in OnDestroy. Create loads the prefab, puts it under the object
 * tagged ui_root and stretches it to fill that parent. Its two buttons load either the main game
 * again or the start scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result screen after a draw; blocks both fighters while open, like the lose screen.
/// </summary>
public class GameDrawUIManager : MonoBehaviour {

    public Button restartButton;
    public Button mainGameButton;

    void OnDestroy() {
        DataCenter.Instance.playerController.UiCovered = false;
        DataCenter.Instance.enemyController.UiCovered = false;
    }

    void Awake() {
        // Unity calls Awake during Instantiate, so both fighters are already blocked before Create
        // returns.
        DataCenter.Instance.playerController.UiCovered = true;
        DataCenter.Instance.enemyController.UiCovered = true;
    }

    void Start() {

        // The same duel again: needContinue keeps the opponent and the background.
        restartButton.onClick.AddListener(() => {
            DataCenter.Instance.needContinue = true;
            SceneLoader.Instance.LoadMainGameScene();
        });

        mainGameButton.onClick.AddListener(() => {
            SceneLoader.Instance.LoadStartGameScene();
        });
    }

    public static GameDrawUIManager Create() {

        GameObject prefab = Resources.Load("prefab/ui/game_draw_ui") as GameObject;
        GameObject go = GameObject.Instantiate(prefab);
        GameDrawUIManager sm = go.GetComponent<GameDrawUIManager>();
        sm.transform.SetParent(GameObject.FindGameObjectWithTag("ui_root").transform);
        // SetParent keeps the world position, so the local position and scale are reset here, and
        // the zero offsets below stretch the rect.
        sm.transform.localPosition = Vector3.zero;
        sm.transform.localScale = Vector3.one;

        RectTransform rt = sm.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        return sm;
    }

}
