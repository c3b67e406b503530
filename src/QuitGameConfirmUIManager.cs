/*
 * A quit confirmation dialog, created full screen under the ui_root object. OK quits the
 * application and Cancel closes the dialog. Its static Instance lets other code tell whether the
 * dialog is open; MainGameUIManager ignores taps while it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitGameConfirmUIManager : MonoBehaviour
{
    public static QuitGameConfirmUIManager Instance;
    public Button okButton;
    public Button cancelButton;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        okButton.onClick.AddListener(() =>
        {
            Application.Quit();
            AudioManager.Instance.StopBgMusic();
        });
        cancelButton.onClick.AddListener(() =>
        {
            cancelButton.onClick.RemoveAllListeners();
            Destroy(gameObject);
        });
        // An interstitial ad is requested each time the dialog opens.
        AdsManager.Instance.RequestInterstitial(AdsPosition.GameEnd);
    }

    public static void Create()
    {
        GameObject prefab = Resources.Load("prefab/ui/quit_game_confirm_ui") as GameObject;
        GameObject gameObject = Instantiate(prefab);
        QuitGameConfirmUIManager manager = gameObject.GetComponent<QuitGameConfirmUIManager>();
        manager.transform.SetParent(GameObject.FindGameObjectWithTag("ui_root").transform);
        manager.transform.localPosition = Vector3.zero;
        manager.transform.localScale = Vector3.one;

        RectTransform rect = manager.GetComponent<RectTransform>();
        // Zero offsets make the dialog's rectangle match its anchors inside ui_root.
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;
    }
}
