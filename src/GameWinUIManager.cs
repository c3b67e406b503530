/*
 * Shows the round-complete panel and adds the round's points to the running score. Create or
 * CreateBonus1Complete loads a prefab under the UI root and calls Init at once. Init writes the
 * score texts, raises currentScore, increments round and saves both. Start runs later, wires the
 * buttons and sets up the gift box when it applies. Awake and OnDestroy cover and uncover
 * whichever controllers are present.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameWinUIManager : MonoBehaviour {

    public Button buyLivesButton;
    public Button shopButton;
    public Button continueButton;
    public Button maingameButton;

    public Text accuracyText;
    public Text speedText;
    public Text lifeText;
    public Text totalText;

    public GameObject giftBoxRoot;
    public Button giftBoxButton;

    void OnDestroy() {

        if (DataCenter.Instance.playerController != null) {
            DataCenter.Instance.playerController.UiCovered = false;
        }
            
        if (DataCenter.Instance.enemyController != null) {
            DataCenter.Instance.enemyController.UiCovered = false;
        }
    }

    void Awake() {
    
        if (DataCenter.Instance.playerController != null) {
            DataCenter.Instance.playerController.UiCovered = true;
        }

        if (DataCenter.Instance.enemyController != null) {
            DataCenter.Instance.enemyController.UiCovered = true;
        }
    }
    
       
    void Start() {
        
        buyLivesButton.onClick.AddListener(() => {
            ShopUIManager.Create(true, null);
        });

        shopButton.onClick.AddListener(() => {
            ShopUIManager.Create(false, null);
        });

        continueButton.onClick.AddListener(() => {
            SceneLoader.Instance.LoadMainGameScene();
        });
            
        maingameButton.onClick.AddListener(() => {
            SceneLoader.Instance.LoadStartGameScene();
        });

        // The gift box appears only when the player controller reports a head shot; otherwise its
        // root is hidden.
        if (DataCenter.Instance.playerController.achieveHeadShot) {
            giftBoxRoot.SetActive(true);

            giftBoxButton.onClick.AddListener(() => {
            
                // Random.Range with ints excludes the upper bound, so rnd runs from 1 to 30.
                // Amounts from 11 to 30 need a rewarded ad, while 1 to 10 are granted when the
                // content panel's OK is pressed.
                int rnd = Random.Range(1, 31);
                if (rnd > 10) {
                    // 看广告获得金币
                    GiftBoxContentUIManager.Create(rnd, "WATCH VEDIO FOR FREE CION!", () => {
                        // Coins are added and saved only inside the ad reward callback, which also
                        // hides the gift box root.
                        AdsManager.Instance.ShowRewardAds(() => {
                            giftBoxRoot.SetActive(false);
                            DataCenter.Instance.CurrentProfile.coin += rnd;
                            DataCenter.Instance.CurrentProfile.SaveCoin();
                        });
                    });

                } else {
                    GiftBoxContentUIManager.Create(rnd, "FREE COIN!", () => {
                        giftBoxRoot.SetActive(false);
                        DataCenter.Instance.CurrentProfile.coin += rnd;
                        DataCenter.Instance.CurrentProfile.SaveCoin();

                    });
                }

            });
        
        } else {
            giftBoxRoot.SetActive(false);
        }
    }

    public void Init(int accuracyScore, int speedScore, int lifeScore) {
        accuracyText.text = "" + accuracyScore;
        // speedText and lifeText may be unassigned in a prefab, so the null checks skip them;
        // accuracyText and totalText are written directly.
        if (speedText != null) {
            speedText.text = "" + speedScore;
        }

        if (lifeText != null) {
            lifeText.text = "" + lifeScore;
        }

        // For example, scores of 50, 30 and 20 with currentScore 100 give 200. totalText shows
        // that running total rather than this round's sum.
        int sum = accuracyScore + speedScore + lifeScore;
        Profile currentProfile = DataCenter.Instance.CurrentProfile;
        currentProfile.currentScore += sum;
        totalText.text = "" + currentProfile.currentScore;

        // 增加游戏关数
        currentProfile.round++;
        // This saves the raised score and the incremented round before the player presses any
        // button.
        currentProfile.SaveCurrentScoreAndRound();
    }

    public static GameWinUIManager Create(int accuracyScore, int speedScore, int lifeScore) {

        GameObject prefab = Resources.Load("prefab/ui/game_win_ui") as GameObject;
        GameObject go = GameObject.Instantiate(prefab);
        GameWinUIManager sm = go.GetComponent<GameWinUIManager>();
        sm.transform.SetParent(GameObject.FindGameObjectWithTag("ui_root").transform);
        sm.transform.localPosition = Vector3.zero;
        sm.transform.localScale = Vector3.one;
        sm.Init(accuracyScore, speedScore, lifeScore);

        RectTransform rt = sm.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        return sm;
    }

    public static GameWinUIManager CreateBonus1Complete(int accuracyScore, int lifeScore) {

        GameObject prefab = Resources.Load("prefab/ui/bonus1_complete") as GameObject;
        GameObject go = GameObject.Instantiate(prefab);
        GameWinUIManager sm = go.GetComponent<GameWinUIManager>();
        sm.transform.SetParent(GameObject.FindGameObjectWithTag("ui_root").transform);
        sm.transform.localPosition = Vector3.zero;
        sm.transform.localScale = Vector3.one;
        // The bonus variant passes zero speed and life scores, so only the accuracy score is added
        // to the running total.
        sm.Init(accuracyScore, 0, 0);

        RectTransform rt = sm.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        return sm;
    }


}
