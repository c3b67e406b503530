/*
 * Shows one lives pack from DataCenter's parallel arrays at iabIndex and starts its purchase on
 * click. While it is enabled, it hooks the purchase callback so the shop's lives and coin counts
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemLives : MonoBehaviour
{
	public Text livesText;
	public Text coinText;
	public int iabIndex;

	private string iabId;

	// Use this for initialization
	void Start ()
	{
		livesText.text = DataCenter.Instance.IabLivesCountArray [iabIndex] + " LIVES";
		coinText.text = DataCenter.Instance.IabCoinCountArray [iabIndex] + "";
		iabId = DataCenter.Instance.IabIdArray [iabIndex];

		GetComponent<Button> ().onClick.AddListener (OnClick);
	}

	void OnClick ()
	{
		DataCenter.Instance.BuyProduct (iabId);
	}

	void OnEnable ()
	{
		DataCenter.Instance.buyLivesCallback = () => {
			ShopUIManager.Instance.OnShopItemClick (EquipmentType.Lives, 0);
		};
	}

	void OnDisable ()
	{
		DataCenter.Instance.buyLivesCallback = null;
	}
}
