/*
 * Shows the lose panel: it records a new high score, clears the stored score and round, and offers
 * ways to go on. Awake and OnDestroy cover and uncover the player and enemy controllers. Start
 * keeps the old round and score in locals, so Continue can restore them by spending a life. Lives
 * come from the shop or a rewarded ad, and the score is reported to the leaderboard when the user
 * is signed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLoseUIManager : MonoBehaviour {

    public Text finalScoreText;
    public Text livesCountText;
    public Button buyLivesButton1;
    public Button buyLivesButton2;
    public Button mainGameButton;
    public Button continueButton;
    public Button restartButton;
    public Button watchVideoButton;

    void OnDestroy() {
        DataCenter.Instance.playerController.UiCovered = false;
        DataCenter.Instance.enemyController.UiCovered = false;
    }

    void Awake() {
        DataCenter.Instance.playerController.UiCovered = true;
        DataCenter.Instance.enemyController.UiCovered = true;
    }
        
    void Start() {
        
        Profile currentProfile = DataCenter.Instance.CurrentProfile;

        // Both buy buttons open the shop in lives mode and pass it a callback that rewrites the
        // lives label from the profile.
        buyLivesButton1.onClick.AddListener(() => {
        
            ShopUIManager.Create(true, () => {
                livesCountText.text = "x" + currentProfile.lives;
            });
            
        });

        buyLivesButton2.onClick.AddListener(() => {

            ShopUIManager.Create(true, () => {
                livesCountText.text = "x" + currentProfile.lives;
            });

        });
            
        mainGameButton.onClick.AddListener(() => {
            SceneLoader.Instance.LoadStartGameScene();
        });

        // 增加高分，复位关卡
        int tempRound = currentProfile.round;
        // For example, a score of 1200 against a high score of 900 saves 1200 as the high score.
        // The profile is then saved with round 0 and score 0, while tempScore and tempRound keep
        // the old values for the label and for Continue.
        int tempScore = currentProfile.currentScore;
        if (tempScore > currentProfile.highScore) {
            currentProfile.highScore = tempScore;
            currentProfile.SaveHighScore();
        }
        currentProfile.round = 0;
        currentProfile.currentScore = 0;
        currentProfile.SaveCurrentScoreAndRound();

        // 显示现在的分数和生命数
        finalScoreText.text = "" + tempScore;
        livesCountText.text = "x" + currentProfile.lives;

        continueButton.onClick.AddListener(() => {

            // With zero lives the button does nothing. Otherwise one life is spent and saved, the
            // old round and score are written back and saved, and the main game scene loads.
            if (currentProfile.lives > 0) {
                currentProfile.lives--;
                currentProfile.SaveLives();
                currentProfile.round = tempRound;
                currentProfile.currentScore = tempScore;
                currentProfile.SaveCurrentScoreAndRound();
                SceneLoader.Instance.LoadMainGameScene();
            }
                
        });

        restartButton.onClick.AddListener(() => {

            SceneLoader.Instance.LoadMainGameScene();
            // Restart keeps the reset score and round, loads the main game scene and sets
            // needContinue on the data center.
            DataCenter.Instance.needContinue = true;

        });
            

        // 看广告可以获得生命
        watchVideoButton.gameObject.SetActive(true);
        watchVideoButton.onClick.AddListener(() => {

            // The life is added, saved and shown only inside the reward callback that AdsManager
            // invokes.
            AdsManager.Instance.ShowRewardAds(() => {
                currentProfile.lives++;
                currentProfile.SaveLives();
                livesCountText.text = "x" + currentProfile.lives;
            });
        
        });

        // 上传分数
        if (Social.localUser.authenticated) {
            Social.ReportScore(tempScore, Utility.LeaderboardId, (bool success) => {
                if (success) {
                    Debug.Log("Update Score Success");
                } else {
                    Debug.Log("Update Score Fail");
                }
            });
        }
    }
        
    public static GameLoseUIManager Create() {

        GameObject prefab = Resources.Load("prefab/ui/game_lose_ui") as GameObject;
        GameObject go = GameObject.Instantiate(prefab);
        GameLoseUIManager sm = go.GetComponent<GameLoseUIManager>();
        sm.transform.SetParent(GameObject.FindGameObjectWithTag("ui_root").transform);
        sm.transform.localPosition = Vector3.zero;
        sm.transform.localScale = Vector3.one;

        RectTransform rt = sm.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        return sm;
    }

}
