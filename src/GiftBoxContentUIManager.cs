/*
 * Shows a gift-box prompt with a coin amount and a title. Create loads the prefab under the UI
 * root and calls Init, and Start runs later and copies the stored values into the texts. OK runs
 * the stored callback and then destroys the panel, while Cancel destroys it without calling back.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftBoxContentUIManager : MonoBehaviour {

    public Button okButton;
    public Button cancelButton;
    public Text titleText;
    public Text coinText;

    private int coinCount;
    private System.Action okCallback;
    private string title;

    public void Init(int cc, string str, System.Action okcb) {
        okCallback = okcb;
        coinCount = cc;
        title = str;
    }

    // Use this for initialization
    void Start () {
        okButton.onClick.AddListener(() => {
            okCallback();
            Destroy(gameObject);
        });

        cancelButton.onClick.AddListener(() => {
            Destroy(gameObject);
        });

        coinText.text = ""+coinCount;
        titleText.text = title;
    }

    public static void Create(int cc, string str, System.Action okcb) {

        GameObject prefab = Resources.Load("prefab/ui/giftbox_content") as GameObject;
        GameObject go = GameObject.Instantiate(prefab);
        GiftBoxContentUIManager sm = go.GetComponent<GiftBoxContentUIManager>();
        sm.transform.SetParent(GameObject.FindGameObjectWithTag("ui_root").transform);
        sm.transform.localPosition = Vector3.zero;
        sm.transform.localScale = Vector3.one;

        RectTransform rt = sm.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;

        // Init can come after the parenting because Start, which reads coinCount, title and
        // okCallback, does not run until later.
        sm.Init(cc, str, okcb);
    }

}
