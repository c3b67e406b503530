/*
 * Shows one hat's shop tile from the shared shop data: locked with its unlock level, priced until
 * it is bought, and check-marked when worn. ShopUIManager calls RefreshStatus after a purchase and
 * ChangeCheckMark when the worn hat changes. Clicks go back to ShopUIManager with this tile's hat
 * id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemHat : MonoBehaviour
{
	public int hatId;
	public GameObject lockObject;
	public GameObject costObject;
	public Text levelText;
	public Text costText;
	public Button button;
	public GameObject checkMark;

	private Hat hat;

	// Use this for initialization
	void Start ()
	{
		RefreshStatus ();
	}

	public void RefreshStatus ()
	{
		var hatList = DataCenter.Instance.CurrentShop.hatList;
		// hatId indexes the shop's hat list, so it must be in range for that list.
		hat = hatList [hatId];

		if (DataCenter.Instance.CurrentProfile.userLevel >= hat.unlockLevel) {
			lockObject.SetActive (false);

			// The price shows only for a priced hat that isn't owned yet.
			if (hat.cost <= 0) {
				costObject.SetActive (false);
			} else {
				if (hat.ownCount <= 0) {
					costObject.SetActive (true);
					costText.text = hat.cost + "";
				} else {
					costObject.SetActive (false);
				}
			}

			button.enabled = true;
			// Removed first so a refresh after a purchase leaves a single listener.
			button.onClick.RemoveListener (OnClick);
			button.onClick.AddListener (OnClick);
		} else {
			button.enabled = false;
			lockObject.SetActive (true);
			costObject.SetActive (false);
			levelText.text = "LV " + hat.unlockLevel;
		}

		if (hat.inuse == 1) {
			checkMark.SetActive (true);
		} else {
			checkMark.SetActive (false);
		}
	}

	private void OnClick ()
	{
		ShopUIManager.Instance.OnShopItemClick (EquipmentType.Hat, hatId);
	}

	public void ChangeCheckMark (bool flag)
	{
		checkMark.SetActive (flag);
	}
}
