/*
 * Shows the level-up panel for the profile's current level and lists what that level unlocks.
 * Create loads the prefab under the UI root and stretches it over its parent. Awake marks the
 * player and enemy controllers as covered by UI, and OnDestroy clears that. Start scans the shop's
 * guns, the opponent unlock levels and the shop's hats, and each loop stops at its first match.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameLevelUpUIManager : MonoBehaviour {

    public Button continueButton;
    public Button shopButton;
    public Text levelText;

    public Text unlock1Text;
    public Image unlock1Image;
    public Text unlock2Text;
    public Image unlock2Image;

    void Start() {

        int level = DataCenter.Instance.CurrentProfile.userLevel;
        levelText.text = "" + level;

        // Destroying the panel uncovers the controllers through OnDestroy. Create adds the
        // caller's callback as a second listener on this same button.
        continueButton.onClick.AddListener(() => {
            Destroy(gameObject);
        });

        shopButton.onClick.AddListener(() => {
            ShopUIManager.Create(false, null);
        });

        List<Gun> gl = DataCenter.Instance.CurrentShop.gunList;
        for (int i = 0; i < gl.Count; i++) {
            Gun g = gl[i];
            // Slot 1 shows the first gun whose unlockLevel equals the level. The label uses the
            // list index while the sprite path uses the id, so gun id 7 at index 2 shows "GUN 2"
            // with sprite gun7.
            if (g.unlockLevel == level) {
                unlock1Text.gameObject.SetActive(true);
                unlock1Image.gameObject.SetActive(true);
                unlock1Text.text = "GUN " + i;
                unlock1Image.sprite = Resources.Load<Sprite>("shop/item/gun" + g.id);
                unlock1Image.SetNativeSize();
                break;
            }
        }

        int[] pul = DataCenter.Instance.playerUnlockLevel;
        // This loop runs after the gun loop, so an opponent that unlocks at the same level
        // replaces the gun's text and image in slot 1. Its image is shown at 0.6 of native size.
        for (int i = 0; i < pul.Length; i++) {
            if (pul[i] == level) {
                unlock1Text.gameObject.SetActive(true);
                unlock1Image.gameObject.SetActive(true);
                unlock1Text.text = "Opponent: " + DataCenter.Instance.playerName[i];
                unlock1Image.sprite = Resources.Load<Sprite>("shop/item/player" + i);
                unlock1Image.SetNativeSize();
                unlock1Image.transform.localScale = Vector3.one * 0.6f;
                break;
            }
        }

        List<Hat> hl = DataCenter.Instance.CurrentShop.hatList;
        for (int i = 0; i < hl.Count; i++) {
            Hat h = hl[i];
            if (h.unlockLevel == level) {
                unlock2Text.gameObject.SetActive(true);
                unlock2Image.gameObject.SetActive(true);
                unlock2Text.text = "HAT " + i;
                unlock2Image.sprite = Resources.Load<Sprite>("shop/item/hat" + h.id);
                unlock2Image.SetNativeSize();
                break;
            }
        }
    }

    void OnDestroy() {

        DataCenter.Instance.playerController.UiCovered = false;
        DataCenter.Instance.enemyController.UiCovered = false;

    }

    void Awake() {
        DataCenter.Instance.playerController.UiCovered = true;
        DataCenter.Instance.enemyController.UiCovered = true;
    }

    public static GameLevelUpUIManager Create(System.Action callback) {
    
        GameObject prefab = Resources.Load("prefab/ui/level_up_ui") as GameObject;
        GameObject go = GameObject.Instantiate(prefab);
        GameLevelUpUIManager sm = go.GetComponent<GameLevelUpUIManager>();
        sm.transform.SetParent(GameObject.FindGameObjectWithTag("ui_root").transform);
        sm.transform.localPosition = Vector3.zero;
        sm.transform.localScale = Vector3.one;

        RectTransform rt = sm.GetComponent<RectTransform>();
        // Zero offsets put the RectTransform edges on its anchors, so the panel fills its parent
        // when the prefab's anchors stretch.
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        sm.continueButton.onClick.AddListener(() => {

            callback();

        });


        return sm;
    }

}
