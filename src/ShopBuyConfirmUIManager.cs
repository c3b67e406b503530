/*
 * A purchase confirmation dialog: Create places it full screen under ui_root and stores the
 * callback to run if the player confirms. Cancel closes it without running the callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ShopBuyConfirmUIManager : MonoBehaviour
{
    [HideInInspector]
    public Action okCallback;
    public Button okButton;
    public Button cancelButton;

    void Start()
    {
        okButton.onClick.AddListener(() =>
        {
            // Listeners are removed before the callback runs, so a second click cannot buy twice.
            okButton.onClick.RemoveAllListeners();
            okCallback();
            Destroy(gameObject);
        });
        cancelButton.onClick.AddListener(() =>
        {
            okButton.onClick.RemoveAllListeners();
            Destroy(gameObject);
        });
    }

    public static void Create(Action okCallback)
    {
        GameObject prefab = Resources.Load("prefab/ui/shop_buy_confirm_ui") as GameObject;
        GameObject gameObject = Instantiate(prefab);
        ShopBuyConfirmUIManager manager = gameObject.GetComponent<ShopBuyConfirmUIManager>();
        manager.transform.SetParent(GameObject.FindGameObjectWithTag("ui_root").transform);
        manager.transform.localPosition = Vector3.zero;
        manager.transform.localScale = Vector3.one;
        // Assigned right after instantiation and before Start runs, so the callback is set before
        // any button can be clicked.
        manager.okCallback = okCallback;

        RectTransform rect = manager.GetComponent<RectTransform>();
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;
    }
}
