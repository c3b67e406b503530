/*
 * Shop entry for one gun: it reads the gun at index gunId from the current shop, shows bullets and
 * interval, and a lock with the unlock level or a price if the gun is not yet owned. Clicks go to
 * ShopUIManager as a Gun item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemGun : MonoBehaviour
{
    /// <summary>
    /// Index into DataCenter.CurrentShop.gunList; it must be within that list.
    /// </summary>
    public int gunId;
    public Text detailText;
    public GameObject lockObject;
    public GameObject costObject;
    public Text levelText;
    public Text costText;
    public Button button;
    public GameObject checkMark;

    Gun gun;

    void Start()
    {
        RefreshStatus();
    }

    private void OnClick()
    {
        ShopUIManager.Instance.OnShopItemClick(EquipmentType.Gun, gunId);
    }

    /// <summary>
    /// Lets other code mark this item as selected or not without a full refresh.
    /// </summary>
    public void ChangeCheckMark(bool flag)
    {
        checkMark.SetActive(flag);
    }

    public void RefreshStatus()
    {
        System.Collections.Generic.List<Gun> gunList = DataCenter.Instance.CurrentShop.gunList;
        gun = gunList[gunId];

        detailText.text = gun.bulletCount + "/" + gun.interval + "s";
        // A gun is unlocked once the user level reaches its unlock level; only unlocked guns can
        // be clicked.
        if (DataCenter.Instance.CurrentProfile.userLevel >= gun.unlockLevel)
        {
            lockObject.SetActive(false);
            // The price is shown only while the gun is not owned.
            if (gun.ownCount <= 0)
            {
                costObject.SetActive(true);
                costText.text = gun.cost + "";
            }
            else
            {
                costObject.SetActive(false);
            }
            button.enabled = true;
            // Removed first so a refresh after a purchase leaves a single listener.
            button.onClick.RemoveListener(OnClick);
            button.onClick.AddListener(OnClick);
        }
        else
        {
            button.enabled = false;
            lockObject.SetActive(true);
            costObject.SetActive(false);
            levelText.text = "LV " + gun.unlockLevel;
        }
        // The check mark shows only when inuse is exactly 1.
        if (gun.inuse == 1)
        {
            checkMark.SetActive(true);
        }
        else
        {
            checkMark.SetActive(false);
        }
    }
}
